/*
 * There are nine tutorial command kinds, 0 to 8, and MAX equals their count, 9.
 */
namespace SollaVan.Playing
{
    public enum TutorialCommandType
    {
        TOUCH = 0,
        CHARACTER_MINI_EVENT = 1,
        SPRITE = 2,
        CHARA_STAND = 3,
        DUMMY_TOUCH = 4,
        DELETE_HOOK_TOUCH_SCREEN = 5,
        DECK_SELECT = 6,
        Quest = 7,
        HOME = 8,
        MAX = 9,
    }
}
