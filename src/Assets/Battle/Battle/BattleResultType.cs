// バトルの結果 (BattleInfo2.BattleResult.ResultType)
public enum BATTLE_RESULT_TYPE
{
	NONE = 0,
	WIN = 1,
	LOSE = 2,
	BT_DISCONNECT = 3,	// タッグバトル中に通信が切れた
}
