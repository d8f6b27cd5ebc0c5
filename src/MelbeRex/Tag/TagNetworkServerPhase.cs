/*
 * Six server phases are numbered 0 to 5, and NONE is the zero default.
 */
namespace MelbeRex.Tag
{
    public enum TagNetworkServerPhase
    {
        NONE = 0,
        SET_UP = 1,
        START_UP = 2,
        GAME_START_TURN = 3,
        GAME_TURN_MAIN = 4,
        END = 5,
    }
}
