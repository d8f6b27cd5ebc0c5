/*
 * There are four tag battle command kinds, and NONE is the zero default.
 */
namespace PelveTor.Connection
{
    public enum TagBattleCommandType
    {
        NONE = 0,
        UPDATE_USER_INFO = 1,
        SHOW_BATTLE_BTN = 2,
        BATTLE_START = 3
    }
}
