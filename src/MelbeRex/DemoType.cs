/*
 * There are three demo types numbered 0 to 2, and MAX equals their count, 3.
 */
namespace MelbeRex
{
    public enum DEMO_TYPE
    {
        ATK = 0,
        DMG = 1,
        EFF = 2,
        MAX = 3,
    }
}
