/*
 * There are three signals, and HALT is zero, so it is the default.
 */
namespace SfsCharacterEvent
{
    public enum CharacterEventPhaseSignal
    {
        HALT = 0,
        FORWARD = 1,
        SKIP = 2,
    }
}
