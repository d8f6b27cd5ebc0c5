namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// キャラクターのセリフ
	/// </summary>
	public class CharacterWord
	{
		public int		charaId;	// キャラクターID
		public int		type;		// 場面 (VsStatus.WORD_TYPE)
		public string	word;		// セリフ ("<>" 区切りで複数)
	}
}
