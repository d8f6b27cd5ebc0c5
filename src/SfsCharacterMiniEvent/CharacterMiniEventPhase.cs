/*
 * The mini-event phases have the same sixteen names and values, 0 to 15, as CharacterEventPhase,
 * but they are a separate type, so converting between the two needs an explicit cast.
 */
namespace SfsCharacterMiniEvent
{
    public enum CharacterMiniEventPhase
    {
        NONE = 0,
        READY_START = 1,
        READY_WAIT = 2,
        READIED = 3,
        START = 4,
        SETUP = 5,
        SETUP_TO_MAIN = 6,
        MAIN_SETUP = 7,
        MAIN_START = 8,
        MAIN_RUN = 9,
        MAIN_RUN_LOOPCHECK = 10,
        MAIN_FINISH = 11,
        MAIN_FINISHED = 12,
        MAIN_TO_END = 13,
        END = 14,
        ENDED = 15,
    }
}
