/*
 * Lists tag-battle partners found either by a Bluetooth scan or from a server room list, and
 * connects to the one the player taps. StartSearch runs SearchTagPair, which clears the list and
 * the old handlers and then runs SearchByBluetooth or SearchByWebSocket, chosen by the saved
 * connection type; both ask TagRoomList and hand the result to SetViewFoundDeviceList. Each list
 * item's tap handler opens the deck selector, checks the rank limit with CheckTeamRank, and starts
 * ConnectingDevice or ConnectingServer. On success these build a TagBattlePhaseManagerClient from
 * GetConnectionHandler. The flags _IsSearching, _IsWaiting and _IsSearchInitialized and the shared
 * timer _SearchWaitTime link these coroutines, and Initialize must run before any of them.
 */
using Sollavo.Lib.Limit.Deck;
using SfsConnection;
using BraleTor;
using BraleTor.Csv;
using PelveTor.Connection;
using PelveTor.Data;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Quest;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// タッグバトル待機リストパネルコンポーネント
    /// </summary>
    public class TagBattlePanelWaitingList : MonoBehaviour
    {
        /// <summary>
        /// リストアイテムに振るラベルフォーマット
        /// </summary>
        private const string ListItemLabelFormat = "Item_{0:000}";

        /// <summary>
        /// タッグバトルのトップメニュー
        /// </summary>
        private TagBattleMenuTop _TagBattleTop;

        /// <summary>
        /// リストアイテムのプレハブ
        /// </summary>
        private GameObject _ListItemPrefab;

        /// <summary>
        /// 探索中かどうか
        /// </summary>
        private bool _IsSearching;

        /// <summary>
        /// 待機中かどうか
        /// </summary>
        private bool _IsWaiting;

        /// <summary>
        /// Bluetoothの通信を行うハンドラ
        /// </summary>
        private BluetoothHandler _BluetoothHandler;

        /// <summary>
        /// WebSocket通信を行うハンドラ
        /// </summary>
        private WebSocketHandler _WebSocketHandler;

        /// <summary>
        /// 接続用の汎用タイマー
        /// </summary>
        private float _SearchWaitTime;

        /// <summary>
        /// 通信管理を行うマネージャ
        /// </summary>
        private TagBattlePhaseManagerClient _PhaseManager;

        /// <summary>
        /// 探索を行うように初期化されているかどうか
        /// </summary>
        private bool _IsSearchInitialized;

        /// <summary>
        /// 通信タイプ切り替えタブのコンポーネント
        /// </summary>
        private GameObject _ObjectTabParent;

        /// <summary>
        /// WebSocketタブのコンポーネント
        /// </summary>
        private TagBattleConnectionSwitchTabItem _WebSocketTab;

        /// <summary>
        /// Bluetoothタブのコンポーネント
        /// </summary>
        private TagBattleConnectionSwitchTabItem _BluetoothTab;

        #region MonoBehaviourスタブ

        /// <summary>
        /// Empty because Unity creates the component itself; all setup happens in Initialize, which
        /// must be called before StartSearch or any button callback.
        /// </summary>
        public TagBattlePanelWaitingList()
        {
            // nop
        }

        #endregion

        #region インスタンス生成時のメソッド

        /// <summary>
        /// 初期化用メソッド
        /// </summary>
        /// <param name="TagBattleTop"></param>
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            // Kept for the saved config (ConfigInfo, SaveConfig) and for ShowTop when leaving;
            // every later method reads it, so a null here fails on the first search.
            _TagBattleTop = TagBattleTop;

            // BaseItem is the template that every list row is cloned from; it stays in the grid
            // and is hidden so that it never shows as a row itself. ResetList skips it by this
            // exact name.
            _ListItemPrefab = Util.Find(gameObject, "PanelList/UIGrid/BaseItem", true);
            _ListItemPrefab.SetActive(false);

            Util.FindAndGetComponent<UILabel>(gameObject, "Title/LabelTitleSub").text =
                MasterDB.GetMessageQuestByCode("TAG_MODE_WAITING_LIST_TITLE_SUB");

            var button = Util.Find(gameObject, "Button_Back", true);
            // The callback is bound by method name string, so renaming OnButtonBack or
            // OnButtonReload would silently break the button.
            main.SetButtonMessage(button, "OnButtonBack", gameObject);

            button = Util.Find(gameObject, "Sprite_BtnReload", true);
            main.SetButtonMessage(button, "OnButtonReload", gameObject);

            // Both flags start false so the first StartSearch is not rejected and
            // StopSearchingState does not try to stop a scan that never began.
            _IsSearching = false;
            _IsSearchInitialized = false;

            _ObjectTabParent = Util.Find(gameObject, "PanelTab", true);
            // Item1 maps to the WebSocket type and Item2 to Bluetooth; SetConnectionTab relies on
            // this pairing when it highlights the saved type.
            _WebSocketTab = Util.FindAndGetComponent<TagBattleConnectionSwitchTabItem>(_ObjectTabParent, "Grid/Item1");
            _BluetoothTab = Util.FindAndGetComponent<TagBattleConnectionSwitchTabItem>(_ObjectTabParent, "Grid/Item2");

            _WebSocketTab.ButtonDispName = MasterMessage.GetMessage(
                MasterMessage.Situation.Quest, "TAG_CONNECTION_TYPE_ONLINE");
            _BluetoothTab.ButtonDispName = MasterMessage.GetMessage(
                MasterMessage.Situation.Quest, "TAG_CONNECTION_TYPE_NEARBY");
        }

        /// <summary>
        /// インスタンスを確実に削除するためのメソッド
        /// </summary>
        public void MyDestroy()
        {
            // The null check and reset make repeated calls harmless; the manager only exists after
            // a connection succeeded in ConnectingDevice or ConnectingServer.
            if (_PhaseManager != null)
            {
                _PhaseManager.Destroy();
                _PhaseManager = null;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 探索を開始する
        /// </summary>
        public void StartSearch()
        {
            // Rejects a second search while one is running. _IsSearching is only set inside
            // SearchByBluetooth or SearchByWebSocket and cleared at the end of SearchTagPair.
            if (_IsSearching)
            {
                DebugTool.LogWarning("Already Start Searching!");
                return;
            }

            // Shows the tab row and highlights the tab for the saved connection type before the
            // search starts.
            SetConnectionTab(true);
            this.ResetList();
            // The coroutine does the actual work across frames; SearchTagPair checks _IsSearching
            // again on its own.
            StartCoroutine(SearchTagPair());
        }

        #endregion

        #region UI要素コールバック

        /// <summary>
        /// 戻るボタンのタップに対するコールバック
        /// </summary>
        public void OnButtonBack()
        {
            main.SetWaitPanel(false);

            // Stops any running search or connection coroutine mid-wait. Their own cleanup code
            // then never runs, so the flags are reset by hand in the next lines.
            StopAllCoroutines();
            _IsWaiting = false;
            _IsSearching = false;
            // Stops the Bluetooth scan only if one was started. The handlers themselves are not
            // destroyed here; that happens in DestroyConnectionHandler at the next search.
            StopSearchingState();

            BackButtonController.Remove();

            _TagBattleTop.ShowTop();
        }

        /// <summary>
        /// リロードボタンのタップに対するコールバック
        /// </summary>
        public void OnButtonReload()
        {
            // Behaves like StartSearch, so a tap while a search is still running only logs a
            // warning.
            StartSearch();
        }

        /// <summary>
        /// WebSocket接続タブのタップに対するコールバック
        /// </summary>
        public void OnButtonSwitchWebSocket()
        {
            var info = _TagBattleTop.ConfigInfo;
            var connectionTypeValue = (int)TagBattleConfigInfo.ConnectionType.WebSocket;
            // Tapping the tab that is already selected does nothing, so no new search starts and
            // the config is not saved again.
            if (info.ConnectionTypeValue == connectionTypeValue)
            {
                return;
            }

            info.ConnectionTypeValue = connectionTypeValue;
            
            // Saved before searching because SearchTagPair and SetConnectionTab read the type from
            // _TagBattleTop.ConfigInfo.
            _TagBattleTop.SaveConfig(info);

            // If a search is already running, this call is rejected, but the new type is already
            // saved and is used by the next search.
            StartSearch();
        }

        /// <summary>
        /// Bluetooth接続タブのタップに対するコールバック
        /// </summary>
        public void OnButtonSwitchBluetooth()
        {
            var info = _TagBattleTop.ConfigInfo;
            var connectionTypeValue = (int)TagBattleConfigInfo.ConnectionType.Bluetooth;
            // Same pattern as OnButtonSwitchWebSocket: no change means no save and no new search.
            if (info.ConnectionTypeValue == connectionTypeValue)
            {
                return;
            }

            info.ConnectionTypeValue = connectionTypeValue;

            _TagBattleTop.SaveConfig(info);

            this.StartSearch();
        }
        #endregion

        #region コルーチン

        /// <summary>
        /// Bluetoothで探す
        /// </summary>
        /// <returns></returns>
        private IEnumerator SearchByBluetooth()
        {
            DebugTool.Log("Bluetoothのオブジェクトを探します");
            // Looks the handler up by scene object name on every search, because
            // DestroyConnectionHandler clears the previous reference before each search.
            _BluetoothHandler = GameObject.Find("BluetoothHandler")
                .GetComponent<BluetoothHandler>();

            DebugTool.Log("Bluetooth探索前のセットアップを行います");
            // This label, the shared prefix followed by the user id digits, is the form
            // GetFoundUserIds parses on the other device. For example, a user id of 1234 gives the
            // prefix then "1234".
            _BluetoothHandler.Setup(TagBattleDefine.BLUETOOTH_LABEL_PREFIX + UserData.userData.info.user_id);
            // Gives the handler two frames after Setup before checking its connection state.
            yield return 0;
            yield return 0;

            DebugTool.Log("Bluetooth探索の前に非接続状態にしておきます");
            // Drops any earlier connection so the scan starts from a disconnected state.
            if(_BluetoothHandler.IsConnected())
            {
                _BluetoothHandler.Disconnect();
            }

            DebugTool.Log("Bluetooth探索を開始します");
            // Success sets _IsSearchInitialized, which later lets StopSearchingState call
            // StopSearch. On failure that flag and _IsSearching both stay false.
            if (_BluetoothHandler.StartSearch())
            {
                DebugTool.Log("Bluetooth探索を開始できました");
                _IsSearchInitialized = true;
            }
            else
            {
                // Failure path: the wait panel is turned off before the dialog. yield break
                // returns to SearchTagPair, which still runs its own cleanup.
                main.SetWaitPanel(false);

                DebugTool.Log("Bluetooth探索開始に失敗したのでエラーダイアログを表示します");
                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_CANT_SEARCH_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_CANT_SEARCH_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    null);

                yield break;
            }

            // 探索中状態にする
            _IsSearching = true;

            // 接続用の汎用タイマーをリセット
            _SearchWaitTime = 0f;

            // 最大デバイス数に達していない間か、タイムアウトするまではループ
            while (_BluetoothHandler.GetDeviceCount() < TagBattleDefine.SEARCH_DEVICE_MAX &&
                _SearchWaitTime < TagBattleDefine.SEARCH_BT_TIMEOUT)
            {
                // The loop ends when the device count reaches SEARCH_DEVICE_MAX or the accumulated
                // frame time reaches SEARCH_BT_TIMEOUT. For example, with a timeout of 5 and a
                // steady 0.02 s per frame, it waits at most 250 frames.
                _SearchWaitTime += Time.deltaTime;
                yield return 0;
            }

            // 探索終了
            var isFound = false;
            // isOpen only turns false for the NON_PERIOTED_TIME code, and isFound only turns true
            // on success with a non-empty list. Every other outcome ends in the not-found dialog.
            var isOpen = true;

            // 探索終了後、いったんローカルの情報で絞り込み（ユーザIDが入っているはず）
            var foundUserIds = GetFoundUserIds();

            // The local scan only yields user ids; the server reply supplies the room details
            // shown in the list.
            DebugTool.Log("Bluetoothで見つかった端末をさらにサーバに問い合わせて厳選します");
            List<TagBattleUserMinimumInfo> infos = null;
            // With no parsed ids, no request is sent, infos stays null and the not-found dialog is
            // shown.
            if (foundUserIds.Count > 0)
            {
                // APIで探索（ユーザIDのリクエスト作成）
                var ids = new List<int>(foundUserIds.Values);
                // This overload sends the found ids together with the current config;
                // SearchByWebSocket uses the overload without ids.
                TagRoomList.Request(ids, _TagBattleTop.ConfigInfo);
                // Polls once per frame until the pending request finishes; Receive must not be
                // called before this loop exits.
                while (Sollavo.Lib.Web.Api.Base.WaitCheck(true))
                {
                    yield return 0;
                }

                // Fills infos from the reply and returns the result code that the branches below
                // compare against ECode values.
                var code = TagRoomList.Receive(ref infos);
                if (code == (int)ECode.NONE)
                {
                    // A success code with a null or empty list counts as not found.
                    if (infos != null && infos.Count > 0)
                    {
                        isFound = true;

                        // 探索したデバイスインデックスとサーバ情報を紐づけ
                        foreach (var info in new List<TagBattleUserMinimumInfo>(infos))
                        {
                            // Marks whether any scanned device carried this server entry's user
                            // id.
                            var foundFlag = false;
                            // Linear search of the scan results. If two devices parsed to the same
                            // user id, the entry gets whichever index the dictionary yields first.
                            foreach (var pair in foundUserIds)
                            {
                                var deviceIndex = pair.Key;
                                var userId = pair.Value; //user_id（埋め込んだユーザIDの数字部分）
                                if (userId == info.UserId)
                                {
                                    foundFlag = true;
                                    // Stores the scan index on the server entry so the tap handler
                                    // can pass it to StartClient. For example, the pair (2, 1234)
                                    // gives an entry with UserId 1234 a DeviceIndex of 2.
                                    info.DeviceIndex = deviceIndex;
                                    break;
                                }
                            }

                            if(!foundFlag)
                            {
                                DebugTool.LogWarning($"ローカルデータとサーバデータの不一致. user_id: {info.UserId}");
                                // Entries the scan cannot back are dropped, because
                                // ConnectingDevice would have no device index for them. isFound
                                // stays true even if every entry is removed.
                                infos.Remove(info);
                            }
                        }
                    }
                }
                else if (code == (int)ECode.NON_PERIOTED_TIME)
                {
                    // The not-open dialog takes priority over both the list and the not-found
                    // dialog below.
                    isOpen = false;
                }
                else
                {
                    // Other codes are only logged; with isFound still false, the player sees the
                    // not-found dialog.
                    DebugTool.LogError($"TagRoomList API Error. [code: {code}]");
                }
            }

            if(!isOpen)
            {
                DebugTool.Log("非開催");
                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TEXT"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    null);
            }
            else if (isFound)
            {
                DebugTool.Log("端末が見つかったので表示します");
                // The wait panel is turned off afterwards by SearchTagPair, not here.
                SetViewFoundDeviceList(infos);
            }
            else
            {
                DebugTool.Log("Not Found Bluetooth Device.");

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NOT_FOUND_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NOT_FOUND_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    null);
            }
        }

        /// <summary>
        /// Bluetoothで近くで見つかったデバイスのうち、プレフィックスが一致する端末のユーザIDを返す
        /// </summary>
        /// <returns>デバイスのインデックスがKey、ユーザIDがValueのDictionary</returns>
        private Dictionary<int, int> GetFoundUserIds()
        {
            // Maps each scan index to the user id parsed from that device's name. Indexes are
            // unique, so Add never meets a duplicate key.
            var userIds = new Dictionary<int, int>();

            // ユーザIDを文字列から数値にして配列に入れ込む
            for (int i = 0; i < _BluetoothHandler.GetDeviceCount(); i++)
            {
                var foundDevice = _BluetoothHandler.GetDeviceInfo(i);
                DebugTool.Log($"foundDevice:{foundDevice}");
                // Shorter names cannot hold the prefix, and Substring on them would throw.
                if (foundDevice.Length < TagBattleDefine.BLUETOOTH_LABEL_PREFIX.Length)
                {
                    // プレフィックスの文字数よりも短いのなら無視
                    continue;
                }

                var prefix = foundDevice.Substring(0, TagBattleDefine.BLUETOOTH_LABEL_PREFIX.Length);
                DebugTool.Log($"prefix:{prefix}");
                // Only devices advertising the same prefix written in SearchByBluetooth's Setup
                // are kept.
                if (!prefix.Equals(TagBattleDefine.BLUETOOTH_LABEL_PREFIX))
                {
                    // プレフィックスが自分のプレフィックスと違えば無視
                    continue;
                }

                // Takes everything after the prefix. A name equal to the prefix gives an empty
                // string here.
                var targetStr = foundDevice.Substring(
                    TagBattleDefine.BLUETOOTH_LABEL_PREFIX.Length,
                    foundDevice.Length - TagBattleDefine.BLUETOOTH_LABEL_PREFIX.Length);
                DebugTool.Log($"targetStr:{targetStr}");

                try
                {
                    // An empty, non-numeric or out-of-range suffix makes int.Parse throw. The
                    // catch below then skips that device, so only clean integer suffixes reach the
                    // dictionary.
                    var userId = int.Parse(targetStr);
                    userIds.Add(i, userId);
                }
                catch (Exception)
                {
                    // nop
                }
            }

            // May be empty. SearchByBluetooth then skips the server request.
            return userIds;
        }

        /// <summary>
        /// Bluetoothのデバイスと接続待機する
        /// </summary>
        /// <param name="deviceIndex">デバイスインデックス</param>
        /// <param name="info">ユーザ情報</param>
        /// <returns></returns>
        private IEnumerator ConnectingDevice(int deviceIndex, TagBattleUserMinimumInfo info)
        {
            // Blocks a second connection attempt, for example from a double tap, until this one
            // succeeds or times out.
            if (_IsWaiting) { yield break; }

            _IsWaiting = true;

            // 接続用の汎用タイマーをリセット
            _SearchWaitTime = 0f;

            // Searching is already over at this point; _SearchWaitTime was reset above and now
            // serves as the connection budget.
            DebugTool.Log($"Try connecting to deviceIndex:{deviceIndex}");
            // StartClient is retried every frame until it returns true. The timer is not reset
            // before the IsConnected loop below, so CONNECTING_TIMEOUT covers both phases
            // together.
            while (!_BluetoothHandler.StartClient(deviceIndex))
            {
                _SearchWaitTime += Time.deltaTime;
                yield return 0;

                // Checked after the yield, so at least one frame passes before a timeout can fire.
                if (_SearchWaitTime > TagBattleDefine.CONNECTING_TIMEOUT)
                {
                    // Clearing _IsWaiting lets the player tap a row again after the dialog.
                    _IsWaiting = false;

                    DebugTool.Log($"Failed connecting to deviceIndex:{deviceIndex}");
                    main.SetWaitPanel(false);

                    main.GeneralDialog1(
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                        MasterDB.GetMessageButtonByCode("OK"),
                        () => 
                        {
                        }
                    );

                    yield break;
                }
            }

            // StartClient accepting the request does not yet mean connected; this waits until
            // IsConnected reports true, within the remaining time budget.
            while (!_BluetoothHandler.IsConnected())
            {
                _SearchWaitTime += Time.deltaTime;
                yield return 0;

                if (_SearchWaitTime > TagBattleDefine.CONNECTING_TIMEOUT)
                {
                    _IsWaiting = false;

                    DebugTool.Log($"Failed connecting to deviceIndex:{deviceIndex}");
                    main.SetWaitPanel(false);

                    main.GeneralDialog1(
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                        MasterDB.GetMessageButtonByCode("OK"),
                        () =>
                        {
                        }
                    );
                    
                    yield break;
                }
            }

            // _IsWaiting is cleared on success too, so the guard only blocks attempts that overlap
            // in time.
            _IsWaiting = false;

            DebugTool.Log($"Success connecting to deviceIndex:{deviceIndex}");

            // Stops the Bluetooth scan now that a link exists; the flag check inside makes this
            // harmless if the scan was already stopped.
            StopSearchingState();

            // 接続したハンドラを取得
            var handler = GetConnectionHandler();
            // A null handler means neither handler reports a connection at this moment, even
            // though the loop above saw one.
            if (handler == null)
            {
                main.SetWaitPanel(false);

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    () =>
                    {
                    }
                );
            }
            else
            {
                // 接続したら通信フェーズコントローラ起動
                _PhaseManager = new TagBattlePhaseManagerClient(
                    handler, _TagBattleTop, 
                    new TagBattleCommonInfo(info.SpecialId, info.QuestId, info.AreaNumber));
                // The wait panel set by the tap handler is not turned off on this path. The friend
                // flag is true for any positive IsFriend value.
                _PhaseManager.ClientStart(info.IsFriend > 0, info.Comment);
            }
        }

        /// <summary>
        /// WebSocketで探す
        /// </summary>
        /// <returns></returns>
        private IEnumerator SearchByWebSocket()
        {
            // Destroyed in DestroyConnectionHandler before each search, so it is looked up again
            // here; ConnectingServer later uses this reference.
            _WebSocketHandler = GameObject.Find("WebSocketHandler")
                .GetComponent<WebSocketHandler>();

            // 探索中状態にする
            _IsSearching = true;

            // 接続用の汎用タイマーをリセット
            _SearchWaitTime = 0f;

            // 探索終了
            var isFound = false;
            // Same outcome rules as the Bluetooth path: only NON_PERIOTED_TIME clears isOpen, and
            // only a successful non-empty reply sets isFound.
            var isOpen = true;

            List<TagBattleUserMinimumInfo> infos = null;
            // Asks the server for rooms using only the config; the entries are shown as returned,
            // with no local filtering.
            TagRoomList.Request(_TagBattleTop.ConfigInfo);
            // Polls once per frame until the request finishes, as in the Bluetooth path.
            while (Sollavo.Lib.Web.Api.Base.WaitCheck(true))
            {
                yield return 0;
            }

            var code = TagRoomList.Receive(ref infos);

            // After the reply arrives, the search still waits a full SEARCH_ONLINE_TIMEOUT seconds
            // of frame time before showing the result, whatever the code was.
            _SearchWaitTime = 0f;
            while(_SearchWaitTime < TagBattleDefine.SEARCH_ONLINE_TIMEOUT)
            {
                _SearchWaitTime += Time.deltaTime;
                yield return 0;
            }

            // The code was captured before the wait, so the wait does not affect which branch
            // runs.
            if (code == (int)ECode.NONE)
            {
                if (infos != null && infos.Count > 0)
                {
                    isFound = true;
                }
            }
            else if (code == (int)ECode.NON_PERIOTED_TIME)
            {
                isOpen = false;
            }
            else
            {
                // Other codes fall through to the not-found dialog, because isFound stays false.
                DebugTool.LogError($"TagRoomList API Error. [code: {code}]");
            }

            if (!isOpen)
            {
                DebugTool.Log("非開催");
                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NON_PERIOTED_ATTENTION_TEXT"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    null);
            }
            else if (isFound)
            {
                DebugTool.Log("端末が見つかったので表示します");
                // DeviceIndex on these server entries is used for the row name; ConnectingServer
                // does not use it.
                SetViewFoundDeviceList(infos);
            }
            else
            {
                DebugTool.Log("Not Found Bluetooth Device.");

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NOT_FOUND_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_NOT_FOUND_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    null);
            }
        }

        /// <summary>
        /// WebSocketのサーバと接続待機する
        /// </summary>
        /// <param name="info">ユーザ情報</param>
        /// <returns></returns>
        private IEnumerator ConnectingServer(TagBattleUserMinimumInfo info)
        {
            // Same double-tap guard as ConnectingDevice, shared through the same _IsWaiting field.
            if (_IsWaiting) { yield break; }

            _IsWaiting = true;

            // 接続用の汎用タイマーをリセット
            _SearchWaitTime = 0f;

            // A false return is treated as an immediate failure; a true return only starts the
            // connection, which the loop below waits for.
            if (!_WebSocketHandler.Connect(info.Url, info.UserId, WebUtil.getLoginId(), info.RoomKey))
            {
                DebugTool.LogError("WS接続に失敗");

                _IsWaiting = false;

                main.SetWaitPanel(false);

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    () =>
                    {
                    }
                );

                yield break;
            }

            // Polls each frame until connected or until CONNECTING_TIMEOUT seconds of frame time
            // have passed.
            while (!_WebSocketHandler.IsConnected())
            {
                _SearchWaitTime += Time.deltaTime;
                yield return 0;

                if (_SearchWaitTime > TagBattleDefine.CONNECTING_TIMEOUT)
                {
                    DebugTool.LogError("WS接続がタイムアウト");

                    _IsWaiting = false;

                    main.SetWaitPanel(false);

                    main.GeneralDialog1(
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                        MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                        MasterDB.GetMessageButtonByCode("OK"),
                        () =>
                        {
                        }
                    );

                    yield break;
                }
            }

            // Cleared before the handler lookup so that both the success and the null-handler
            // paths leave _IsWaiting false.
            _IsWaiting = false;

            // 接続したハンドラを取得
            var handler = GetConnectionHandler();
            // GetConnectionHandler checks Bluetooth first. On this path that reference was
            // destroyed and nulled before the search, so the WebSocket handler is the one
            // returned.
            if (handler == null)
            {
                DebugTool.LogError("なぜか通信ハンドラがみつからない");

                main.SetWaitPanel(false);

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_FAILED_CONNECTION_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    () =>
                    {
                    }
                );
            }
            else
            {
                // 接続したら通信フェーズコントローラ起動
                _PhaseManager = new TagBattlePhaseManagerClient(
                    handler, _TagBattleTop, 
                    new TagBattleCommonInfo(info.SpecialId, info.QuestId, info.AreaNumber));
                // Same setup as the Bluetooth path. The server entry supplies the quest, area and
                // comment used by the phase manager.
                _PhaseManager.ClientStart(info.IsFriend > 0, info.Comment);
            }
        }

        /// <summary>
        /// タッグ相手の端末を探す
        /// </summary>
        /// <returns></returns>
        private IEnumerator SearchTagPair()
        {
            // Second guard next to the one in StartSearch; a coroutine started twice in one frame
            // still sees the flag only after the other sets it.
            if (_IsSearching)
            {
                DebugTool.Log("すでに探索中なので探索を行いません");

                // すでに探索中なら何もしないのでコルーチン終了
                yield break;
            }

            // Turned on here and turned off after the chosen search coroutine returns, including
            // after its early-exit paths.
            main.SetWaitPanel(true);

            this.ResetList();
            // Stops any active scan and destroys both handlers, so each search starts with fresh
            // handler lookups and GetConnectionHandler cannot return a stale one.
            DestroyConnectionHandler();

            // Configの通信タイプを見て探索されるセットアップを行う
            if ((int)TagBattleConfigInfo.ConnectionType.WebSocket == _TagBattleTop.ConfigInfo.ConnectionTypeValue)
            {
                // yield return on StartCoroutine waits for the nested search to finish before the
                // cleanup lines below run.
                yield return StartCoroutine(SearchByWebSocket());
            }
            else
            {
                yield return StartCoroutine(SearchByBluetooth());
            }

            main.SetWaitPanel(false);

            // Cleared here rather than in the search coroutines, so every exit path of those
            // coroutines ends with the flag reset.
            _IsSearching = false;
        }

        #endregion

        #region 表示関連処理

        /// <summary>
        /// 探索した端末の一覧を表示する処理
        /// </summary>
        /// <param name="infos">探索した端末の情報</param>
        private void SetViewFoundDeviceList(List<TagBattleUserMinimumInfo> infos)
        {
            var uiGrid = Util.FindAndGetComponent<UIGrid>(gameObject, "PanelList/UIGrid");
            foreach (var info in infos)
            {
                // Each row is cloned from the hidden template and then activated. For example,
                // DeviceIndex 7 gives the name "Item_007".
                var listItem = Util.Instantiate<GameObject>(_ListItemPrefab);
                listItem.name = string.Format(ListItemLabelFormat, info.DeviceIndex);
                listItem.SetActive(true);
                Util.AddChildKeepLocalParam(uiGrid.gameObject, listItem, true);

                // A row whose quest or area is missing is hidden by SetViewListItem but stays in
                // the grid until the next ResetList.
                SetViewListItem(listItem, info, info.DeviceIndex);
            }

            // Reposition lays out the newly added children. The draggable panel is then reset so
            // that the list opens at its start position.
            uiGrid.Reposition();

            var draggablePanel = Util.FindAndGetComponent<UIDraggablePanel>(gameObject, "PanelList");
            draggablePanel.repositionClipping = true;
            draggablePanel.SetDragAmount(0, 0, true);
            draggablePanel.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// リスト要素を削除する
        /// </summary>
        private void ResetList()
        {
            // Children are collected first and destroyed afterwards, so the transform's child
            // collection is not changed while it is being enumerated.
            var destroyList = new List<GameObject>();

            var uiGrid = Util.FindAndGetComponent<UIGrid>(gameObject, "PanelList/UIGrid");
            foreach (Transform item in uiGrid.gameObject.transform)
            {
                // Only the template keeps this exact name; cloned rows are renamed with
                // ListItemLabelFormat, so they never match.
                if (item.gameObject.name.Equals("BaseItem"))
                {
                    // 複製元のアイテムは削除しない
                    continue;
                }
                destroyList.Add(item.gameObject);
            }

            foreach (var destroy in destroyList)
            {
                Util.Destroy(destroy);
            }
        }

        /// <summary>
        /// リストの各項目の値を設定する
        /// </summary>
        /// <param name="listItem">リスト項目のゲームオブジェクト</param>
        /// <param name="info">リスト項目の情報</param>
        /// <param name="deviceIndex">デバイスのインデックス</param>
        private void SetViewListItem(GameObject listItem, TagBattleUserMinimumInfo info, int deviceIndex)
        {
            // クエストデータ
            var questData = MasterDBQuest.GetQuest(info.QuestId, false);
            // Missing master data hides the row and returns before the tap handler is attached, so
            // the row cannot be selected.
            if (questData == null)
            {
                listItem.SetActive(false);
                DebugTool.LogError($"存在しないクエスト情報が渡されています。確認してください。quest_id='{info.QuestId}'");
                return;
            }

            // クエストエリアデータ
            var areaData = MasterDBArea.GetArea(info.QuestId, info.AreaNumber);
            if (areaData == null)
            {
                listItem.SetActive(false);
                DebugTool.LogError($"存在しないクエスト情報が渡されています。確認してください。quest_id='{info.QuestId}', area_number='{info.AreaNumber}'");
                return;
            }

            var labelQuestName = Util.FindAndGetComponent<UILabel>(listItem, "LabelQuestName");
            var labelArea = Util.FindAndGetComponent<UILabel>(listItem, "LabelArea");
            var labelAreaName = Util.FindAndGetComponent<UILabel>(listItem, "LabelAreaName");
            var labelCommentTitle = Util.FindAndGetComponent<UILabel>(listItem, "LabelCommentTitle");
            var labelComment = Util.FindAndGetComponent<UILabel>(listItem, "LabelComment");
            // This is the no-limit label directly under TeamRankLimit; the limit branch writes
            // into a different label named NoLimit under TeamRankLimit/Limit.
            var labelLimitRank = Util.FindAndGetComponent<UILabel>(listItem, "TeamRankLimit/NoLimit");

            labelQuestName.text = questData.quest_name;
            labelArea.text = MasterMessage.GetMessage(
                MasterMessage.Situation.Quest, "TAG_MODE_LIST_ITEM_AREA_TITLE");
            labelAreaName.text = areaData.area_name;
            labelCommentTitle.text = MasterMessage.GetMessage(
                MasterMessage.Situation.Quest, "TAG_MODE_LIST_ITEM_COMMENT_TITLE");
            labelComment.text = info.Comment;
            labelLimitRank.text = MasterMessage.GetMessage(
                MasterMessage.Situation.Quest, "TAG_MODE_LIST_ITEM_NO_LIMIT");

            // The campaign text is looked up by the quest id from master data.
            Util.FindAndGetComponent<UILabel>(listItem, "LabelEventText").text =
                CampaignManager.GetCampaignText(questData.quest_id);

            Util.FindAndGetComponent<UILabel>(listItem, "LabelLvNum").text = info.UserLv.ToString();
            Util.FindAndGetComponent<UILabel>(listItem, "LabelUserName").text = info.UserName;
            // BattleRank is padded to two digits; for example, rank 3 gives the sprite name
            // "Teamrank03".
            Util.FindAndGetComponent<UISprite>(listItem, "SpriteTeamRank").spriteName =
                $"Teamrank{info.BattleRank:00}";

            // ボスの顔
            var enemyData = MasterDBQuestEnemy.GetEnemyDataById(areaData.boss_enemy_id);
            var spriteBossFace = Util.FindAndGetComponent<UISprite>(listItem, "SpriteCharacterFace");

            // The boss face needs three successful lookups: enemy, its first member, and that
            // member's character image. A null at any step hides the sprite.
            if (enemyData != null)
            {
                var enemyMemberData = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemyData.qe_member_1_id);
                if (enemyMemberData != null)
                {
                    var characterImageData = BraleTor.Loader.QuestListCharacterManager.GetInstanse()
                        .GetCharacterImage(enemyMemberData.qe_member_character_id);
                    if (characterImageData != null)
                    {
                        spriteBossFace.spriteName = characterImageData.list_image;
                        spriteBossFace.MakePixelPerfect();
                        spriteBossFace.gameObject.SetActive(true);
                    }
                    else
                    {
                        spriteBossFace.gameObject.SetActive(false);
                    }
                }
                else
                {
                    spriteBossFace.gameObject.SetActive(false);
                }
            }
            else
            {
                spriteBossFace.gameObject.SetActive(false);
            }


            // カード
            var card = MasterDBUtil.MakeCardInfo(info.CardId, 1, 1, false, false);
            // The returned card face object is used at the end of this method to remove its
            // UIPanel.
            var card_face = main.SetCardFace(listItem, card, true, null);


            // 友達マーク
            var friendIcon = Util.Find(listItem, "IconFriend", true);
            // Any positive IsFriend shows the friend icon; zero or negative hides it.
            friendIcon.SetActive((info.IsFriend > 0));

            // チームランク制限
            var noLimitLabel = Util.Find(listItem, "TeamRankLimit/NoLimit", true);
            var limitObj = Util.Find(listItem, "TeamRankLimit/Limit", true);

            // Only limit types 1 to 4 can show a limit. Anything else shows the no-limit label.
            if (0 < info.RankLimitType && info.RankLimitType < 5)
            {
                var rank = MasterDB.GetUserBattleRankById(info.RankLimitValue);
                // A rank with rank_id 0 or lower is treated as no limit, so the row never shows an
                // unknown rank sprite.
                if (rank.rank_id > 0)
                {
                    noLimitLabel.SetActive(false);
                    limitObj.SetActive(true);

                    // Types in range that match none of the three enum cases below leave
                    // limitTypeText empty and are only logged.
                    var limitTypeEnum = (TagBattleConfigInfo.LimitType)info.RankLimitType;
                    string limitTypeText = string.Empty;
                    switch (limitTypeEnum)
                    {
                        case TagBattleConfigInfo.LimitType.Over:
                            limitTypeText = MasterMessage.GetMessage(
                                MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0");
                            break;
                        case TagBattleConfigInfo.LimitType.Under:
                            limitTypeText = MasterMessage.GetMessage(
                                MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_1");
                            break;
                        case TagBattleConfigInfo.LimitType.Equal:
                            limitTypeText = MasterMessage.GetMessage(
                                MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_2");
                            break;
                        default:
                            DebugTool.LogError($"条件式ではじいてるはずなのにここに来るのはおかしい. [limit_type: {info.RankLimitType}]");
                            break;
                    }

                    Util.FindAndGetComponent<UILabel>(limitObj, "NoLimit").text = limitTypeText;
                    // The limit rank sprite uses the same two-digit pattern as the user's rank
                    // sprite.
                    Util.FindAndGetComponent<UISprite>(limitObj, "TeamRank").spriteName = $"Teamrank{rank.rank_id:00}";
                }
                else
                {
                    noLimitLabel.SetActive(true);
                    limitObj.SetActive(false);
                }
            }
            else
            {
                noLimitLabel.SetActive(true);
                limitObj.SetActive(false);
            }

            // タップ時のイベント設定
            // クロージャで使うためローカル変数に格納
            var eventListener = Util.AddComponentIfNotExist<UIEventListener>(listItem);
            // The handler runs later, on tap; it captures this copy together with info, questData
            // and areaData from this call.
            var tempDeviceIndex = deviceIndex;
            // Tap flow: the deck selector opens with this area's deck limits and costs. Only its
            // YES callback continues; NO does nothing.
            eventListener.onClick = (p) =>
            {
                // タップ音
                AudioToolkitRequest.PlaySE("se_tap_01");

                // クエストで使用するチームを選択する処理
                main.DeckSelecter.SetUpAndActive(
                    areaData.deck_limit_type, areaData.deck_limit_value,
                    questData.quest_type, areaData.use_currency_id, areaData.use_currency_num, areaData.area_name,
                    null,
                    null,
                    // YESが押された場合の処理
                    (deckId, boostHp, boostAp, boostSc) =>
                    {
                        // 非表示に戻す（セットアップ時にEnableになるので）
                        main.DeckSelecter.gameObject.SetActive(false);

                        // ロック
                        main.SetWaitPanel(true);

                        // デッキ更新
                        UserData.userData.info.deck_id = deckId;

                        // チームランク制限のチェック
                        if (CheckTeamRank(UserData.getUseDeck(), info.RankLimitType, info.RankLimitValue))
                        {
                            // The connection type is read at tap time, so a tab switch after the
                            // search changes which connection coroutine this row starts.
                            if (
                                _TagBattleTop.ConfigInfo.ConnectionTypeValue ==
                                (int)TagBattleConfigInfo.ConnectionType.WebSocket)
                            {
                                // The wait panel set above stays on until the connection coroutine
                                // turns it off on failure.
                                StartCoroutine(this.ConnectingServer(info));
                            }
                            else
                            {
                                StartCoroutine(this.ConnectingDevice(tempDeviceIndex, info));
                            }
                        }
                        else
                        {
                            // ロック解除
                            main.SetWaitPanel(false);

                            // The player's own rank comes from the total battle points of the
                            // deck, and the required rank from the row's limit value; both names
                            // go into the dialog text.
                            var myBattleRank = MasterDB.GetUserBattleRank(UserData.GetDeckTotalBattlePoint());
                            var battleRank = MasterDB.GetUserBattleRankById(info.RankLimitValue);
                            var progression = string.Empty;
                            // This maps the raw limit values 1, 2 and 4 to message text; any other
                            // value leaves the comparison text empty.
                            switch(info.RankLimitType)
                            {
                                case 1:
                                    progression = MasterMessage.GetMessage(
                                        MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0");
                                    break;
                                case 2:
                                    progression = MasterMessage.GetMessage(
                                        MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_1");
                                    break;
                                case 4:
                                    progression = MasterMessage.GetMessage(
                                        MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_2");
                                    break;
                            }

                            // The format arguments, in order, are the required rank name, the
                            // comparison text and the player's own rank name.
                            main.GeneralDialog1(
                                MasterDB.GetMessageQuestByCode("TAG_MODE_TEAM_RANK_MISS_TITLE"),
                                string.Format(MasterDB.GetMessageQuestByCode("TAG_MODE_TEAM_RANK_MISS_TITLE_EXPLAIN"),
                                    battleRank.rank_name, progression, myBattleRank.rank_name),
                                MasterDB.GetMessageButtonByCode("OK"),
                                () =>
                                {
                                });
                        }
                    },
                    // NOが押された場合の処理
                    () =>
                    {
                    }
                );
            };


            // エフェクトのレイヤー用にDestroyしてたからここに記述
            var panel = card_face.GetComponent<UIPanel>();
            if (panel != null)
            {
                // This must run after SetCardFace, because it inspects the object that call
                // returned.
                Destroy(panel);
            }
        }

        #endregion

        /// <summary>
        /// 探索状態のリセット
        /// </summary>
        private void StopSearchingState()
        {
            // The flag is set only after a scan started successfully, so StopSearch is never
            // called for a scan that did not begin. Clearing it makes repeated calls do nothing.
            if (_IsSearchInitialized)
            {
                if (_BluetoothHandler != null)
                {
                    _BluetoothHandler.StopSearch();
                }

                _IsSearchInitialized = false;
            }
        }

        /// <summary>
        /// 探索とか通信で使用したオブジェクトを削除する
        /// </summary>
        private void DestroyConnectionHandler()
        {
            // The scan is stopped before its handler is destroyed, so StopSearch is still called
            // on a live handler.
            StopSearchingState();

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
        }

        /// <summary>
        /// 接続中の通信ハンドラを取得する
        /// </summary>
        /// <returns>接続中のハンドラ。接続していなければnull</returns>
        private IConnectionHandler GetConnectionHandler()
        {
            // Bluetooth is checked first; when both handlers report a connection, the Bluetooth
            // handler is returned.
            if (_BluetoothHandler != null && _BluetoothHandler.IsConnected())
            {
                return _BluetoothHandler;
            }

            if (_WebSocketHandler != null && _WebSocketHandler.IsConnected())
            {
                return _WebSocketHandler;
            }

            return null;
        }

        /// <summary>
        /// 通信タイプ用のタブの表示を切り替える
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        private void SetConnectionTab(bool value)
        {
            // Shows or hides the tab row; the selected state below is applied either way.
            _ObjectTabParent.SetActive(value);

            // The stored int is cast to the enum. A value matching neither type leaves both tabs
            // as they were and is only logged.
            switch ((TagBattleConfigInfo.ConnectionType)_TagBattleTop.ConfigInfo.ConnectionTypeValue)
            {
                case TagBattleConfigInfo.ConnectionType.WebSocket:
                    _WebSocketTab.Select(true);
                    _BluetoothTab.Select(false);
                    break;
                case TagBattleConfigInfo.ConnectionType.Bluetooth:
                    _WebSocketTab.Select(false);
                    _BluetoothTab.Select(true);
                    break;
                default:
                    DebugTool.LogError($"接続タイプが想定外の値になっておりおかしいです。[{_TagBattleTop.ConfigInfo.ConnectionTypeValue}]");
                    break;
            }
        }

        /// <summary>
        /// 現在選択しているデッキのバトルランクを使ってチームランク制限の条件を満たしているか判定する
        /// </summary>
        /// <param name="deck">判定に使用するデッキ</param>
        /// <param name="battleRankLimitType">チームランク制限タイプ</param>
        /// <param name="battleRankLimitValue">チームランク制限時に使用する値</param>
        /// <returns>条件を満たしているかどうか</returns>
        private bool CheckTeamRank(Deck deck, int battleRankLimitType, int battleRankLimitValue)
        {
            // Starts as None, which the switch below treats as no restriction.
            var limitType = TagBattleConfigInfo.LimitType.None;
            try
            {
                // Casting an int to an enum never throws in C#, so an undefined value passes
                // through to the default case.
                limitType = (TagBattleConfigInfo.LimitType)battleRankLimitType;
            }
            catch (Exception ex)
            {
                DebugTool.LogError("int -> enum の変換エラー");
                DebugTool.LogError(ex.Message);
                return false;
            }

            Sollavo.Lib.Limit.Deck.Base limitObj = null;
            // Equal, Over and Under each build the matching TeamRank limit from the rank id in
            // battleRankLimitValue.
            switch (limitType)
            {
                case TagBattleConfigInfo.LimitType.Equal:
                    limitObj = new TeamRank(battleRankLimitValue);
                    break;
                case TagBattleConfigInfo.LimitType.Over:
                    limitObj = new TeamRankOver(battleRankLimitValue);
                    break;
                case TagBattleConfigInfo.LimitType.Under:
                    limitObj = new TeamRankUnder(battleRankLimitValue);
                    break;
                default:
                    // Any other type, including None and undefined values, imposes no limit and
                    // passes.
                    return true;
            }

            // Only the deck is passed to Check; its other two arguments are null.
            return limitObj.Check(deck, null, null);
        }
    }
}
