// キャラクターイベントの命令の種類 (CharacterEventRequest の派生クラスごとに一つ)
public enum CharacterEventRequestType
{
	CHARACTER_IN_INSTANT,	// その場に登場
	CHARACTER_IN_SLIDE,		// スライドして登場
	CHARACTER_IN_WALK,		// 歩いて登場
	CHARACTER_OUT_INSTANT,	// その場で退場
	CHARACTER_OUT_SLIDE,	// スライドして退場
	CHARACTER_OUT_DOWN,		// 倒れて退場
	MESSAGE,				// メッセージ
}
