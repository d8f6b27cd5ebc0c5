namespace MelbeRex
{
	// デモ以外の LWF (BattleData_Lwf の LwfID)
	public enum BATTLE_LWF_ID
	{
		/// <summary>
		/// Numbering starts at 1. The values must match LwfID in BattleData_Lwf.
		/// </summary>
		TURN_START = 1,
		FINISH = 2,
	}
}
