// バトルの種類 (BattleInfo2.BattleParameter.Mode)。チュートリアルは QUEST のまま
public enum BATTLE_MODE
{
	QUEST = 0,
	VS = 1,
}
