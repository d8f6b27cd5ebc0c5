/*
 * There are four quest states numbered from zero, so SELECT_MODE is the default value.
 */
namespace BraleTor
{
    public enum QuestState
    {
        SELECT_MODE = 0,
        SELECT_STREET = 1,
        SELECT_AREA = 2,
        PLAY = 3,
    }
}
