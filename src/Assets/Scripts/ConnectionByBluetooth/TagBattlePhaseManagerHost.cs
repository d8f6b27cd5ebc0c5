/*
 * Runs the host side of the tag-battle handshake as a state machine held in _PhaseType. The phases
 * go WaitForClientInfo (exchange user info), then WaitForClientBattleSetup (the client asks for
 * the start button), then WaitPushBattleStartBtn (the host presses start and StartBattle sends the
 * enemy list), then WaitForClientBattleStart, then Battle. On entering Battle, BattleStart hands
 * both users' info and the enemies to _WatchObject. CommnadExec ignores commands that do not match
 * the current phase. Disconnected tears down any pre-battle session and, unless
 * SkipDisconnecedAction is set, shows a dialog. AfterProc forces the start once retries pass
 * three.
 */
using System.Collections.Generic;

using UnityEngine;

using Sollavo.Lib.Web;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Quest;
using Sollavo.Lib.Web.Api.User;
using Sollavo.Lib.Web.Response;
using Sollavo.Lib.Web.Response.Quest;
using Sollavo.Lib.Web.ResponseSub.Quest;

using Sollavo.Lib.Battle;

using LitJson;

using SfsConnection;

using BraleTor;
using BraleTor.Csv;

using PelveTor.Data;


namespace PelveTor.Connection
{
    /// <summary>
    /// 通信処理のホスト側の通信フェーズマネージャー。
    /// </summary>
    public class TagBattlePhaseManagerHost : TagBattlePhaseManager
    {
        /// <summary>
        /// Set to WaitForClientInfo in the constructor, and moved forward only by CommnadExec,
        /// StartBattle and BattleStart.
        /// </summary>
        private TagBattlePhaseTypeHost _PhaseType;

        /// <summary>
        /// Stored when the client's UPDATE_USER_INFO arrives. BattleStart also hands it to
        /// _TagBattleTop as the partner.
        /// </summary>
        private TagBattleUserInfo _ClientUserInfo;
        /// <summary>
        /// The info the host sent back in its reply. Its IsRareStamp becomes the battle's stamp
        /// flag.
        /// </summary>
        private TagBattleUserInfo _MyUserInfo;
        /// <summary>
        /// Built in StartBattle and read by BattleStart, both on the normal path and on the forced
        /// start from AfterProc.
        /// </summary>
        private List<TagBattleEnemyInfo> _Enemies;

        public TagBattlePhaseManagerHost(IConnectionHandler handler, TagBattleMenuTop tagBattleTop, TagBattleCommonInfo tagBattleCommonInfo)
            : base(handler, tagBattleTop, tagBattleCommonInfo)
        {
            _PhaseType = TagBattlePhaseTypeHost.WaitForClientInfo;
        }

        public void StartBattle(BeginResponse response)
        {
            // Early or repeated presses do nothing, because only WaitPushBattleStartBtn passes
            // this check and the phase changes before the send.
            if (_PhaseType == TagBattlePhaseTypeHost.WaitPushBattleStartBtn)
            {
                // 準備
                _Enemies = new List<TagBattleEnemyInfo>();
                foreach (var phase in response.phases)
                {
                    // Only phases of type 1 or 2 become enemies, and response order is kept. For
                    // example, types [1, 3, 2] give two enemies, built from the first and third
                    // phases.
                    switch(phase.type) {
                        case 1:
                        case 2: {
                                var enemyInfo = new TagBattleEnemyInfo(phase.opt1, phase.opt2, phase.opt3, phase.opt_str);
                                _Enemies.Add(enemyInfo);
                            }
                            break;
                    }
                }

                // The phase moves before the send, so the guard above rejects a second call even
                // while the command is still in flight.
                _PhaseType = TagBattlePhaseTypeHost.WaitForClientBattleStart;

                // 通信
                SendCommnad(new TagBattleCommandBattleStart(_Enemies, _TagBattleCommonInfo.QuestId, _TagBattleCommonInfo.AreaNumber), true);
            }
        }

        protected override void Disconnected()
        {
            switch (_PhaseType)
            {
                // With no active session there is nothing to report, so the manager is destroyed
                // without a dialog.
                case TagBattlePhaseTypeHost.None:
                    Destroy();
                    break;

                case TagBattlePhaseTypeHost.WaitForClientInfo:
                case TagBattlePhaseTypeHost.WaitForClientBattleSetup:
                case TagBattlePhaseTypeHost.WaitPushBattleStartBtn:
                case TagBattlePhaseTypeHost.WaitForClientBattleStart:
                    // 終了
                    main.SetWaitPanel(false);
                    Destroy();

                    if (SkipDisconnecedAction == false)
                    {
                        //ダイアログ表示
                        var dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
                        // The dialog is pushed to z -100 while shown. The OK callback restores the
                        // saved position before returning to the waiting screen.
                        Vector3 origPosition = new Vector3(
                            dialog.transform.localPosition.x,
                            dialog.transform.localPosition.y,
                            dialog.transform.localPosition.z
                            );
                        dialog.transform.localPosition = new Vector3(
                            dialog.transform.localPosition.x,
                            dialog.transform.localPosition.y,
                            -100.0f
                            );

                        main.GeneralDialog1(
                            MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_TITLE"),
                            MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_EXPLAIN"),
                            MasterDB.GetMessageButtonByCode("OK"),
                            () =>
                            {
                                dialog.transform.localPosition = origPosition;
                                _TagBattleTop.ShowWaiting();
                            }
                            );
                    }
                    break;

                case TagBattlePhaseTypeHost.Battle:
                    // バトル直結なので何もしない。
                    break;
            }
        }

        protected override void CommnadExec(TagBattleCommandBase cmd)
        {
            DebugTool.Log(string.Format("MyPhase: {0}, ReceiveCmd: {1}", (int)_PhaseType, cmd.CommandType));

            var type = (TagBattleCommandType)cmd.CommandType;
            switch (_PhaseType) {
                case TagBattlePhaseTypeHost.None:
                    break;

                case TagBattlePhaseTypeHost.WaitForClientInfo:
                    if (type == TagBattleCommandType.UPDATE_USER_INFO) {
                        // The command type already matched UPDATE_USER_INFO, so the cast is
                        // expected to succeed. The received info is saved before the variable is
                        // reused for the reply.
                        var info = cmd as TagBattleCommandUpdateUserInfo;

                        _ClientUserInfo = info.UserInfo;

                        // The reply carries the host's own info and the configured comment. Its
                        // UserInfo is kept as _MyUserInfo for the battle.
                        info = new TagBattleCommandUpdateUserInfo(false, _TagBattleTop.ConfigInfo.Comment);
                        _MyUserInfo = info.UserInfo;
                        // 送信
                        SendCommnad(info, true);

                        _PhaseType = TagBattlePhaseTypeHost.WaitForClientBattleSetup;
                    }
                    break;

                case TagBattlePhaseTypeHost.WaitForClientBattleSetup:
                    if (type == TagBattleCommandType.SHOW_BATTLE_BTN) {
                        // ボタン表示
                        _TagBattleTop._ObjMenuItemWaiting.SetViewBattleStart(_ClientUserInfo);

                        _PhaseType = TagBattlePhaseTypeHost.WaitPushBattleStartBtn;
                        // Clears the retry count once the expected command arrives, so the next
                        // phase starts counting from zero.
                        ResetRetry();
                    }
                    break;

                case TagBattlePhaseTypeHost.WaitPushBattleStartBtn:
                    break;

                case TagBattlePhaseTypeHost.WaitForClientBattleStart:
                    if (type == TagBattleCommandType.BATTLE_START) {
                        // バトル開始
                        BattleStart(_Enemies);
                        ResetRetry();
                    }
                    break;

                case TagBattlePhaseTypeHost.Battle:
                    break;
            }
        }

        /// <summary>
        /// 各フェーズの最後に必ず通る処理。
        /// </summary>
        protected override void AfterProc()
        {
            var type = _PhaseType;
            switch (type) {
                case TagBattlePhaseTypeHost.WaitForClientBattleStart:
                    // リトライが一定回数を超えてたら何とかしてバトル終了に進める。
                    if (3 < _RetryCount) {
                        BattleStart(_Enemies);
                        ResetRetry();
                    }
                    break;
            }
        }

        private void BattleStart(List<TagBattleEnemyInfo> enemies)
        {
            // Leaving WaitForClientBattleStart first makes later calls no-ops. Passing true marks
            // this side as host.
            if (_PhaseType == TagBattlePhaseTypeHost.WaitForClientBattleStart)
            {
                // 共通処理
                _PhaseType = TagBattlePhaseTypeHost.Battle;

                // 画面制御
                main.SetWaitPanel(false);

                // 望む相手情報を設定
                _TagBattleTop.PartnerUserInfo = _ClientUserInfo;

                // バトル開始依頼
                _WatchObject.BattleStart(true, _MyUserInfo.IsRareStamp,
                    _MyUserInfo, _ClientUserInfo, enemies, _TagBattleCommonInfo.QuestId, _TagBattleCommonInfo.AreaNumber);
            }
        }
    }
}
