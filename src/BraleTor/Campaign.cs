/*
 * Campaign kinds are numbered from 1, so default(Campaign), which is 0, names none of them.
 */
namespace BraleTor
{
    public enum Campaign
    {
        EXP = 1,
        DROP = 2,
        ZENNY = 3,
        FP = 4,
        SP = 5,
        COIN = 6,
    }
}
