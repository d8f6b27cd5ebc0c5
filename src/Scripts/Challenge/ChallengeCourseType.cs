// チャレンジコースの種類 (Challenge.challengeCourseType)
public enum ChallengeCourseType
{
	/// <summary>
	/// No member has value 0, so a zero challengeCourseType casts to an unnamed value.
	/// </summary>
	USER_LEVEL_UP = 1,
	DAILY = 2,
	WEEKLEY = 3,
	QUEST_CLEAR = 4,
	LOGIN = 5,
	VARIETY = 6,
	TUTORIAL = 7,
	FIGHTER = 8,
	ARENA = 9,
}
