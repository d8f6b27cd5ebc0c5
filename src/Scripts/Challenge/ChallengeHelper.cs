/*
 * Two fixed groups of challenge course types: the general list and an arena-only list.
 */
using System.Collections.Generic;

public class ChallengeHelper
{
    public static List<ChallengeCourseType> DefaultChallengeCourseTypes
    {
        get{
            // Each read builds a new list, so a caller can change it without affecting later
            // reads.
            return new List<ChallengeCourseType> {
                ChallengeCourseType.USER_LEVEL_UP,
                ChallengeCourseType.DAILY,
                ChallengeCourseType.WEEKLEY,
                ChallengeCourseType.QUEST_CLEAR,
                ChallengeCourseType.LOGIN,
                ChallengeCourseType.VARIETY,
                ChallengeCourseType.TUTORIAL,
                ChallengeCourseType.FIGHTER
            };
        }
    }

    public static List<ChallengeCourseType> ArenaChallengeCourseTypes
    {
        get{
            return new List<ChallengeCourseType> {
                ChallengeCourseType.ARENA
            };
        }
    }
}
