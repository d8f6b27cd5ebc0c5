namespace BraleTor
{
	// クエストの種類 (table_master_quest.csv の quest_type。QuestUtil.IsXxx と同じ値。1: アーケード 5: エピソード)
	public enum QuestType
	{
		SPECIAL = 2,
		MARATHON = 3,
		TOWER = 4,
		TAG = 11,

		TYPE_SPECIAL = SPECIAL,
		TYPE_MARATHON = MARATHON,
		TYPE_TOWER = TOWER,
	}
}
