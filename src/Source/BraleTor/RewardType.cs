namespace BraleTor
{
	// 報酬の種類 (各マスタ・APIの reward_type)
	public enum RewardType
	{
		CARD = 1,
		CURRENCY = 2,
	}
}
