/*
 * There are eleven tag command kinds; START_UP, START_TURN, SC_DONE and END_TURN each have a
 * *_RESPONSE member one higher, while SELECT_CHARA, STAMP and RETRY have none.
 */
namespace MelbeRex.Tag.Cmd
{
    public enum TagCmdType
    {
        NONE = 0,
        START_UP = 1,
        START_UP_RESPONSE = 2,
        START_TURN = 3,
        START_TURN_RESPONSE = 4,
        SC_DONE = 5,
        SC_DONE_RESPONSE = 6,
        SELECT_CHARA = 7,
        STAMP = 8,
        END_TURN = 9,
        END_TURN_RESPONSE = 10,
        RETRY = 11,
    }
}
