/*
 * Runs the tag battle waiting screen for both sides of a two-player room. On the host side,
 * StartWait registers a room with the TagEntry API and then hands off to WaitByWebSocket or
 * WaitByBluetooth, chosen by the saved connection type. Each wait routine ends by setting
 * _ConnectionHandler and _IsWaiting, and Update then polls that handler every frame until a
 * partner connects, when it creates a TagBattlePhaseManagerHost. On the client side,
 * StartWaitClient receives an existing phase manager and only draws the two player boxes.
 * CloseWaitting tears down whichever stage is active, and both the back button and the
 * connection-type tabs use it before leaving or restarting the wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Quest;
using Sollavo.Lib.Web.Response.Quest;
using SfsCharacterStrongCampaign;
using SfsConnection;
using PelveTor.Connection;
using PelveTor.Data;
using UnityEngine;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// Three fields track how far the wait has gone: _IsWaiting (a handler is listening),
    /// _ConnectionHandler (the handler being polled) and _PhaseManager (a partner is connected or a
    /// client session was handed in). Initialize must run first, because every other method uses
    /// the objects it looks up.
    /// </summary>
    public class TagBattlePanelWaiting : MonoBehaviour
    {
        TagBattleMenuTop _TagBattleTop;    //!< タグバトルメニュー

        GameObject _ListItemPrefab;         //!< ListItemの雛形Prefab
        GameObject _HostPlayerBoxObject;    //!< プレイヤー１表示領域
        GameObject _ClientPlayerBoxObject;  //!< プレイヤー２表示領域
        GameObject _BtnBattleStartObject;   //!< 開始ボタン
        GameObject _BtnWaitObject;          //!< 待機ボタン

        /// <summary>
        /// Update calls _ConnectionHandler only while this is true, so this must never be true
        /// while _ConnectionHandler is null; both wait routines set the two together.
        /// </summary>
        bool _IsWaiting;                    //!< 待機中かどうか

        BluetoothHandler _BluetoothHandler;
        WebSocketHandler _WebSocketHandler;
        /// <summary>
        /// Refers to either _BluetoothHandler or _WebSocketHandler through the shared interface, so
        /// Update and the phase manager do not depend on the transport.
        /// </summary>
        IConnectionHandler _ConnectionHandler;
        /// <summary>
        /// Seconds added up from Time.deltaTime; each wait routine resets it to 0 before its
        /// timeout loop and compares it with that transport's limit.
        /// </summary>
        float _SearchWaitTime;

        /// <summary>
        /// Saved by the wait routines and read later by Update (quest ids for the common info), by
        /// BattleStart, and by the tab switch handlers when they restart StartWait.
        /// </summary>
        TagBattleUserMinimumInfo _UserMinimumInfo;  //!< 待機するためのユーザ情報
        TagBattleUserInfo        _MyUserInfo;       //!< 自分のユーザ情報
        TagBattleUserInfo        _TagPartnerUserInfo;       //!< 相手のユーザ情報

        TagBattlePhaseManager _PhaseManager;                    //!< タグバトルフェイズごとの処理を行うクラス

        /// <summary>
        /// Decides which of _MyUserInfo and _TagPartnerUserInfo the Player01 and Player02 team-info
        /// buttons show, since Player01 always holds the host.
        /// </summary>
        bool _IsHost;               //!< ホストかどうか

        // 接続タイプタブ
        GameObject _ObjectTabParent;
        /// <summary>
        /// Item1 is the WebSocket ("online") tab and Item2 the Bluetooth ("nearby") tab;
        /// SetConnectionTab relies on this pairing.
        /// </summary>
        private TagBattleConnectionSwitchTabItem _WebSocketTab;
        private TagBattleConnectionSwitchTabItem _BluetoothTab;


        /**
        *  初期化
        */
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            // The menu top is stored first because the dialogs and callbacks later return to it
            // with ShowTop.
            _TagBattleTop = TagBattleTop;

            GameObject panel = gameObject;

            UILabel sub_title_label = Util.FindAndGetComponent<UILabel>( gameObject, "Title/LabelTitleSub");
            sub_title_label.text = MasterDB.GetMessageQuestByCode("TAG_MODE_WAITING_TITLE_SUB");

            // Wires both the on-screen back button and the hardware back target to
            // OnButtonBackToTop before any wait has begun.
            SetBackBtnToTop();

            _BtnBattleStartObject   = Util.Find(panel, "ButtonBattleStart", true);
            _BtnWaitObject = Util.Find(panel, "ButtonWaiting", true);

            GameObject battleBtnBase = Util.Find(_BtnBattleStartObject, "SpriteBackground", true);
            // The click is taken from the button's background sprite and sent to
            // OnButtonBattleStart on this panel.
            main.SetButtonMessage (battleBtnBase, "OnButtonBattleStart", gameObject);

            _HostPlayerBoxObject   = Util.Find(panel, "Player01", true);
            _ClientPlayerBoxObject = Util.Find(panel, "Player02", true);

            // The panel starts idle, so the first StartWait passes its guard.
            _IsWaiting = false;

            // 接続タイプタブ
            _ObjectTabParent = Util.Find(panel, "PanelTab", true);
            _WebSocketTab = Util.FindAndGetComponent<TagBattleConnectionSwitchTabItem>(_ObjectTabParent, "Grid/Item1");
            _BluetoothTab = Util.FindAndGetComponent<TagBattleConnectionSwitchTabItem>(_ObjectTabParent, "Grid/Item2");
            _WebSocketTab.ButtonDispName = MasterMessage.GetMessage( MasterMessage.Situation.Quest, "TAG_CONNECTION_TYPE_ONLINE" );
            _BluetoothTab.ButtonDispName = MasterMessage.GetMessage( MasterMessage.Situation.Quest, "TAG_CONNECTION_TYPE_NEARBY" );

        }


        /// <summary>
        /// Releases only the phase manager, and nulls it so a second call does nothing.
        /// </summary>
        public void MyDestroy()
        {
            if (_PhaseManager != null)
            {
                _PhaseManager.Destroy();
                _PhaseManager = null;
            }
        }


        /**
        *  party想定
        */
        public IEnumerator StartWait( TagBattleUserMinimumInfo info )
        {
            // Stops a second room from being created while a handler is already listening.
            if (_IsWaiting)
            {
                DebugTool.LogWarning("Already Start Waiting!");
                yield break;
            }

            // The wait panel stays up across the API call and is hidden by the chosen wait routine
            // or by an error branch.
            main.SetWaitPanel(true);
            // During the wait, the hardware back key goes to the disconnect confirmation.
            BackButtonController.SetTarget(gameObject, "OnButtonBackToTop");


            // Rank is derived from the current deck's total battle point and written into info
            // before info is sent with TagEntry.
            info.BattleRank = MasterDB.GetUserBattleRank( UserData.GetDeckTotalBattlePoint() ).rank_id;


            // 部屋を作成する
            DebugTool.Log("部屋を作成します");
            // StartWait does not yield on this coroutine, so it finishes at once; everything after
            // the room is created happens in this callback when the response arrives.
            StartCoroutine(Sollavo.Lib.Web.Api.Quest.TagEntry.Call(
                delegate(int code, Sollavo.Lib.Web.Response.Quest.TagEntryResponse response)
                {
                    // Success needs code 0, a response and a url; the url and room key are later
                    // passed to WebSocketHandler.Connect.
                    if (code == 0 && response != null && response.url != null)
                    {
                        info.Url = response.url;
                        info.RoomKey = response.roomKey;
                    }
                    else if (code == 514)
                    {
                        // 期間外
                        main.GeneralDialog1(
                            MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TITLE"),
                            MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TEXT"),
                            MasterDB.GetMessageButtonByCode("OK"),
                            delegate()
                            {
                                // Code 514 is the out-of-period case; closing the dialog returns
                                // to the menu top.
                                _TagBattleTop.ShowTop();
                            }
                        );
                        // The host view is never drawn on this path, and the return skips the rest
                        // of the callback.
                        main.SetWaitPanel(false);
                        return;
                    }
                    else
                    {
                        // Any other failure, including code 0 with a missing url, ends here.
                        main.GeneralDialog1(
                            MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                            MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                            MasterDB.GetMessageButtonByCode("OK"),
                            delegate()
                            {
                                _TagBattleTop.ShowTop();
                            }
                        );
                        main.SetWaitPanel(false);
                        return;
                    }

                    // Reached only when the room was created.
                    _IsHost = true;

                    SetViewHost();

                    // Only the host sees the connection-type tabs, so only the host can switch
                    // transport while waiting.
                    SetConnectionTab(true);

                    // WebsocketならこっちのRoutine
                    if( _TagBattleTop.ConfigInfo.ConnectionTypeValue ==
                      (int)TagBattleConfigInfo.ConnectionType.WebSocket )
                    {
                        // Only an exact WebSocket value takes this branch; every other value,
                        // Bluetooth or not, falls through to WaitByBluetooth.
                        StartCoroutine( WaitByWebSocket(info) );
                        return;
                    }

                    StartCoroutine( WaitByBluetooth(info) );
                },
                info, _TagBattleTop.ConfigInfo )
            );
        }


        /**
        *  party想定
        */
        public void StartWaitClient(TagBattleUserInfo hostUserInfo, TagBattleUserInfo clientUserInfo, TagBattlePhaseManagerClient phaseManager)
        {
            // Client path: no room is created and no handler is polled here, because the caller
            // supplies a phase manager that already owns the connection.
            DebugTool.LogWarning("StartWaitClient");

            main.SetWaitPanel(false);
            // Tabs are hidden because a client cannot change the host's transport.
            SetConnectionTab(false);

            // Only the first call adopts the phase manager; later calls log a warning and keep the
            // existing one.
            if (_PhaseManager == null)
            {
                BackButtonController.SetTarget(gameObject, "OnButtonBackToTop");
                _IsHost = false;

                SetViewClient(hostUserInfo, clientUserInfo);
                _PhaseManager       = phaseManager;
            }
            else
            {
                DebugTool.LogWarning("Already Start Waiting!");
            }
        }


        /// <summary>
        /// Fills the Player02 box with the partner and swaps the wait button for the start button;
        /// the stored partner info later supplies partnerId to BattleStart.
        /// </summary>
        public void SetViewBattleStart(TagBattleUserInfo info)
        {
            DebugTool.LogWarning("SetViewBattleStart");
            _TagPartnerUserInfo    = info;
            SetViewPlayerBox(_ClientPlayerBoxObject, _TagPartnerUserInfo);

            SetBattleBtn(true, false);
        }


        /**
        *  待機中断を行う
        */
        void CloseWaitting(Action callback)
        {
            // Cleared first so that nothing later polls or uses the old handler.
            _ConnectionHandler = null;

            // Stage one: a phase manager exists, so a partner is connected or a client session is
            // active. It is destroyed with SkipDisconnecedAction set beforehand, and the callback
            // runs at once without closing the room.
            if (_PhaseManager != null)
            {
                _PhaseManager.SkipDisconnecedAction = true;
                _PhaseManager.Destroy();
                _IsWaiting = false;
                _PhaseManager = null;

                callback();
            }
            else if(_IsWaiting)
            {
                // Stage two: a handler is listening with no partner yet. Both handlers are
                // destroyed and the server room is closed; the callback runs only after CloseRoom
                // finishes.
                _IsWaiting = false;

                if (_BluetoothHandler != null)
                {
                    _BluetoothHandler.Destroy();
                    _BluetoothHandler = null;
                }

                if (_WebSocketHandler != null)
                {
                    _WebSocketHandler.Destroy();
                    _WebSocketHandler = null;
                }

                StartCoroutine(CloseRoom(callback));
            }
            else
            {
                // Nothing is active, so the callback runs at once.
                callback();
            }
        }


        /**
        * 部屋を閉じる
        */
        IEnumerator CloseRoom(Action callback)
        {
            // Blocks input while the TagClose request is in flight.
            main.SetWaitPanel(true);

            yield return StartCoroutine( Sollavo.Lib.Web.Api.Quest.TagClose.Call() );

            // CommonReceive reads the result code of the request that just finished.
            int code = Sollavo.Lib.Web.Api.Base.CommonReceive();

            if (code == 0)
            {

            }
            else
            {
                // A failed close is only logged; the panel and callback carry on either way.
                DebugTool.LogError("部屋を閉じることに失敗しています。要確認!!!");
            }

            main.SetWaitPanel(false);
            // The callback runs whether or not the close succeeded, so the caller's navigation or
            // restart always happens.
            callback();
        }


        IEnumerator WaitByBluetooth(TagBattleUserMinimumInfo info)
        {
            DebugTool.Log("Bluetoothオブジェクトを探します");
            // The handler lives on a scene object found by name, not on this panel.
            _BluetoothHandler = GameObject.Find("BluetoothHandler")
                                          .GetComponent<BluetoothHandler>();

            DebugTool.Log("部屋を待機用にBluetoothのセットアップを行います");
            _UserMinimumInfo = info;
            DebugTool.Log(TagBattleDefine.BLUETOOTH_LABEL_PREFIX);
            DebugTool.Log(UserData.userData.info.user_id);
            // The host advertises a label made of the shared prefix followed by the user's id.
            _BluetoothHandler.SetupAsHost(TagBattleDefine.BLUETOOTH_LABEL_PREFIX + UserData.userData.info.user_id);

            DebugTool.Log("Bluetoothをあらかじめ非接続状態にしておきます");
            // Any earlier link is dropped so that IsConnected in Update only turns true for a new
            // partner.
            if (_BluetoothHandler.IsConnected())
            {
                _BluetoothHandler.Disconnect();
            }

            _SearchWaitTime = 0f;

            DebugTool.Log("Bluetoothを待機可能になるまで待ちます");
            // Checked once per frame. Time is added after each yield and compared before adding,
            // so the error shows on the first frame after the total reaches WAIT_BT_USEABLE; at 60
            // fps each frame adds about 0.0167 s.
            while (!_BluetoothHandler.IsBtHostEnable())
            {
                yield return 0;
                if (_SearchWaitTime < TagBattleDefine.WAIT_BT_USEABLE)
                {
                    _SearchWaitTime += Time.deltaTime;
                }
                else
                {
                    DebugTool.Log("Bluetooth指定時間以内に待機可能にならなかったのでエラーを表示します");
                    main.SetWaitPanel(false);

                    main.GeneralDialog1(
                       MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                       MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                       MasterDB.GetMessageButtonByCode("OK"),
                       delegate()
                       {
                           // Closing the dialog clears the waiting flag, destroys the handler and
                           // returns to the menu top.
                           _IsWaiting = false;
                           _BluetoothHandler.Destroy();
                           _TagBattleTop.ShowTop();
                       }
                   );
                   yield break;
                }
            }

            // Hidden before StartHosting, so the panel is already free while hosting begins.
            main.SetWaitPanel(false);

            DebugTool.Log("Bluetooth待機を開始します");
            if (_BluetoothHandler.StartHosting())
            {
                DebugTool.Log("Bluetooth待機できました");
                // From here Update polls this handler each frame until a partner connects.
                _IsWaiting = true;
                _ConnectionHandler = _BluetoothHandler;
            }
            else
            {
                DebugTool.Log("Bluetooth待機できなかったのでエラーを表示します");
                // できなかった場合その旨を表示する
                main.GeneralDialog1(
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                   MasterDB.GetMessageButtonByCode("OK"),
                   delegate()
                   {
                       // Same cleanup as the timeout path.
                       _IsWaiting = false;
                       _BluetoothHandler.Destroy();
                       _TagBattleTop.ShowTop();
                   }
               );

            }
        }


        IEnumerator WaitByWebSocket(TagBattleUserMinimumInfo info)
        {
            // Found by name on the scene, the same way as the Bluetooth handler.
            _WebSocketHandler = GameObject.Find("WebSocketHandler")
                                          .GetComponent<WebSocketHandler>();

            _UserMinimumInfo = info;

            // Drops any earlier session so a stale connection cannot count as a partner.
            if (_WebSocketHandler.IsConnected())
            {
                _WebSocketHandler.Disconnect();
            }

            _SearchWaitTime = 0f;

            // Uses the url and room key that TagEntry returned, with the user id and login id.
            if (_WebSocketHandler.Connect(info.Url, info.UserId, WebUtil.getLoginId(), info.RoomKey))
            {
                DebugTool.Log("オンライン待機準備完了しました");
                // Set before the readiness loop, so Update starts polling from now on, even while
                // the routine still waits for IsWaitState and TagOpen.
                _IsWaiting = true;
                _ConnectionHandler = _WebSocketHandler;
            }
            else
            {
                // The Connect failure ends the routine; TagOpen is never sent.
                main.SetWaitPanel(false);

                main.GeneralDialog1(
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                   MasterDB.GetMessageButtonByCode("OK"),
                   delegate()
                   {
                       _IsWaiting = false;
                       _WebSocketHandler.Destroy();
                       _TagBattleTop.ShowTop();
                   }
               );

               yield break;
            }

            _SearchWaitTime = 0f;

            DebugTool.Log("WebSocketを待機可能になるまで待ちます");
            // Same frame timeout as the Bluetooth loop, this time bounded by WAIT_WS_USEABLE.
            while (!_WebSocketHandler.IsWaitState)
            {
                yield return 0;
                if (_SearchWaitTime < TagBattleDefine.WAIT_WS_USEABLE)
                {
                    _SearchWaitTime += Time.deltaTime;
                }
                else
                {
                    DebugTool.Log("WebSocket指定時間以内に待機可能にならなかったのでエラーを表示します");

                    main.SetWaitPanel(false);

                    main.GeneralDialog1(
                       MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                       MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                       MasterDB.GetMessageButtonByCode("OK"),
                       delegate()
                       {
                           _IsWaiting = false;
                           _WebSocketHandler.Destroy();
                           _TagBattleTop.ShowTop();
                       }
                   );
                   yield break;
                }
            }

            // The room is opened on the server only after the socket reports it is in the wait
            // state.
            yield return StartCoroutine(Sollavo.Lib.Web.Api.Quest.TagOpen.Call());

            // The wait panel raised in StartWait comes down here on the normal WebSocket path.
            main.SetWaitPanel(false);

            int code = Sollavo.Lib.Web.Api.Base.CommonReceive();

            // On success nothing more is done here; the connection is picked up by Update.
            if (code == 0)
            {

            }
            else if (code == 514)
            {
                // 期間外
                main.GeneralDialog1(
                   MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TITLE"),
                   MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TEXT"),
                   MasterDB.GetMessageButtonByCode("OK"),
                   delegate()
                   {
                       // Out-of-period close: stop waiting, destroy the socket handler and return
                       // to the top.
                       _IsWaiting = false;
                       _WebSocketHandler.Destroy();
                       _TagBattleTop.ShowTop();
                   }
               );
            }
            else
            {
                main.GeneralDialog1(
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_TITLE"),
                   MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CREATE_ROOM_EXPLAIN"),
                   MasterDB.GetMessageButtonByCode("OK"),
                   delegate()
                   {
                       // Any other TagOpen failure does the same cleanup as the out-of-period
                       // case.
                       _IsWaiting = false;
                       _WebSocketHandler.Destroy();
                       _TagBattleTop.ShowTop();
                   }
               );
            }
        }


        public void OnButtonBackToTop()
        {
            // Asks for confirmation before leaving. On yes, the back target is removed and
            // CloseWaitting runs before the menu top is shown, so the room or session is released
            // first.
            main.GeneralDialog2(
                MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_CONF_TITLE"),
                MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_CONF_EXPLAIN"),
                MasterDB.GetMessageButtonByCode("YES"),
                MasterDB.GetMessageButtonByCode("NO"),
                delegate()
                {
                    BackButtonController.Remove();
                    CloseWaitting(delegate() { _TagBattleTop.ShowTop(); });
                },
                delegate()
                {
                    // On no, only the back-key target registered below is removed; the wait goes
                    // on.
                    BackButtonController.Remove();
                }
            );

            // While the dialog is open, the hardware back key goes to GeneralDialogNo on the main
            // object rather than to this panel.
            BackButtonController.SetTarget(main.mainObj.gameObject, "GeneralDialogNo");
        }

        /// <summary>
        /// Needs _UserMinimumInfo and _TagPartnerUserInfo to be set already, since the action
        /// callback reads the quest ids and the partner's user id from them.
        /// </summary>
        public void OnButtonBattleStart()
        {
            DebugTool.Log("OnButtonBattleStart");
            DialogPanel2.ShowConfirmDialog(
                this, 
                MasterDB.GetMessageQuestByCode("TAG_MODE_BATTLE_START_BEFORE_NOTICE"),
                delegate()
                {
                },
                () => {
                    main.SetWaitPanel(true);

                    // Sends the stored quest ids, the current deck id and the partner's id;
                    // BattleStart handles the response.
                    StartCoroutine(BattleStart(_UserMinimumInfo.SpecialId, _UserMinimumInfo.QuestId, _UserMinimumInfo.AreaNumber, UserData.userData.info.deck_id, _TagPartnerUserInfo.UserId));
                },
                null,
                "se_tap_04"
            );
        }

        public void OnButtonTeamInfoPlayer1()
        {
            // Player01 is the host box, so the host sees its own info here and a client sees its
            // partner's.
            if (_IsHost)
            {
                _TagBattleTop.ShowTeamInfo(_MyUserInfo);
            }
            else
            {
                _TagBattleTop.ShowTeamInfo(_TagPartnerUserInfo);
            }
        }

        public void OnButtonTeamInfoPlayer2()
        {
            // Player02 is the client box, the reverse of OnButtonTeamInfoPlayer1.
            if (_IsHost)
            {
                _TagBattleTop.ShowTeamInfo(_TagPartnerUserInfo);
            }
            else
            {
                _TagBattleTop.ShowTeamInfo(_MyUserInfo);
            }
        }

        /**
         * Websocket切替
         */
        public void OnButtonSwitchWebSocket()
        {
            DebugTool.Log("OnButtonSwitchWebSocket");

            // Tapping the already selected type does nothing, so no room is closed.
            TagBattleConfigInfo configInfo = _TagBattleTop.ConfigInfo;
            int typeWebsocket = (int)TagBattleConfigInfo.ConnectionType.WebSocket;
            // すでにWebSocketの場合は何もしない
            if( configInfo.ConnectionTypeValue == typeWebsocket )
            {
                DebugTool.Log("Already WebSocket");
                return;
            }

            // 現在の待ち状態をやめて、新しい待ち状態を始める
            CloseWaitting(
                delegate()
                {
                    // Runs only after CloseWaitting has finished, including the TagClose round
                    // trip when a room was open. The new type is saved before StartWait reads it,
                    // so StartWait makes a fresh room over WebSocket.
                    configInfo.ConnectionTypeValue = typeWebsocket;
                    _TagBattleTop.SaveConfig(configInfo);

                    // 接続待ち再開始
                    StartCoroutine( StartWait(_UserMinimumInfo) );
                }
            );
        }

        /**
         * Bluetooth切替
         */
        public void OnButtonSwitchBluetooth()
        {
            DebugTool.Log("OnButtonSwitchBluetooth");

            TagBattleConfigInfo configInfo = _TagBattleTop.ConfigInfo;
            // Mirror of OnButtonSwitchWebSocket. For example, while waiting over WebSocket: the
            // handlers are destroyed, TagClose runs, Bluetooth is saved, and StartWait calls
            // TagEntry again before going to WaitByBluetooth.
            int typeBluetooth = (int)TagBattleConfigInfo.ConnectionType.Bluetooth;
            // すでにBluetoothの場合は何もしない
            if( configInfo.ConnectionTypeValue == typeBluetooth )
            {
                DebugTool.Log("Already Bluetooth");
                return;
            }

            // 現在の待ち状態をやめて、新しい待ち状態を始める
            CloseWaitting(
                delegate()
                {
                    // Saved before the restart because StartWait chooses the routine from
                    // ConfigInfo.
                    configInfo.ConnectionTypeValue = typeBluetooth;
                    _TagBattleTop.SaveConfig(configInfo);

                    // 接続待ち再開始
                    StartCoroutine( StartWait(_UserMinimumInfo) );
                }
            );
        }


        /**
         * Privateメソッド
         */
        void SetBackBtnToTop()
        {
            // Both the on-screen back button and the hardware back key lead to the disconnect
            // confirmation.
            GameObject backBtnObject = Util.Find(gameObject, "Button_Back", true);
            main.SetButtonMessage (backBtnObject, "OnButtonBackToTop", gameObject);
            BackButtonController.SetTarget(gameObject, "OnButtonBackToTop");
        }


        void SetViewHost()
        {
            SetBackBtnToTop();

            // The host's own entry is built from the deck in use, the user record and the comment
            // saved in config.
            _MyUserInfo = new TagBattleUserInfo(UserData.getUseDeck(), UserData.userData.info, false, _TagBattleTop.ConfigInfo.Comment);

            SetViewPlayerBox(_HostPlayerBoxObject, _MyUserInfo);
            // The partner box shows placeholders until SetViewBattleStart fills it.
            SetViewPlayerBoxWait(_ClientPlayerBoxObject);

            SetComment(_TagBattleTop.ConfigInfo.Comment);

            // The host first sees only the wait button; the start button appears once a partner is
            // shown.
            SetBattleBtn(false, true);
        }


        void SetViewClient(TagBattleUserInfo hostUserInfo, TagBattleUserInfo clientUserInfo)
        {
            SetBackBtnToTop();

            // A client appears in the Player02 box and the host in Player01, matching the
            // team-info button mapping.
            _MyUserInfo = clientUserInfo;
            _TagPartnerUserInfo    = hostUserInfo;

            SetViewPlayerBox(_ClientPlayerBoxObject, _MyUserInfo);
            SetViewPlayerBox(_HostPlayerBoxObject, _TagPartnerUserInfo);
            // The comment shown is the host's, not the client's.
            SetComment(_TagPartnerUserInfo.Comment);

            // Both buttons stay hidden on the client.
            SetBattleBtn(false, false);
        }


        void SetComment(string comment)
        {
            UILabel label = Util.FindAndGetComponent<UILabel>(gameObject, "Comment/Label" );
            UILabel labelL = Util.FindAndGetComponent<UILabel>(gameObject, "Comment/LabelL" );
            UILabel labelR = Util.FindAndGetComponent<UILabel>(gameObject, "Comment/LabelR" );

            // An empty comment hides the label together with its left and right decorations.
            if (comment.Length > 0)
            {
                label.text = comment;
                label.gameObject.SetActive(true);
                labelL.gameObject.SetActive(true);
                labelR.gameObject.SetActive(true);
            }
            else
            {
                label.gameObject.SetActive(false);
                labelL.gameObject.SetActive(false);
                labelR.gameObject.SetActive(false);
            }
        }


        void SetBattleBtn(bool isStart, bool isWait)
        {
            _BtnBattleStartObject.SetActive(isStart);
            _BtnWaitObject.SetActive(isWait);
        }


        void SetViewPlayerBox(GameObject playerBoxObject, TagBattleUserInfo info)
        {
            // Shows the team area and hides the waiting overlay that SetViewPlayerBoxWait turned
            // on.
            Util.Find(playerBoxObject, "Team",          true).SetActive(true);
            Util.Find(playerBoxObject, "WatingLayer",   true).SetActive(false);

            UILabel userLevel = Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelLvNum");
            userLevel.text = info.UserLevel.ToString();

            UILabel userName = Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelUserName");
            userName.text = info.UserName;

            UISprite userRankSprite = Util.FindAndGetComponent<UISprite>(playerBoxObject, "SpriteTeamrank");
            int userTotalStatus = info.UserTotalStatus;
            MasterDB.UserBattleRank rankData = MasterDB.GetUserBattleRank( userTotalStatus );
            // The rank comes from the user's total status and is formatted to two digits, e.g.
            // rank_id 7 gives "Teamrank07".
            userRankSprite.spriteName = string.Format("Teamrank{0:00}", rankData.rank_id);

            // There are always three slots, numbered from 1. For example, with 2 characters, slots
            // 1 and 2 show Characters[0] and [1] and slot 3 is hidden.
            for (int i = 1; i <= 3; ++i)
            {
                if (i <= info.Characters.Count)
                {
                    SetPlayerBoxTeam(playerBoxObject, info.Characters[i - 1], i);
                }
                else
                {
                    SetPlayerBoxTeamHide(playerBoxObject ,i);
                }
            }

            GameObject friendMark = Util.Find(playerBoxObject, "IconFriend", true);
            bool IsFriend = info.IsFriend;
            friendMark.SetActive(IsFriend);
        }


        void SetPlayerBoxTeam(GameObject playerBoxObject, TagBattleCharacterInfo characterInfo, int no)
        {
            // Slot numbers are formatted to two digits, so slot 1 uses "Team/CardFace_01" and
            // "Team/Team01".
            GameObject cardFace = Util.Find(playerBoxObject, string.Format("Team/CardFace_{0:00}", no), true);
            CardInfo cardInfo = MasterDBUtil.MakeCardInfo( characterInfo.CardId, characterInfo.CardLv, characterInfo.Rank, false, false );

            main.SetCardFaceDirect (cardFace, cardInfo, true, null);
            main.DestroyDicardsFromCardFace (cardFace);
            cardFace.SetActive(true);

            GameObject team = Util.Find(playerBoxObject, string.Format("Team/Team{0:00}", no), true);

            GameObject charaStand = Util.Find(team, "CharaStand", true);
            // The component is added only when missing, so redrawing the same box reuses it.
            MascotCharaController charaController = Util.AddComponentIfNotExist<MascotCharaController>(charaStand);
            charaController.SetAtlas(cardInfo);
            charaStand.SetActive(true);

            GameObject charaTypeObject = Util.Find(team, "LabelCharaType", true);
            // The type label's message code is "CHARA_TYPE_" followed by the character's type
            // value.
            string com_code = "CHARA_TYPE_" + characterInfo.CharaType;
            charaTypeObject.GetComponent<UILabel>().text = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, com_code);
            charaTypeObject.SetActive(true);

            List<Sollavo.Lib.Web.Api.Info.CharacterStrongCampaignInfo> listStrongCampaign = CharacterStrongCampaignManager.GetInstance().GetOpenCampaignList(11, characterInfo.CharacterType);
            GameObject bonusObject = Util.Find(team, "SpriteBonus", true);
            // The bonus sprite shows only when at least one campaign is returned for this
            // character type.
            bonusObject.SetActive(listStrongCampaign.Count > 0);
        }


        /// <summary>
        /// Hides every per-slot element that SetPlayerBoxTeam turns on, so an old character cannot
        /// stay visible after a redraw.
        /// </summary>
        void SetPlayerBoxTeamHide(GameObject playerBoxObject, int no)
        {
            GameObject cardFace = Util.Find(playerBoxObject, string.Format("Team/CardFace_{0:00}", no), true);
            cardFace.SetActive(false);

            GameObject team = Util.Find(playerBoxObject, string.Format("Team/Team{0:00}", no), true);
            GameObject charaTypeObject = Util.Find(team, "LabelCharaType", true);
            GameObject charaStand = Util.Find(team, "CharaStand", true);
            GameObject bonusObject = Util.Find(team, "SpriteBonus", true);

            charaTypeObject.SetActive(false);
            charaStand.SetActive(false);
            bonusObject.SetActive(false);
        }


        void SetViewPlayerBoxWait(GameObject playerBoxObject)
        {
            // A dash fills level and name while the slot waits for a partner.
            string noneMessage = "-";

            UILabel userLevel = Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelLvNum");
            userLevel.text = noneMessage;

            UILabel userName  = Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelUserName");
            userName.text  = noneMessage;

            Util.Find(playerBoxObject, "Team",        true).SetActive(false);
            Util.Find(playerBoxObject, "WatingLayer", true).SetActive(true);
        }


        /**
         * 接続タイプ切り替えタブの表示/非表示処理
         */
        private void SetConnectionTab( bool value )
        {
            // The selected tab mirrors the saved config; an unknown value logs an error and leaves
            // both tabs as they were.
            _ObjectTabParent.SetActive( value );

            TagBattleConfigInfo.ConnectionType type = (TagBattleConfigInfo.ConnectionType)_TagBattleTop.ConfigInfo.ConnectionTypeValue;
            switch( type )
            {
            case TagBattleConfigInfo.ConnectionType.WebSocket:
                _WebSocketTab.Select( true );
                _BluetoothTab.Select( false );
                break;
            case TagBattleConfigInfo.ConnectionType.Bluetooth:
                _WebSocketTab.Select( false );
                _BluetoothTab.Select( true );
                break;
            default:
                DebugTool.LogError( 
                    string.Format( "接続タイプが想定外の値になっておりおかしいです。[{0}]",
                                   _TagBattleTop.ConfigInfo.ConnectionTypeValue ) );
                break;
            }
        }


        /**
        *  通信Updateメソッド
        */
        void Update()
        {
            // WebSocketかBluetoothの接続待ち
            if (_IsWaiting)
            {
                // When the partner connects, a host phase manager is built on the active handler
                // with the quest ids saved in _UserMinimumInfo. Clearing _IsWaiting in the same
                // frame makes sure only one is created.
                if (_ConnectionHandler.IsConnected())
                {
                    DebugTool.Log("接続完了");
                    _PhaseManager = new TagBattlePhaseManagerHost(_ConnectionHandler, _TagBattleTop, new TagBattleCommonInfo(_UserMinimumInfo.SpecialId, _UserMinimumInfo.QuestId, _UserMinimumInfo.AreaNumber));
                    _IsWaiting = false;
                }
                else
                {
                    _SearchWaitTime += Time.deltaTime;
                }
            }
        }


        IEnumerator BattleStart(int specialId, int questId, int areaNumber, int deckId, int partnerId)
        {
            // Starts at -1, so if the callback never runs, the code falls to the generic error
            // branch.
            int code = -1;
            BeginResponse response = null;

            // The callback only copies the result out, and the branches below run once the call
            // has finished.
            yield return StartCoroutine(
                Sollavo.Lib.Web.Api.Quest.Begin.Call(
                    delegate(int c, BeginResponse r)
                    {
                        code     = c;
                        response = r;
                    },
                    specialId,
                    questId,
                    areaNumber,
                    deckId,
                    string.Empty,
                    partnerId,
                    0L,
                    _TagBattleTop.ConfigInfo.ConnectionTypeValue
                )
            );

            // For 503, the error dialog is shown, the routine waits for it to close, then sends
            // QuestRetireA and waits for that request to finish before reading its result code.
            if (code == 503)
            {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(code);
                while (main.ErrorDialogState)
                {
                    yield return 0;
                }
                WebFunc.QuestRetireA();
                while (WebUtil.WaitCheck(true))
                {
                    yield return 0;
                }
                code = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetComData));
                DebugTool.Log(code);
            }
            else if (code == 501)
            {
                WebUtil.SetWaitPanel(false);
                // 501 shows the main object's not-enough-SP message.
                main.mainObj.MessageNotEnoughSP();
            }
            else if (code == 510)
            {
                WebUtil.SetWaitPanel(false);
                // 510 is handed to ShopMenu.CardBoxError.
                ShopMenu.CardBoxError();
            }
            else if (code != 0)
            {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(code);
                while (main.ErrorDialogState)
                {
                    yield return 0;
                }
            }
            else
            {
                // On success the Begin response goes to the phase manager, which is cast to the
                // host type that Update creates.
                TagBattlePhaseManagerHost host = _PhaseManager as TagBattlePhaseManagerHost;
                host.StartBattle(response);
            }
        }
    }
}
