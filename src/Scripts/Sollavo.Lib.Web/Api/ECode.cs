namespace Sollavo.Lib.Web.Api
{
	/// <summary>
	/// API のレスポンスの code
	/// </summary>
	public enum ECode
	{
		NONE = 0,					// 正常
		NON_PERIOTED_TIME = 514,	// 開催期間外
	}
}
