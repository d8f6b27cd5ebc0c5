/*
 * Runs the battle part of a tag battle. Until BattleStart runs, Update pumps the handshake phase
 * manager each frame; BattleStart then drops that manager and plays the enemies in sequence. Each
 * stage goes through BattleLoadAndPlay, which loads the Battle scene additively and builds a
 * BattleInfo2 from both users, the current enemy and the previous result. When a fight ends,
 * OneBattleEndCallback destroys the scene, and OneBattleEndProc merges the record and either loads
 * the next enemy after a win or moves to BattleEnd. BattleEnd restores UI and BGM, posts the
 * merged record with Clear.Call, refreshes user data, then shows rewards and the friend-request
 * screen before MyDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using SfsConnection;
using PelveTor.Data;
using UnityEngine;
using Sollavo.Lib.Battle;
using Sollavo.Lib.Web.Api.Quest;
using Sollavo.Lib.Web.Response.Quest;
using Sollavo.Lib.Web.ResponseSub.Quest;
using BraleTor;

namespace PelveTor.Connection
{
    /// <summary>
    /// タグバトルでのバトル機能を制御する。
    /// </summary>
    public class TagBattleWatchConnectionInBattle : MonoBehaviour
    {
        private IConnectionHandler _BluetoothHandler;
        private TagBattlePhaseManager _PhaseManager;
        private TagBattleMenuTop _TagBattleMenuTop;
        private TagBattleUserInfo _UserInfoOwn;
        private TagBattleUserInfo _UserInfoPartner;
        /// <summary>
        /// The latest fight's BattleInfo2. It is kept after each fight so its Result feeds the next
        /// MakeBattleInfo and BattleEnd's checks.
        /// </summary>
        private BattleInfo2 _BattleInfo;
        /// <summary>
        /// Accumulates every fight's record through AddBattleRecord, and is reset to null by
        /// BattleStart.
        /// </summary>
        private BattleInfo2.BattleRecord _BattleRecord;
        private int _QuestId;
        private int _AreaNumber;
        private List<TagBattleEnemyInfo> _Enemies;
        /// <summary>
        /// Index of the current enemy. It is raised only on a win, so at BattleEnd it equals the
        /// number of enemies beaten; that is the count Clear.Call sends.
        /// </summary>
        private int _EnemyIndex;
        // バトルシーン通過判定用。再度タグバトルメニューに戻ってきたら照合する。
        private bool _IsBattleMode, _IsBattleScene;
        // 通信形態判定用
        private bool _IsHost;
        /// <summary>
        /// When true, stages are built from master enemy data by QEId, and the connection handler
        /// is dropped.
        /// </summary>
        private bool _IsDebug;
        // 終了時復帰用情報
        private AudioToolkitBgmInfo _BeforeBgmInfo;
        // バトルシーン中に必要な情報
        private bool _IsRareStamp;


        /// <summary>
        /// Stops pumping once BattleStart sets _PhaseManager to null, so no handshake commands are
        /// processed during battle.
        /// </summary>
        private void Update()
        {
            if (_PhaseManager != null) {
                _PhaseManager.SelfUpdate();
            }
        }

        /// <summary>
        /// Must run before BattleStart, which reads _TagBattleMenuTop and uses _BluetoothHandler
        /// unless in debug mode.
        /// </summary>
        public void Initialize(IConnectionHandler handler, TagBattlePhaseManager phaseManaer, TagBattleMenuTop tagBattleMenuTop)
        {
            _BluetoothHandler = handler;
            _PhaseManager = phaseManaer;
            _TagBattleMenuTop = tagBattleMenuTop;

            _IsBattleMode = false;
            _IsBattleScene = false;
        }

        public void MyDestroy()
        {
            // Every BattleEnd path ends here except the failed user-data refresh, which forces a
            // return to title instead.
            _TagBattleMenuTop.ResetBluetooth();
        }

        /// <summary>
        /// タグバトルモードのバトルを開始する。
        /// </summary>
        public void BattleStart(bool isHost, bool isRareStamp,
            TagBattleUserInfo own, TagBattleUserInfo partner, List<TagBattleEnemyInfo> enemise, int questId, int areaNumber, bool isDebug = false)
        {
            // 二重起動しない。
            if (_IsBattleMode) {
                return;
            }
            // 管理マネージャーを破棄
            _PhaseManager = null;

            // 各種情報設定
            _IsBattleMode = true;
            _IsBattleScene = false;
            _IsHost = isHost;
            _EnemyIndex = 0;
            _BattleRecord = null;
            _UserInfoOwn = own;
            _UserInfoPartner = partner;
            _Enemies = enemise;
            _QuestId = questId;
            _AreaNumber = areaNumber;
            _IsRareStamp = isRareStamp;
            _IsDebug = isDebug;

            // 戻ってきたとき用に現在のBGM情報を保存
            _BeforeBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo();

            // メインメニューを隠す
            _TagBattleMenuTop.HideTeamInfo();
            main.mainObj.SendMessage("GeneralDialogNo");

            // デバイス制御
            BackButtonController.Reset();
            // The screen is kept awake for the whole run. BattleEnd restores SystemSetting only
            // after the user-data refresh succeeds.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Starts the first stage; OneBattleEndProc starts each later stage the same way.
            StartCoroutine(BattleLoadAndPlay());
        }

        /// <summary>
        /// バトルの読み込みと開始を行う
        /// </summary>
        /// <returns>The load and play.</returns>
        private IEnumerator BattleLoadAndPlay() {
            // Waits for the whole load coroutine, including its extra frame, before BattlePlay
            // looks up the scene objects.
            yield return StartCoroutine(BattleLoad());

            BattlePlay();
        }

        /// <summary>
        /// バトルのシーンをメニューのシーンに加える。
        /// </summary>
        private IEnumerator BattleLoad()
        {
            // シーン読み込みの待ち画面を表示する
            main.SetNowLodingPanel(true);

            // 動的にシーンをロード
            AsyncOperation async = Application.LoadLevelAdditiveAsync("Battle");
            yield return async;

            // Waits one more frame after the additive load finishes, so the loaded scene has a
            // frame to set up before ShowTop and BattlePlay.
            yield return 0;

            _TagBattleMenuTop.ShowTop();
        }

        /// <summary>
        /// 戦闘開始のアニメーション等を再生を行う
        /// </summary>
        private void BattlePlay()
        {
            // 前回のバトルの情報
            BattleInfo2.BattleResult befBattleResult = null;
            // Reuses the result of the previous BattleInfo2 when one exists, so later stages are
            // built with the earlier fight's outcome.
            if (_BattleInfo != null)
            {
                befBattleResult = _BattleInfo.Result;
            }

            if (_IsDebug == true) {
                // デバッグ用の戦闘。
                _BluetoothHandler = null;

                // QEId selects the master enemy row for the current stage; _EnemyIndex must be
                // below _Enemies.Count here.
                var qed = MasterDBQuestEnemy.GetEnemyDataById(_Enemies[_EnemyIndex].QEId);
                _BattleInfo = Sollavo.Lib.Battle.Util.MakeBattleInfo(_QuestId, qed, befBattleResult);
            }
            else {
                _BattleInfo = Sollavo.Lib.Battle.Util.MakeBattleInfo(_BluetoothHandler, _IsHost, _IsRareStamp, _QuestId,
                    _UserInfoOwn, _UserInfoPartner, _Enemies[_EnemyIndex], befBattleResult);
            }

            // バトルの前フェーズを再生（決戦演出など。なければ即終了）
            BattleSceneTop2 battleScene = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));

            // The callback runs after the ready animation. It marks the scene as entered, hides
            // the 2D UI root and touch-effect camera (BattleEnd turns them back on), and starts
            // the fight with OneBattleEndCallback as its end hook.
            battleScene.ReadyAnimation(_BattleInfo, () =>
            {
                _IsBattleScene = true;
                main.objectUIRoot2D.SetActive(false);
                main.objectTouchEffectCamera.SetActive(false);

                // 今再生しているもの以外の音を止める。
                AudioToolkitRequest.StopAll(0.1f);

                battleScene.StartAnimation(OneBattleEndCallback);
            });
        }

        /// <summary>
        /// 1ターンのバトルが終了した。
        /// </summary>
        private void OneBattleEndCallback()
        {
            // 終了処理
            BattleSceneTop2 battleScene = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));
            // The finished scene object is removed before branching, so the next BattlePlay's
            // FindActive finds the newly loaded scene.
            battleScene.Clear();
            Util.Destroy(battleScene.gameObject);

            // 次の処理に進む
            OneBattleEndProc(_BattleInfo.Result.ResultType);
        }

        /// <summary>
        /// 1バトル終了の考えられる分岐を行う
        /// </summary>
        /// <param name="resultType">Result.</param>
        private void OneBattleEndProc(BATTLE_RESULT_TYPE resultType)
        {
            // バトル前の状態に戻る際に使用する
            _IsBattleScene = false;

            // The record is merged before branching, so the record sent at BattleEnd also includes
            // the losing or final fight.
            AddBattleRecord(_BattleInfo.Record);

            // Only a win moves on. With three enemies, wins at index 0 and 1 load the next stage.
            // A win at index 2 makes _EnemyIndex 3, which equals Count, so the run ends as a
            // clear.
            if (resultType == BATTLE_RESULT_TYPE.WIN) {
                _EnemyIndex++;
                // 次ステージへ
                if (_EnemyIndex < _Enemies.Count) {
                    StartCoroutine(BattleLoadAndPlay());
                }
                else {
                    // クリアしたので終了へ
                    StartCoroutine(BattleEnd(resultType));
                }
            }
            else {
                // 終了処理
                StartCoroutine(BattleEnd(resultType));
            }
        }

        private IEnumerator BattleEnd(BATTLE_RESULT_TYPE resultType)
        {
            var isWin = resultType == BATTLE_RESULT_TYPE.WIN;

            main.objectUIRoot2D.SetActive(true);
            main.objectTouchEffectCamera.SetActive(true);

            // BGM復旧
            AudioToolkitRequest.PlayBGM(_BeforeBgmInfo.ID, false);

            // Cleared before the network calls, so BattleStart accepts a new run from here on.
            _IsBattleMode = false;

            // 送信処理
            int ret = 0;
            ClearResponse response = null;
            bool inputLock = false;

            // A disconnect skips Clear.Call, leaving ret at 0 and response null. That path returns
            // before either is read.
            if (resultType == BATTLE_RESULT_TYPE.BT_DISCONNECT) {
                // 切断で終わったので何もしない。
            }
            else {
                // Sends the merged record with _EnemyIndex, the number of enemies beaten, and
                // inputLock false.
                string recordJson = JsonMapper.ToJson(_BattleRecord);
                yield return StartCoroutine(Clear.Call((int resultCode, ClearResponse r) =>
                {
                    ret = resultCode;
                    response = r;
                }, _QuestId, _AreaNumber, _EnemyIndex, recordJson, inputLock));
            }

            // ユーザー情報更新
            Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[] {
                Sollavo.Lib.Web.Api.User.Data.Type.Self,
                Sollavo.Lib.Web.Api.User.Data.Type.CardList,
                Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
                Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList });

            // Checks once per frame until WebUtil no longer reports a pending request.
            while (WebUtil.WaitCheck())
            {
                yield return 0;
            }
            var code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
            // A failed refresh shows the forced-to-title dialog, waits for it to close and stops
            // here, skipping the result handling and MyDestroy.
            if (code != 0) {

                WebUtil.SetWaitPanel(false);

                main.SetForseMoveToTitleDialog();

                while (main.ErrorDialogState) {
                    yield return 0;
                }

                yield break;
            }

            main.StatusUpdate();

            // 画面制御。最初に画面制御を解除しておかないとエフェクト音が全く流れなくなる。
            WebUtil.SetWaitPanel(false);

            // デバイス制御
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            if (resultType == BATTLE_RESULT_TYPE.BT_DISCONNECT) {
                // 画面制御
                main.SetWaitPanel(false);
                main.SetNowLodingPanel(false);

                // 何か拾いたいので専用ログをしておく。
                DebugTool.Log("切断で終わった。");

                main.GeneralDialog1(
                    MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_TITLE"),
                    MasterDB.GetMessageQuestByCode("TAG_MODE_DISCONNECT_EXPLAIN"),
                    MasterDB.GetMessageButtonByCode("OK"),
                    () =>
                    {
                        MyDestroy();
                    }
                );

                yield break;
            }

            if (ret == 0) {
                // The sending screen is shown only for a win whose response has hasClone false.
                if (isWin && !response.hasClone) {
                    _TagBattleMenuTop.ShowSending();
                }

                // 画面制御
                main.SetWaitPanel(false);
                main.SetNowLodingPanel(false);

                GooglePlayServiceController googlePSC = null;
                // googlePSC stays null on IPhonePlayer, which skips every street-clear and
                // achievement call below.
                if (Application.platform != RuntimePlatform.IPhonePlayer) {
                    googlePSC = GooglePlayServiceController.instance;
                }

                // Only the host records the quest clear and the arcade street clear.
                if (isWin && _IsHost) {
                    // ストーリークリア済み保存
                    PlayStatusManager.SaveQuestClear(_QuestId, _AreaNumber);

                    // クリアしたクエストがアーケードだったら街クリア処理を行う
                    var questData = MasterDBQuest.GetQuest(_QuestId);
                    if (questData != null
                        && QuestUtil.IsArcade(questData.quest_type)
                        && googlePSC != null)
                    {
                        googlePSC.StreetClear(_QuestId, _QuestId);
                    }
                }

                if (isWin) {
                    // ゲームサービスの実績判定
                    if (googlePSC != null) {
                        // Collects characterType for every character in the deck in use except the
                        // first. For example, types [5, 7, 9] send [7, 9].
                        var characters = Sollavo.Lib.Battle.Util.GetUserCharacterInfoList(UserData.getUseDeck(), 0);
                        var characterTypeList = new List<int>();
                        {
                            bool isFirst = true;
                            foreach (var characterInfo in characters) {
                                // 一人目は本人なのでスキップする。
                                if (isFirst) {
                                    isFirst = false;
                                    continue;
                                }

                                characterTypeList.Add(characterInfo.characterType);
                            }
                        }
                        googlePSC.CharacterClear(characterTypeList);

                        // This call is made only when a merged record exists and its ScFinish is
                        // true.
                        if (_BattleRecord != null && _BattleRecord.ScFinish == true) {
                            googlePSC.SCFinish();
                        }
                        {
                            // Reads only the last fight's Users[0].Damage. noDamage stays true
                            // when every entry is 0 or less, and also when the list is empty.
                            var noDamage = true;
                            foreach (var damage in _BattleInfo.Result.Users[0].Damage) {
                                if (damage > 0) {
                                    noDamage = false;
                                    break;
                                }
                            }

                            if (noDamage == true) {
                                googlePSC.NoDamage();
                            }
                        }
                        // ブルートゥースプレイ
                        googlePSC.BlueTooth();
                    }

                    // 取った報酬情報をリストに格納する
                    var rewardCardList = new List<CardInfo>();
                    // Each dropped card is looked up by reward_id, and the card id, level and rank
                    // of that reward row are turned into a CardInfo.
                    foreach (QuestReward dropReward in response.dropCard) {
                        var rc = MasterDB.GetRewardCardById(dropReward.reward_id);
                        var card = MasterDBUtil.MakeCardInfo(rc.card_id, rc.card_level, rc.rank, false);
                        rewardCardList.Add(card);
                    }

                    // 報酬情報
                    var rewardResultInfo = new RewardResultInfo();
                    rewardResultInfo.SetBeforeExp(response.beforeExp);
                    rewardResultInfo.SetExp(response.exp);
                    rewardResultInfo.AddCurrency((int)Sollavo.Def.CURRENCY_TYPE.COIN, response.zenny);
                    rewardResultInfo.AddCurrency((int)Sollavo.Def.CURRENCY_TYPE.FP, response.fp);
                    rewardResultInfo.SetRewardCardList(rewardCardList);

                    // イベントコインの情報を取得
                    var rewardCoinList = new List<QuestReward>();
                    // Currency drops without a master entry are skipped. The rest are added to the
                    // reward totals, and SHOP_COIN ones are also collected into rewardCoinList.
                    foreach (var dropCurrency in response.dropCurrency) {
                        var currencyMaster = MasterDB.GetCurrencyById((int)dropCurrency.reward_id);
                        if (currencyMaster == null) {
                            continue;
                        }

                        rewardResultInfo.AddCurrency((int)dropCurrency.reward_id, dropCurrency.reward_amount);

                        if (currencyMaster.currency_type == (int)CURRENCY_TYPES.SHOP_COIN) {
                            rewardCoinList.Add(dropCurrency);
                        }
                    }

                    // エリアクリア報酬処理のアクションを格納する
                    Action<Action> showAreaClearReward = (callback) =>
                    {
                        // Plays the area-clear effect only when response.complete has entries;
                        // otherwise it continues at once.
                        if (response.complete.Count > 0) {
                            var areaClearResult = AreaClearResult.Instance();
                            //エリアクリアの演出を再生
                            areaClearResult.Play(response.complete, callback);
                        }
                        else {
                            callback();
                        }
                    };

                    Action<Action> showMarathonCoinReward = (callback) =>
                    {
                        MasterDBMarathon.Row event_marathon = null;
                        //上記の2つの結果がイベントならナレーションの演出が発生するのでそれを調べる
                        QuestReward resultCoin = null;
                        // Uses only the first MARATHON_COIN drop for the event effect; any later
                        // ones get no effect of their own.
                        if (response.dropCurrency.Count > 0) {
                            foreach (var dropCurrency in response.dropCurrency) {
                                var currencyMaster = MasterDB.GetCurrencyById((int)dropCurrency.reward_id);
                                if (currencyMaster != null && currencyMaster.currency_type == (int)CURRENCY_TYPES.MARATHON_COIN) {
                                    event_marathon = MasterDBMarathon.GetByCurrency(currencyMaster);
                                    resultCoin = dropCurrency;
                                    break;
                                }
                            }
                        }

                        //イベントの時は演出をして遷移
                        if (event_marathon != null) {
                            var eventDialog = Sollavo.Game.BattleResult.EventCoinGet.Instance();
                            eventDialog.Play(resultCoin,callback);
                        }
                        else {
                            callback();
                        }
                    };


                    //報酬画面の表示
                    var dialog = RewardResult.ShowResultDialog();
                    //報酬情報を設定
                    dialog.SetRewardInfo(rewardResultInfo);
                    //報酬画面終了時の処理を設定
                    dialog.SetEndAction(() =>
                    {
                        //イベントがあれば報酬演出
                        showAreaClearReward(() =>
                        {
                            //マラソンコインの演出
                            showMarathonCoinReward(() =>
                            {
                                // Runs after the reward dialog, the area-clear effect and the
                                // marathon effect finish, in that order. The friend-request screen
                                // gets needFriend > 0 as its flag, then MyDestroy ends the
                                // connection.
                                BackButtonController.Remove();
                                // フレンド申請画面
                                _TagBattleMenuTop.ShowFriendRequest(_UserInfoPartner, response.needFriend > 0);
                                BackButtonController.SetTarget(null, string.Empty);
                                // ネットワーク連携の停止
                                MyDestroy();
                            });
                        });
                    });
                    //報酬演出の開始
                    dialog.StartAnimation();
                }
                else {
                    // ネットワーク連携の停止
                    MyDestroy();
                }
            }
            else {
                // 画面制御
                main.SetWaitPanel(false);
                main.SetNowLodingPanel(false);

                // Shows the error for the Clear.Call result code, and the loop below waits until
                // that dialog is closed.
                main.SetErrorDialog(ret);

                while (main.ErrorDialogState) {
                    yield return 0;
                }

                // ネットワーク連携の停止
                MyDestroy();

                yield break;
            }
        }

        /// <summary>
        /// 戦闘履歴を保存
        /// 複数バトルとなる場合は、戦闘結果を足し算して１つの履歴にする
        /// </summary>
        /// <param name="record"></param>
        private void AddBattleRecord(BattleInfo2.BattleRecord record)
        {
            // The first fight's record is stored as is. Each later one is passed together with it
            // to QuestUtil.AddBattleRecord.
            if (_BattleRecord == null) {
                _BattleRecord = record;
            }
            else {
                QuestUtil.AddBattleRecord(_BattleRecord, record);
            }
        }
    }
}
