/*
 * The host and the client have separate phase enums; Battle is 5 for the host but 4 for the
 * client, so converting one enum to the other by number does not keep names.
 */
namespace PelveTor.Connection
{
    public enum TagBattlePhaseTypeHost
    {
        None = 0,
        WaitForClientInfo = 1,
        WaitForClientBattleSetup = 2,
        WaitPushBattleStartBtn = 3,
        WaitForClientBattleStart = 4,
        Battle = 5,
    }

    /// <summary>
    /// The client has five phases, and None is the zero default.
    /// </summary>
    public enum TagBattlePhaseTypeClient
    {
        None = 0,
        WaitForUpdateResponse = 1,
        WaitForBattleStart = 2,
        WaitConnectionComplete = 3,
        Battle = 4,
    }
}
