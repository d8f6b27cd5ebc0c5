namespace Sollavo.Lib.Web.Api.Weldaren
{
	public static class Tools
	{
		// Weldaren の ID 種別 (フロント API の id_type と同じ値: 1 = ユーザーのユニーク ID)
		public enum IxmerixIdType
		{
			/// <summary>
			/// This is sent as the number 1 through an int cast, so the value, not the name, must
			/// stay stable.
			/// </summary>
			UserId = 1,
		}
	}
}
