/*
 * Priorities rise from LOW 0 through MID 1 to HIGH 2, so comparing their numbers ranks them.
 */
namespace SfsDebugTool
{
    public enum DebugToolPriority
    {
        LOW = 0,
        MID = 1,
        HIGH = 2,
    }
}
