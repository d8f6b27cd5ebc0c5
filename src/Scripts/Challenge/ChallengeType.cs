// チャレンジの種類 (Challenge.challengeType)
public enum ChallengeType
{
	/// <summary>
	/// Values run from 1 to 10 with no 0, so any other number casts to an unnamed value.
	/// </summary>
	QUEST_CLEAR = 1,
	SPECIAL_QUEST_CLEAR = 2,
	BATTLE_MISSION = 3,
	USER_LEVEL_UP = 4,
	LOGIN = 5,
	VS_WIN = 6,
	VS_WIN_STREAK = 7,
	VS_POINT_TOTAL = 8,
	CLICK = 9,
	WELDAREN_LOGIN = 10,
}
