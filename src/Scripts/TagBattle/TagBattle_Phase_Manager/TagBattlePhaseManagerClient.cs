/*
 * Client side of the tag battle handshake, run as a phase machine on top of the base send and
 * receive loop. ClientStart sends the local user info with retry. The host's user info moves the
 * client to WaitForBattleStart and shows the waiting screen. BATTLE_START stores the enemies,
 * quest and area and echoes the command back. Once the send queue has emptied, AfterProc starts
 * the battle through the watch object. Losing the connection during a waiting phase shows a dialog
 * that returns to the top menu.
 */
using System.Collections.Generic;
using PelveTor.Data;

namespace PelveTor.Connection
{
    public class TagBattlePhaseManagerClient : TagBattlePhaseManager
    {
        private TagBattlePhaseTypeClient _PhaseType;
        private TagBattleUserInfo _HostUserInfo;
        private TagBattleUserInfo _MyUserInfo;
        private List<TagBattleEnemyInfo> _Enemies;

        public TagBattlePhaseManagerClient(SfsConnection.IConnectionHandler handler,TagBattleMenuTop top, PelveTor.Data.TagBattleCommonInfo tagBattleCommonInfo) :
            base(handler,top, tagBattleCommonInfo)
        {
            _PhaseType = TagBattlePhaseTypeClient.None;
        }

        /// <summary>
        /// The user info is sent with retry, so it is queued again every 3 seconds until a reply
        /// clears it.
        /// </summary>
        public void ClientStart(bool isFriend,string comment)
        {
            var cmd = new TagBattleCommandUpdateUserInfo(isFriend,comment);
            _MyUserInfo = cmd.UserInfo;
            SendCommnad(cmd, true);
            _PhaseType = TagBattlePhaseTypeClient.WaitForUpdateResponse;
        }

        protected override void Disconnected()
        {
            // In None, the manager is torn down at once. In the waiting phases, teardown happens
            // only when the dialog is confirmed. In Battle, nothing happens here.
            switch (_PhaseType)
            {
                case TagBattlePhaseTypeClient.None:
                    Destroy();
                    break;

                case TagBattlePhaseTypeClient.WaitForUpdateResponse:
                case TagBattlePhaseTypeClient.WaitForBattleStart:
                case TagBattlePhaseTypeClient.WaitConnectionComplete:
                    main.SetWaitPanel(false);
                    main.GeneralDialog1(MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_TITLE"), MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_EXPLAIN"), MasterDB.GetMessageButtonByCode("OK"), () =>
                    {
                        _TagBattleTop.ShowTop();
                        Destroy();
                    });
                    break;

                case TagBattlePhaseTypeClient.Battle:
                    break;
            }
        }

        protected override void CommnadExec(TagBattleCommandBase cmd)
        {
            DebugTool.Log(string.Format("MyPhase: {0}, ReceiveCmd: {1}", (int)_PhaseType, cmd.CommandType));

            TagBattleCommandType commandType = (TagBattleCommandType)cmd.CommandType;
            switch (_PhaseType)
            {
                case TagBattlePhaseTypeClient.None:
                    break;

                case TagBattlePhaseTypeClient.WaitForUpdateResponse:
                    // The plain send of SHOW_BATTLE_BTN also clears the user-info retry that
                    // ClientStart set.
                    if (commandType == TagBattleCommandType.UPDATE_USER_INFO)
                    {
                        _PhaseType = TagBattlePhaseTypeClient.WaitForBattleStart;
                        var updateCmd = (cmd as TagBattleCommandUpdateUserInfo);
                        _HostUserInfo = updateCmd.UserInfo;
                        _TagBattleTop.ShowWaitingClient(_HostUserInfo, _MyUserInfo,this);
                        SendCommnad(new TagBattleCommandShowBattleBtn());
                    }
                    break;

                case TagBattlePhaseTypeClient.WaitForBattleStart:
                    if (commandType == TagBattleCommandType.BATTLE_START)
                    {
                        _PhaseType = TagBattlePhaseTypeClient.WaitConnectionComplete;
                        var startCmd = (cmd as TagBattleCommandBattleStart);
                        _Enemies = startCmd.Enemies;
                        _TagBattleCommonInfo.QuestId = startCmd.QuestId;
                        _TagBattleCommonInfo.AreaNumber = startCmd.AreaNumber;
                        // Queued SHOW_BATTLE_BTN replies are dropped so the echo of the start
                        // command is the next message written.
                        SendQueueReset();
                        SendCommnad(startCmd, false);
                    }
                    else if (commandType == TagBattleCommandType.UPDATE_USER_INFO)
                    {
                        SendCommnad(new TagBattleCommandShowBattleBtn());
                    }
                    break;

                case TagBattlePhaseTypeClient.WaitConnectionComplete:
                    // A repeated start command is echoed again. This adds to the send queue and so
                    // delays the empty-queue check in AfterProc.
                    if (commandType == TagBattleCommandType.BATTLE_START)
                    {
                        var startCmd = (cmd as TagBattleCommandBattleStart);
                        SendCommnad(startCmd, false);
                    }
                    break;

                case TagBattlePhaseTypeClient.Battle:
                    break;
            }
        }

        protected override void AfterProc()
        {
            switch (_PhaseType)
            {
                case TagBattlePhaseTypeClient.WaitConnectionComplete:
                    // The queue is empty once the echo has been written. The echo is queued during
                    // CommnadExec, after that frame's SendCommand has already run, so the battle
                    // starts at the earliest on the next call whose write gap has run out.
                    if (SendQueueSize() < 1)
                    {
                        BattleStart(_Enemies);
                    }
                    break;
            }
        }

        private void BattleStart(List<TagBattleEnemyInfo> enemies)
        {
            // The phase check and the switch to Battle make sure the watch object's battle start
            // runs only once.
            if (_PhaseType == TagBattlePhaseTypeClient.WaitConnectionComplete)
            {
                _PhaseType = TagBattlePhaseTypeClient.Battle;
                main.SetWaitPanel(false);
                _TagBattleTop.PartnerUserInfo = _HostUserInfo;
                _WatchObject.BattleStart(false, _HostUserInfo.IsRareStamp, _MyUserInfo, _HostUserInfo, enemies, _TagBattleCommonInfo.QuestId, _TagBattleCommonInfo.AreaNumber);
            }
        }
    }
}
