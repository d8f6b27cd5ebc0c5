/*
 * There are only two signals, HALT (the zero default) and FORWARD, with no SKIP member.
 */
namespace SfsCharacterMiniEvent
{
    public enum CharacterMiniEventPhaseSignal
    {
        HALT = 0,
        FORWARD = 1,
    }
}
