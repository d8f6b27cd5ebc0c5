// ミニキャラクターイベントの命令の種類 (CharacterMiniEventRequest の派生クラスごとに一つ)
public enum CharacterMiniEventRequestType
{
	/// <summary>
	/// Members take numbers in order from zero, so inserting one renumbers those after it.
	/// </summary>
	CHARACTER_IN_INSTANT,	// その場に登場
	CHARACTER_OUT_INSTANT,	// その場で退場
	MESSAGE,				// メッセージ
}
