namespace BraleTor
{
	// クエストフェーズマスタ (table_master_quest_phase.csv) の phase_type
	public enum PhaseType
	{
		ENEMY = 1,				// バトル開始 (option_id: 敵ID)
		ENEMY_GROUP = 2,		// 敵出現グループ (option_id: 敵グループID)
		ENEMY_LARGE_SIZE = 6,	// 大型の敵とのバトル (option_id: 敵ID)
	}
}
