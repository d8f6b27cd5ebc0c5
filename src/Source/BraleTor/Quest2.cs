/*
 * Drives the quest flow from mode and stage selection to the battle scene and back. The selection
 * handlers load street or area lists through StreetList and AreaList. OnStartQuest checks limits,
 * stamina and card space, then QuestSceneStart calls the begin API, builds a QuestInfo, saves it
 * to PlayerPrefs and hosts the battle in a QuestSceneTop on a temporary GameObject. EndQuest posts
 * the result; a clear chains reward dialogs, may offer an extra stage, and BackMainScene refreshes
 * user data and reopens the screen matching the played quest's type. Init must run first because
 * it creates the list helpers that every selection screen uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using CSV = BraleTor.Csv;

namespace BraleTor
{
    /// <summary>
    /// Selection fields, first-clear flags and the running QuestSceneTop are shared across the
    /// screen handlers and the quest coroutines.
    /// </summary>
    public class Quest2 : MonoBehaviour
    {
        /// <summary>
        /// Name of the GameObject created on each quest start to host QuestSceneTop; EndQuestAfter
        /// and CoExtraTry destroy it before or after use.
        /// </summary>
        public const string TEMP_OBJECT = "QuestInstantObject";
        public const string IMG_ROOT_DIR = "/ImageBox/Quest/";

        /// <summary>
        /// Prefix for every PlayerPrefs key written here, so the save slot is stored as
        /// "Quest_Save".
        /// </summary>
        public const string PREF_PREFIX = "Quest_";
        private const string PREF_KEY_SAVE = "Save";
        /// <summary>
        /// Filled with quest id and area number and then prefixed; quest 3, area 2 gives
        /// "Quest_Episode_3_2", a per-stage flag that is set to 1 once its new-challenger effect
        /// has played.
        /// </summary>
        private const string PREF_KEY_EPISODE_FORMAT = "Episode_{0}_{1}";
        /// <summary>
        /// Key for the helper's ranking title ids, stored as TitleInfo JSON by
        /// HelperRankingTitleSave.
        /// </summary>
        private const string PREF_KEY_FRIND_TITLES = "Save_Friend_Titles";
        private const string PREF_KEY_CLEAR_RESPONSE = "Save_Clear_Response";

        /// <summary>
        /// Special id sent to the begin API and stored in QuestInfo; CoExtraTry forces it to 0.
        /// </summary>
        private int _SelectSpecialId = 0;
        /// <summary>
        /// Quest chosen on the area list; OnStartQuest falls back to it when called with questId 0.
        /// </summary>
        private CSV.QuestData _SelectQuest = null;
        /// <summary>
        /// Quest whose type BackMainScene uses to choose the return screen; CoExtraTry leaves it
        /// unchanged, so after an extra stage the player returns to the screen of the quest that
        /// led into it.
        /// </summary>
        private CSV.QuestData _PlayedQuest = null;
        public CSV.QuestAreaData _SelectArea = null;
        /// <summary>
        /// Stamina cost computed in OnStartQuest and only deducted after the begin call succeeds.
        /// </summary>
        private int _UseSp = 0;

        /// <summary>
        /// Both list helpers are built in Init; the selection methods use them without a null
        /// check.
        /// </summary>
        private StreetList _StreetList = null;
        private AreaList _AreaList = null;

        /// <summary>
        /// Non-null while a quest is loaded or running; EndQuestAfter destroys it and its
        /// GameObject.
        /// </summary>
        private QuestSceneTop _QuestTop = null;
        
        /// <summary>
        /// Set in EndQuestAfter from the first clear response and read by BackMainScene;
        /// CoShowFirstClearAnime resets both flags.
        /// </summary>
        public bool IsFirstClear = false;
        public bool IsFirstComplete = false;
        /// <summary>
        /// Whichever of these is set is played once by CoShowFirstClearAnime, which then sets both
        /// back to null.
        /// </summary>
        public Animation FirstClearAnime = null;
        public Animation FirstCompAnime = null;

        /// <summary>
        /// Method name sent through SendMessage by OnBackToStreetFromArea; it must match a method
        /// on a component of this GameObject.
        /// </summary>
        public string BackToStreetFromAraFunctionName;

        /// <summary>
        /// When set, loading the arcade list checks this stage's episode flag to decide whether the
        /// new-challenger effect plays.
        /// </summary>
        public CSV.QuestAreaData EpisodeStage = null;

        /// <summary>
        /// Holds only the first clear response of a chain of quests (a stage plus its extra stages)
        /// so EndQuestAfter can read the first-clear flags from it.
        /// </summary>
        private Sollavo.Lib.Web.Response.Quest.ClearResponse _FirstClearResponse = null;

        /// <summary>
        /// -1 means unset; ProcQuestClear fills them only while negative, so in a chain they keep
        /// the first cleared quest and area.
        /// </summary>
        public int ClearQuestId = -1;
        public int ClearAreaNumber = -1;


        /// <summary>
        /// JSON shape for the helper's ranking title ids in PlayerPrefs.
        /// </summary>
        private class TitleInfo
        {
            public List<int> titles = null;
        }

        /// <summary>
        /// 共通ラベル設定(全般)
        /// </summary>
        private void SetCommonLabels()
        {
            // Fills the titles of the mode, area and street panels from the quest message master;
            // the labels are found by their child path under each panel.
            SetLabelBattleSelect();
            SetLabelAreaSelect();
            SetLabelStreetSelect();
        }

        /// <summary>
        /// ラベル更新(冒険/SP/マラソン選択)
        /// </summary>
        private void SetLabelBattleSelect()
        {
            // The same pattern repeats in the two methods below: each panel gets a main title and
            // a subtitle, looked up by message code.
            UILabel label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu10Quest, "offset_Panel/aLabel_QUESTSELECT");
            label.text = MasterDB.GetMessageQuestByCode("BATTLE_MODE_SELECT");
            label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu10Quest, "offset_Panel/aLabel_QUESTSELECT2");
            label.text = MasterDB.GetMessageQuestByCode("BATTLE_MODE_SELECT_SUB");
        }

        /// <summary>
        /// ラベル更新(ステージ選択)
        /// </summary>
        private void SetLabelStreetSelect()
        {
            UILabel label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu11Street, "offset_Panel/Label_STREETSELECT");
            label.text = MasterDB.GetMessageQuestByCode("AREA_SELECT");
            label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu11Street, "offset_Panel/Label_STREETSELECT2");
            label.text = MasterDB.GetMessageQuestByCode("AREA_SELECT_SUB");
        }

        /// <summary>
        /// ラベル更新(エリア選択)
        /// </summary>
        private void SetLabelAreaSelect()
        {
            UILabel label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu12Area, "offset_Panel/Label_AreaName");
            label.text = MasterDB.GetMessageQuestByCode("STAGE_SELECT");
            label = Util.FindAndGetComponent<UILabel>(main.objectPanelMenu12Area, "offset_Panel/Label_AreaName2");
            label.text = MasterDB.GetMessageQuestByCode("STAGE_SELECT_SUB");
        }

        /// <summary>
        /// アーケードステージ選択ボタンの押下.
        /// </summary>
        public void OnShowArcadeSelect()
        {
            // Uses the default isBack of false, so no return sound plays when no first-clear
            // animation is set.
            this.ShowArcadeSelect();
        }

        /// <summary>
        /// SPステージ選択ボタンの押下.
        /// </summary>
        public void OnShowSpecialSelect()
        {
            // The four mode buttons share one loading path and differ only in the QuestType passed
            // on.
            this.OnShowSpecialSelectByQuestType(QuestType.SPECIAL);
        }

        /// <summary>
        /// マラソンステージ選択ボタンの押下.
        /// </summary>
        public void OnShowMarathonSelect()
        {
            this.OnShowSpecialSelectByQuestType(QuestType.MARATHON);
        }

        /// <summary>
        /// タワーステージ選択ボタンの押下.
        /// </summary>
        public void OnShowTowerSelect()
        {
            this.OnShowSpecialSelectByQuestType(QuestType.TOWER);
        }

        /// <summary>
        /// タッグモード選択選択ボタンの押下.
        /// </summary>
        public void OnShowTagModeSelect()
        {
            this.OnShowSpecialSelectByQuestType(QuestType.TAG);
        }

        /// <summary>
        /// SPステージ選択画面を指定クエスト種別で表示.
        /// <list type="bullet">
        /// <item><description>非同期処理を行うのでコルーチンの使用が必要.</description></item>
        /// <item><description>非同期完了後にUUIDが発行されていること前提.</description></item>
        /// </list>
        /// </summary>
        /// <param name="questType">クエスト種別</param>
        /// <param name="isBack">戻る時でtrue</param>
        private void OnShowSpecialSelectByQuestType(QuestType questType, bool isBack = false)
        {
            // The loading panel stays up until the list finishes loading and the callback below
            // hides it.
            main.SetNowLodingPanel(true);

            // After loading, the first-clear animation runs and the Special tutorial check fires,
            // for every quest type routed here, including marathon, tower and tag.
            IEnumerator enu = _StreetList.LoadingSpecial(questType, () =>
            {
                main.SetNowLodingPanel(false);
                ShowFirstClearAnime(isBack);
                TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.Special);
            });

            // The IEnumerator does nothing until it is started as a coroutine on this
            // MonoBehaviour.
            StartCoroutine(enu);
        }

        /// <summary>
        /// エリア選択ボタンの押下.
        /// </summary>
        public void OnShowAreaSelect(GameObject obj)
        {
            // The button's parent name is split on ':' and its last two fields are parsed as
            // numbers; a parent named "Item:12:0" gives 12 and 0. A non-numeric field makes
            // int.Parse throw, and fewer than two fields make the index go out of range.
            string objName = obj.transform.parent.name;
            string[] splits = objName.Split(':');
            int cname = int.Parse(splits[splits.Length - 2]);
            int qname = int.Parse(splits[splits.Length - 1]);

            // The first number is used as the quest id and the second as the special id.
            this.ShowAreaSelect(cname, qname, false);
        }

        /// <summary>
        /// モード選択ボタンの押下.
        /// </summary>
        public void OnShowModeSelect()
        {
            main.mainObj.OnButtonQuest();
        }

        /// <summary>
        /// クエスト開始.
        /// </summary>
        /// <param name="areaNumber">エリア番号</param>
        /// <param name="questId">クエストID</param>
        /// <param name="specialId">SP施策ID</param>
        public void OnStartQuest(int areaNumber, int questId, int specialId)
        {
            // Stores the special id before delegating, because the two-argument overload never
            // touches _SelectSpecialId.
            _SelectSpecialId = specialId;
            OnStartQuest(areaNumber, questId);
        }

        /// <summary>
        /// クエスト開始.
        /// 
        /// ストリート画面で呼び出される物。
        /// </summary>
        /// <param name="areaNumber">エリア番号</param>
        /// <param name="questId">クエストID</param>
        public void OnStartQuest(int areaNumber, int questId = 0)
        {
            // With questId 0 the quest already chosen on the area list is reused; any other id
            // replaces the selection with a fresh master lookup.
            if (questId == 0) {
                questId = _SelectQuest.quest_id;
            } else {
                _SelectQuest = MasterDBQuest.GetQuest(questId);
            }

            // Recorded here so that BackMainScene later returns to this quest's selection screen.
            _PlayedQuest = _SelectQuest;

            // 選択したエリアの情報を保持する.
            _SelectArea = MasterDBArea.GetArea(_SelectQuest.quest_id, areaNumber);

            // On failure GetUserLimitText has already shown the explanation dialog, so this method
            // only needs to stop.
            if (!this.GetUserLimitText(_SelectArea.user_limit_type, _SelectArea.user_limit_value, UserData.userData.info)) {
                return;
            }

            // The stamina cost comes from CampaignManager per quest and area and is kept for the
            // deduction after a successful begin.
            _UseSp = CampaignManager.NeedSp(_SelectArea.quest_id, _SelectArea.area_number);

            UserData.UserInfo info = UserData.userData.info;

            // A local check only; the server can still reject with code 501, which QuestSceneStart
            // handles the same way.
            if (info.view_stamina_point < _UseSp) {
                gameObject.GetComponent<main>().MessageNotEnoughSP();
                return;
            }

            // Reaching the limit blocks the start: 300 cards with a limit of 300 already counts as
            // full.
            if (UserData.userData.card.Count >= UserData.userData.info.card_max_limit) {
                ShopMenu.CardBoxError(); // カード所持上限
                return;
            }

            // The deck selector reports the chosen deck and three boost flags. The callback then
            // follows one of three branches: tag mode, key-consuming stages, or the plain start
            // confirmation.
            main.DeckSelecter.SetUpAndActive(
                _SelectArea.deck_limit_type,
                _SelectArea.deck_limit_value,
                _SelectQuest.quest_type,
                _SelectArea.use_currency_id,
                _SelectArea.use_currency_num,
                _SelectArea.area_name,
                null,
                null,
                (int deckId, bool boostHp, bool boostAp, bool boostSc) => {

                    // デッキID更新.
                    UserData.userData.info.deck_id = deckId;

                    // Tag quests are handed to the waiting screen with the special, quest and area
                    // ids; QuestSceneStart is not called on this path.
                    if (QuestUtil.IsTag(_SelectQuest.quest_type)) {
                        main.DeckSelecter.gameObject.SetActive(false);
                        main.mainObj.OnButtonTagModeWaiting(_SelectSpecialId, _SelectArea.quest_id, _SelectArea.area_number);

                    } else if (_SelectArea.use_currency_id > 0 && _SelectArea.use_currency_num > 0) {
                        // 鍵消費あり.
                        int keyCount = 0;
                        // TryGetValue leaves keyCount at 0 when the player has no entry for item
                        // 10001, so a missing entry counts as not enough keys.
                        UserData.userData.info.keyItem.TryGetValue(10001, out keyCount);
                        // Needing 2 keys with 3 held shows the consume confirmation; holding 1
                        // shows the shortage message and does not start.
                        if (keyCount >= _SelectArea.use_currency_num) {
                            // 鍵が足りている.
                            main.DeckSelecter.ShowKeyItemConfirm(() => {
                                // クエスト開始.
                                StartCoroutine(QuestSceneStart(
                                    _SelectSpecialId,
                                    _SelectArea.quest_id,
                                    _SelectArea.area_number,
                                    UserData.getUseDeck().deck_id,
                                    string.Empty,
                                    boostHp,
                                    boostAp,
                                    boostSc
                                ));
                            });
                        } else {
                            // 鍵が足りていない.
                            main.DeckSelecter.ShowKeyItemShort();
                        }
                    } else {
                        // デッキ選択画面の次に開始確認ダイアログを出す.
                        main.DeckSelecter.gameObject.SetActive(false);
                        // The deck selector was hidden just above. The first action shows its
                        // panel again so the player goes back to deck choice; the second starts
                        // the quest with the deck now in use and the boost flags captured from the
                        // selector.
                        DialogPanel2.ShowConfirmDialog(
                            this,
                            MasterDB.GetMessageQuestByCode("START_CONFIRM"),
                            () => {
                                main.objectPanelDeckSelecter.SetActive(true);
                            },
                            () => {
                                // クエスト開始.
                                StartCoroutine(QuestSceneStart(
                                    _SelectSpecialId,
                                    _SelectArea.quest_id,
                                    _SelectArea.area_number,
                                    UserData.getUseDeck().deck_id,
                                    string.Empty,
                                    boostHp,
                                    boostAp,
                                    boostSc
                                ));
                            },
                            null,
                            "se_tap_04"
                        );
                    }
                },
                () => {
                });
        }

        /// <summary>
        /// Runs the configured method through SendMessage, then pops one entry from the back-button
        /// stack so the back key does not return to the area list.
        /// </summary>
        public void OnBackToStreetFromArea()
        {
            this.gameObject.SendMessage(BackToStreetFromAraFunctionName);
            // バックボタンのスタックを削除
            BackButtonController.Remove();
        }

        /// <summary>
        /// エリアリスト表示.
        /// </summary>
        /// <param name="questId">クエスト</param>
        /// <param name="specialId">施策ID</param>
        /// <param name="isBack">戻る時でtrue</param>
        private void ShowAreaSelect(int questId, int specialId, bool isBack = false)
        {
            // An unknown quest id returns quietly; the loading panel is not shown and the special
            // id is left as it was.
            _SelectQuest = MasterDBQuest.GetQuest(questId);
            if (_SelectQuest == null) {
                return;
            }
            _SelectSpecialId = specialId;

            main.SetNowLodingPanel(true);
            // The area list is loaded for this quest; its callback hides the loading panel and
            // runs any pending first-clear animation.
            IEnumerator enu = _AreaList.LoadingArea(_SelectQuest.quest_id, () => {
                main.SetNowLodingPanel(false);
                ShowFirstClearAnime(isBack);
            });
            StartCoroutine(enu);
        }

        /// <summary>
        /// ストリートリスト表示.
        /// </summary>
        /// <param name="isBack">戻る時でtrue</param>
        private void ShowArcadeSelect(bool isBack = false)
        {
            // The loading panel is hidden either in the callback or, on the new-challenger path,
            // by CoShowNewChallenger after its fade starts.
            main.SetNowLodingPanel(true);

            IEnumerator enu = _StreetList.LoadingArcade(() => {
                // Without an episode stage the list simply appears; with one, the stored flag
                // decides whether the new-challenger effect plays first.
                if (EpisodeStage == null) {
                    main.SetNowLodingPanel(false);
                    ShowFirstClearAnime(isBack);
                } else {
                    string key = PREF_PREFIX + string.Format(PREF_KEY_EPISODE_FORMAT, EpisodeStage.quest_id, EpisodeStage.area_number);
                    int flag = PlayerPrefsManager.GetInt(key, 0);
                    // 0 is the default for a stage that has never shown the effect, so the first
                    // visit plays it and later visits skip it.
                    if (flag == 0) {
                        ShowNewChallenger();
                    } else {
                        main.SetNowLodingPanel(false);
                        ShowFirstClearAnime(isBack);
                    }
                }
            });

            StartCoroutine(enu);
        }

        /// <summary>
        /// ストリートリスト表示(新規チャレンジャーの演出付き).
        /// </summary>
        private void ShowArcadeSelectAndNewChallenger()
        {
            // Same check as ShowArcadeSelect, but it expects EpisodeStage to be set and always
            // treats the visit as a return.
            main.SetNowLodingPanel(true);

            IEnumerator enu = _StreetList.LoadingArcade(() => {
                string key = PREF_PREFIX + string.Format(PREF_KEY_EPISODE_FORMAT, EpisodeStage.quest_id, EpisodeStage.area_number);
                int flag = PlayerPrefsManager.GetInt(key, 0);
                if (flag == 0) {
                    ShowNewChallenger();
                } else {
                    main.SetNowLodingPanel(false);
                    ShowFirstClearAnime(true);
                }
            });

            StartCoroutine(enu);
        }

        /// <summary>
        /// 新規チャレンジャー演出
        /// </summary>
        private void ShowNewChallenger()
        {
            // The flag is saved before the effect starts, so it plays at most once per quest and
            // area pair even if the effect is interrupted.
            string key = Quest2.PREF_PREFIX + string.Format(PREF_KEY_EPISODE_FORMAT, EpisodeStage.quest_id, EpisodeStage.area_number);
            PlayerPrefsManager.SetInt(key, 1);
            PlayerPrefsManager.Save();

            StartCoroutine(CoShowNewChallenger());
        }

        /// <summary>
        /// 新規チャレンジャー演出コルーチン
        /// </summary>
        private IEnumerator CoShowNewChallenger()
        {
            // The image box and episode button are hidden during the effect and shown again, with
            // their animations, at the end.
            _StreetList.ImageBox.gameObject.SetActive(false);
            _StreetList.EpisodeStartBtn.SetActive(false);

            var prefabPre = Resources.Load<GameObject>("Prefab/Quest/EventBossWarningPre");
            var preEffectObject = Util.Instantiate<GameObject>(prefabPre);
            preEffectObject.transform.parent = main.objectLoadingCamera.transform;
            preEffectObject.transform.localPosition = Vector3.zero;
            // Scaled to 1920 by 1080 under the loading camera so the pre-effect covers the whole
            // screen.
            preEffectObject.transform.localScale = new Vector3(1920f, 1080f, 1f);
            // The current BGM is stored before stopping it so the same track can be resumed by ID
            // when the effect ends.
            var boforeBgm = AudioToolkitRequest.GetCurrentBgmInfo();
            // SE
            AudioToolkitRequest.StopBGM(0);
            // フルスクリーンの画像で1.爆ハートを表示
            var preAnime = Util.GetComponent<Animation>(preEffectObject);
            var animeLabel = "SkitFadeIn";
            preAnime.Play(animeLabel);
            // The loading panel is hidden only after the fade-in has started and one frame has
            // passed, so the effect takes over the screen from the panel.
            yield return 0;
            main.SetNowLodingPanel(false);
            // Polled once per frame until the fade clip stops.
            while (preAnime.IsPlaying(animeLabel)) {
                yield return 0;
            }

            Util.Destroy(preEffectObject);
            // ここで終了処理を必ず通しておく
            yield return StartCoroutine(CoShowFirstClearAnime());
            var prefab = Resources.Load<GameObject>("Prefab/Quest/EventBossWarning");
            var encountEffectObject = Util.Instantiate<GameObject>(prefab);
            encountEffectObject.transform.parent = main.objectAnchorMenu.transform;
            // Placed under the menu anchor at z -30; the street background is centred for the
            // effect and its old position is copied so it can be restored afterwards.
            encountEffectObject.transform.localPosition = new Vector3(0, 0, -30);
            encountEffectObject.transform.localScale = Vector3.one;
            var bgObj = Util.Find(main.objectPanelBack11Street, "Sprite (MainMenu)_Bg01");
            var beforePosition = new Vector3(bgObj.transform.localPosition.x, bgObj.transform.localPosition.y, bgObj.transform.localPosition.z);
            // エフェクトを出す時だけ背景を真ん中に移動
            bgObj.transform.localPosition = Vector3.zero;
            // SE
            AudioToolkitRequest.PlaySE("se_boss_warning");
            AudioToolkitRequest.PlaySE("vo_boss_warning");
            // フルスクリーンの画像で1.だーん
            var encountAnime = Util.GetComponent<Animation>(encountEffectObject);
            animeLabel = "EventBossWarning";
            encountAnime.Play(animeLabel);
            // The warning object and background position are restored only after this clip stops.
            while (encountAnime.IsPlaying(animeLabel)) {
                yield return 0;
            }
            Util.Destroy(encountEffectObject);
            bgObj.transform.localPosition = beforePosition;
            AudioToolkitRequest.PlaySE("se_image_box");
            // Resumes the BGM that was playing before the effect, by the ID captured earlier.
            AudioToolkitRequest.PlayBGM(boforeBgm.ID);
            _StreetList.EpisodeStartBtn.SetActive(true);
            _StreetList.ImageBox.gameObject.SetActive(true);
            _StreetList.EpisodeStartBtn.animation.Play();
            _StreetList.ImageBox.gameObject.animation.Play();
        }

        /// <summary>
        /// いずれかのファーストクリアアニメの起動
        /// </summary>
        private void ShowFirstClearAnime(bool isBack)
        {
            // Fire-and-forget wrapper; callers do not wait for the animation.
            StartCoroutine(CoShowFirstClearAnime(isBack));
        }

        /// <summary>
        /// いずれかのファーストクリアアニメのコルーチン
        /// </summary>
        private IEnumerator CoShowFirstClearAnime(bool isBack = false)
        {
            DebugTool.Log("CoShowFirstClearAnime");
            // Taps stay blocked until the end of this coroutine.
            main.InvalidTap(true);

            // The complete animation has priority; when both are set, only it plays, with clip
            // "AreaCompTag".
            if (FirstCompAnime != null) {
                FirstCompAnime.gameObject.SetActive(true);
                var animeLabel = "AreaCompTag";
                FirstCompAnime.Play(animeLabel);
                while (FirstCompAnime.IsPlaying(animeLabel)) {
                    yield return true;
                }
            } else if (FirstClearAnime != null) {
                FirstClearAnime.gameObject.SetActive(true);
                var animeLabel = "AreaClearTag";
                FirstClearAnime.Play(animeLabel);
                while (FirstClearAnime.IsPlaying(animeLabel)) {
                    yield return true;
                }
            }

            // With neither animation set, a return visit still gets the map-out sound; a first
            // visit plays nothing.
            if (FirstCompAnime == null && FirstClearAnime == null) {
                if (isBack) {
                    AudioToolkitRequest.PlaySE("se_map_out_st");
                }
            }

            // Reset in every case, so a later call does nothing until new animations and flags are
            // assigned.
            IsFirstClear = false;
            FirstClearAnime = null;
            IsFirstComplete = false;
            FirstCompAnime = null;
            ClearQuestId = -1;
            ClearAreaNumber = -1;

            main.InvalidTap(false);
        }

        /// <summary>
        /// クエスト開始.
        /// 
        /// ストリート画面で呼び出される物。
        /// </summary>
        /// <param name="quest_id">クエストID</param>
        /// <param name="area_number">エリア番号</param>
        /// <param name="deck_id">デッキID</param>
        /// <param name="helper">フレンドヘルパーセッションID デフォルト：空文字</param>
        /// <param name="boost_hp">HPが少ない場合にブーストしてゲームを始める</param>
        /// <param name="boost_ap">敵の技でK.O.しそうになった場合にブーストする</param>
        /// <param name="boost_sc">SCがたまった場合にブーストして必殺技を打つ</param>
        public IEnumerator QuestSceneStart(int special_id, int quest_id, int area_number, int deck_id, string helper, bool boost_hp, bool boost_ap, bool boost_sc, int tag_user_id = 0, long es_id = 0)
        {
            // Each failure path below turns the wait panel off again before showing its dialog.
            main.SetWaitPanel(true);

            // -1 until the API callback stores the real code and response.
            int code = -1;
            Sollavo.Lib.Web.Response.Quest.BeginResponse res = null;
            yield return StartCoroutine(
                Sollavo.Lib.Web.Api.Quest.Begin.Call(
                    (int c, Sollavo.Lib.Web.Response.Quest.BeginResponse r) => {
                        code = c;
                        res = r;
                    },
                    special_id,
                    quest_id,
                    area_number,
                    deck_id,
                    helper,
                    tag_user_id,
                    es_id
                )
            );

            switch (code) {
                // After the error dialog closes, a retire request is sent and awaited; its result
                // code is only logged before the coroutine stops.
                case 503:
                    WebUtil.SetWaitPanel(false);
                    main.SetErrorDialog(code);
                    while (main.ErrorDialogState) {
                        yield return 0;
                    }
                    WebFunc.QuestRetireA();
                    while (WebUtil.WaitCheck(true)) {
                        yield return 0;
                    }
                    code = WebUtil.ResponseData(WebUtil.GetComData);
                    DebugTool.Log(code);
                    yield break;

                case 501:
                    // スタミナポイントが不足しています.
                    WebUtil.SetWaitPanel(false);
                    gameObject.GetComponent<main>().MessageNotEnoughSP();
                    yield break;

                case 510:
                    // カード所持上限です.
                    WebUtil.SetWaitPanel(false);
                    ShopMenu.CardBoxError();
                    yield break;

                // Only code 0 continues to building and starting the quest.
                case 0:
                    break;

                // Any other code shows the generic error dialog for that code and stops once it is
                // closed.
                default:
                    WebUtil.SetWaitPanel(false);
                    main.SetErrorDialog(code);
                    while (main.ErrorDialogState) {
                        yield return 0;
                    }
                    yield break;
            }

            // バックボタンのスタックを削除
            BackButtonController.Reset();

            // Only the special id is always overwritten; the quest and area chosen in OnStartQuest
            // are kept because ResetSelectedQuest fills only null fields.
            ResetSelectedQuest(special_id, quest_id, area_number);

            // Fallback for callers that reach this coroutine without going through OnStartQuest.
            if (_PlayedQuest == null) {
                _PlayedQuest = _SelectQuest;
            }

            // チュートリアルエリアのプレイ回数を増やす
            if (_SelectArea.quest_id == 1 && _SelectArea.area_number == 1 &&
                PlayStatusManager.IsNewArea(_SelectArea.quest_id, _SelectArea.area_number)) {
                // Checked before SaveQuestPlay below, so IsNewArea still reports the state from
                // before this play of quest 1, area 1.
                PlayerPrefsManager.TutorialAfterEnd();
            }

            // No helper is passed, and the played quest id is stored so QuestReStart can restore
            // the correct return screen.
            QuestInfo info = MakeQuestInfo(res, _SelectArea.quest_id, _SelectArea.area_number, _SelectSpecialId, _SelectQuest.quest_type, null, boost_hp, boost_ap, boost_sc, _PlayedQuest.quest_id);
            // A response with no battle phase is rejected with error 999 before the play is
            // recorded, the info is saved or stamina is deducted.
            if (info.BattlePhases.Count < 1) {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(999);
                while (main.ErrorDialogState) {
                    yield return 0;
                }
                yield break;
            }

            PlayStatusManager.SaveQuestPlay(_SelectArea.quest_id, _SelectArea.area_number);

            // Persisted so an interrupted quest can be resumed through QuestInfoRestore and
            // QuestReStart; QuestInfoReset clears it.
            QuestInfoSave(info);
            main.SetWaitPanel(false);
            // Stamina is deducted only here, after the server accepted the start.
            yield return StartCoroutine(main.StartDecraseSP(_UseSp));

            //state変更
            MainStateChage(QuestState.PLAY);
            // The common menu is hidden for the battle and shown again in EndQuestAfter.
            main.objectPanelMenu00Common.SetActive(false);

            main.SetNowLodingPanel(true);

            // A fresh host object for each start; Load with the quest's background is awaited
            // before Init receives the info and this controller.
            GameObject tempObj = new GameObject(TEMP_OBJECT);
            _QuestTop = tempObj.AddComponent<QuestSceneTop>();
            yield return StartCoroutine(_QuestTop.Load(_SelectQuest.background_id));
            yield return StartCoroutine(_QuestTop.Init(info, this));

            // The scene is hidden while the loading panel goes away, then QuestStart begins play.
            _QuestTop.Hide();
            main.SetNowLodingPanel(false);

            _QuestTop.QuestStart();
        }

        /// <summary>
        /// Builds the in-memory quest state from the begin response; a null or empty phase list
        /// gives an info with no battle phases, which callers reject.
        /// </summary>
        private QuestInfo MakeQuestInfo(Sollavo.Lib.Web.Response.Quest.BeginResponse response, int questId, int areaNumber, int specialId, int questType, WebUtil.HelperInfo helper, bool boostHp, bool boostAp, bool boostSc, int playedQuestId)
        {
            QuestInfo info = new QuestInfo();

            info.QuestId = questId;
            info.AreaNumber = areaNumber;
            info.SpecialId = specialId;
            info.Helper = helper;

            // Arcade quest types get one BGM id and every other type gets the other.
            info.QuestBgmId = ((QuestUtil.IsArcade(questType)) ? "mm_13" : "mm_14");

            info.Round = 0;

            info.TalkPhaseStart = null;
            info.TalkPhaseEnd = null;
            info.BattlePhases = new List<Sollavo.Lib.Web.Api.Quest.PhaseInfo>();

            info.boostHp = boostHp;
            info.boostAp = boostAp;
            info.boostSc = boostSc;
            info.usedBoostHp = false;

            info.PlayedQuestId = playedQuestId;

            if (response.phases == null || response.phases.Count < 1) {
                return info;
            }

            int count = response.phases.Count;
            int current = 0;
            // The first and last phase indexes are the only positions where a talk phase is taken
            // as the opening or closing talk.
            int last = count - 1;

            int dbPhaseIndex = 0;
            foreach (Sollavo.Lib.Web.ResponseSub.Quest.QuestPhase phase in response.phases) {
                Sollavo.Lib.Web.Api.Quest.PhaseInfo test = new Sollavo.Lib.Web.Api.Quest.PhaseInfo(phase);

                // For phases [TALK, NORMAL, BOSS, TALK] the start talk is index 0, the end talk is
                // index 3, and the battles are indexes 1 and 2. A single TALK phase matches the
                // first branch, so it becomes only the start talk.
                if (dbPhaseIndex == current && phase.type == (int)DbPhaseType.TALK) {
                    info.TalkPhaseStart = test;
                } else if (dbPhaseIndex == last && phase.type == (int)DbPhaseType.TALK) {
                    info.TalkPhaseEnd = test;
                }

                // Only normal and boss battle phases count toward BattlePhases, the count that
                // decides a clear in CoEndQuest.
                switch (phase.type) {
                    case (int)DbPhaseType.BATTLENORMAL:
                    case (int)DbPhaseType.BATTLEBOSS:
                        info.BattlePhases.Add(test);
                        break;
                }
                ++dbPhaseIndex;
            }

            // Starts as an empty list and is replaced by the response's words only when they are
            // present, so Words is never null.
            info.Words = new List<Sollavo.Lib.Web.Api.Versus.CharacterWord>();
            if (response.words != null) {
                info.Words = response.words;
            }

            info.BattleResult = null;

            return info;
        }

        /// <summary>
        /// ユーザーが指定レベルに達しているかを表示用文字列として取得.
        /// </summary>
        /// <param name="limitType">制限種別</param>
        /// <param name="baseVal">比較する値</param>
        /// <param name="info">ユーザー情報</param>
        /// <returns>問題ないならば、trueを返す</returns>
        private bool GetUserLimitText(int limitType, int baseVal, UserData.UserInfo info)
        {
            // A null user info counts as meeting the limit, so no dialog is shown.
            if (info == null) {
                return true;
            }

            int userVal = 0;
            bool result = true;
            string limitText = string.Empty;
            string confirmText = string.Empty;

            // Each limit type fills the two dialog texts only when the check fails; unknown types
            // fall through to default and pass.
            switch (limitType) {
                case 111: // ユーザーlvの上限
                    userVal = info.user_level;
                    // Upper bound is inclusive: base 50 lets level 50 in and rejects level 51.
                    if (userVal > baseVal) {
                        result = false;
                        limitText = string.Format(MasterDB.GetMessageLimitByCode("USER_LEVEL_MAX"), baseVal);
                        confirmText = string.Format(MasterDB.GetMessageLimitByCode("CONFIRM_USER_LEVEL_MAX"), userVal);
                    }
                    break;

                case 121: // ユーザーlvの下限
                    userVal = info.user_level;
                    // Lower bound is inclusive: base 10 rejects level 9 and accepts level 10.
                    if (userVal < baseVal) {
                        result = false;
                        limitText = string.Format(MasterDB.GetMessageLimitByCode("USER_LEVEL_MIN"), baseVal);
                        confirmText = string.Format(MasterDB.GetMessageLimitByCode("CONFIRM_USER_LEVEL_MIN"), userVal);
                    }
                    break;

                case 301: // ユーザー称号
                    List<int> ids = info.ranking_title_ids;
                    bool contains = false;
                    if (ids != null) {
                        // The player must hold the exact title id; a null title list counts as
                        // holding none.
                        contains = ids.Contains(baseVal);
                    }

                    if (!contains) {
                        result = false;
                        MasterDB.RankingTitle title = MasterDB.GetRankingTitleById(baseVal);
                        if (title != null) {
                            limitText = string.Format(MasterDB.GetMessageLimitByCode("USER_TITLE"), title.ranking_title_name);
                        }
                        // Held titles that resolve in the master are joined with " ,", so titles A
                        // and B read "A ,B"; ids with no master row are skipped.
                        if (ids != null && ids.Count > 0) {
                            string haveTitles = null;
                            foreach (int id in ids) {
                                MasterDB.RankingTitle userTitle = MasterDB.GetRankingTitleById(id);
                                if (userTitle != null) {
                                    if (haveTitles == null) {
                                        haveTitles = userTitle.ranking_title_name;
                                    } else {
                                        haveTitles = haveTitles + " ," + userTitle.ranking_title_name;
                                    }
                                }
                            }
                            confirmText = string.Format(MasterDB.GetMessageLimitByCode("CONFIRM_USER_TITLE"), haveTitles);
                        } else {
                            confirmText = MasterDB.GetMessageLimitByCode("CONFIRM_USER_TITLE2");
                        }
                    }
                    break;

                case 401:    // ユーザーのホーム
                    userVal = info.zip_id;
                    // Passes only on an exact zip id match; each text is filled only when its zip
                    // id resolves in the master.
                    if (userVal != baseVal) {
                        result = false;
                        // 制限値(テキスト)
                        MasterDB.ZipData baseResult = MasterDB.GetZipDataByID(baseVal);
                        if (baseResult != null) {
                            limitText = string.Format(MasterDB.GetMessageLimitByCode("USER_HOME"), baseResult.zip_name);
                        }
                        // ユーザー値(テキスト)
                        MasterDB.ZipData userResult = MasterDB.GetZipDataByID(userVal);
                        if (userResult != null) {
                            confirmText = string.Format(MasterDB.GetMessageLimitByCode("CONFIRM_USER_HOME"), userResult.zip_name);
                        }
                    }
                    break;

                default:
                    break;
            }

            // The dialog is shown here, so callers only need to stop when the result is false.
            if (!result) {
                main.GeneralDialog1err(
                    limitText,
                    confirmText,
                    MasterDB.GetMessageButtonByCode("BACK"),
                    null
                );
            }

            return result;
        }

        /// <summary>
        /// クエストを終了する
        /// </summary>
        public void ExtraBack()
        {
            // Clears the saved quest, tears down the quest scene and returns to a selection
            // screen.
            QuestInfoReset();
            EndQuestAfter();
            StartCoroutine(BackMainScene());
        }
        public void ExtraTry(CSV.QuestData questData, CSV.QuestAreaData questAreaData, long esId, int esType, string questKey)
        {
            // Starts the extra stage offered after a win; CoExtraTry does the work.
            StartCoroutine(CoExtraTry(questData, questAreaData, esId, esType, questKey));
        }

        /// <summary>
        /// エクストラ開始
        /// </summary>
        public IEnumerator CoExtraTry(CSV.QuestData questData, CSV.QuestAreaData questAreaData, long esId, int esType, string questKey)
        {
            main.SetWaitPanel(true);

            // The extra stage replaces the selected quest and area and always uses special id 0;
            // _PlayedQuest is left unchanged.
            _SelectSpecialId = 0;
            _SelectQuest = questData;
            _SelectArea = questAreaData;

            // クエスト開始.
            int code = -1;
            Sollavo.Lib.Web.Response.Quest.BeginResponse res = null;
            yield return StartCoroutine(
                Sollavo.Lib.Web.Api.Quest.Begin.Call(
                    (int c, Sollavo.Lib.Web.Response.Quest.BeginResponse r) => {
                        code = c;
                        res = r;
                    },
                    0,
                    _SelectArea.quest_id,
                    _SelectArea.area_number,
                    UserData.getUseDeck().deck_id,
                    string.Empty,
                    0,
                    esId
                )
            );
            // Any non-zero code shows its error dialog and stops, leaving the current quest scene
            // in place.
            switch (code) {
            case 0:
                break;

            default:
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(code);
                while (main.ErrorDialogState) {
                    yield return 0;
                }
                yield break;
            }

            // バックボタンのスタックを削除
            BackButtonController.Reset();
            
            // Boosts are always off for an extra stage, and the played quest id carries over from
            // the quest that led into it.
            QuestInfo info = MakeQuestInfo(res, _SelectArea.quest_id, _SelectArea.area_number, _SelectSpecialId, _SelectQuest.quest_type, null, false, false, false, _PlayedQuest.quest_id);
            if (info.BattlePhases.Count < 1) {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(999);
                while (main.ErrorDialogState) {
                    yield return 0;
                }
                yield break;
            }

            PlayStatusManager.SaveQuestPlay(_SelectArea.quest_id, _SelectArea.area_number);

            // Unlike QuestSceneStart, no stamina is deducted and the menu state is not changed
            // here.
            QuestInfoSave(info);
            main.SetWaitPanel(false);

            main.SetNowLodingPanel(true);

            // The finished quest's scene is destroyed first; the one-frame yield lets Unity
            // complete the destruction before a new host object with the same name is created.
            if (_QuestTop != null) {
                _QuestTop.Destroy();
                Destroy(_QuestTop.gameObject);
                _QuestTop = null;
            }
            yield return 0;

            GameObject tempObj = new GameObject(TEMP_OBJECT);
            _QuestTop = tempObj.AddComponent<QuestSceneTop>();
            yield return StartCoroutine(_QuestTop.Load(_SelectQuest.background_id));
            yield return StartCoroutine(_QuestTop.Init(info, this));
            _QuestTop.Hide();
            
            main.SetNowLodingPanel(false);

            _QuestTop.QuestStart();
        }

        /// <summary>
        /// 終了.
        /// </summary>
        /// <param name="info">クエスト情報</param>
        public void EndQuest(QuestInfo info)
        {
            // Called when play ends; the server round-trip runs in CoEndQuest.
            StartCoroutine(CoEndQuest(info));
        }

        /// <summary>
        /// 終了.
        /// </summary>
        /// <param name="questInfo">クエスト情報</param>
        private IEnumerator CoEndQuest(QuestInfo questInfo)
        {
            // The wait panel stays up until the clear branch, the non-clear branch or the error
            // branch turns it off.
            main.SetWaitPanel(true);

            // The totalled battle record is always sent; the condition results are serialised only
            // when present and are otherwise sent as null.
            string recordJson = JsonMapper.ToJson(questInfo.TotalRecord());
            string conditionJson = null;
            if (questInfo.resultCondtion != null) {
                conditionJson = JsonMapper.ToJson(questInfo.resultCondtion);
            }

            int code = -1;
            Sollavo.Lib.Web.Response.Quest.ClearResponse res = null;
            // The HP boost is reported only when it was both chosen and actually used; the AP and
            // SC flags are sent as chosen.
            yield return StartCoroutine(
                Sollavo.Lib.Web.Api.Quest.Clear.Call(
                    (int c, Sollavo.Lib.Web.Response.Quest.ClearResponse r) => {
                        code = c;
                        res = r;
                    },
                    questInfo.QuestId,
                    questInfo.AreaNumber,
                    questInfo.Round,
                    recordJson,
                    questInfo.boostHp && questInfo.usedBoostHp,
                    questInfo.boostAp,
                    questInfo.boostSc,
                    conditionJson
                )
            );

            // A clear means every battle phase was passed: with 3 battle phases, Round 3 clears
            // and Round 2 does not.
            if (code == 0) {
                // クエストを終了する.
                bool isClear = questInfo.Round >= questInfo.BattlePhases.Count;

                if (isClear) {
                    // Started without waiting; ProcQuestClear turns off the wait panel itself
                    // before the reward dialog animates.
                    StartCoroutine(ProcQuestClear(res, questInfo));
                } else {
                    main.SetWaitPanel(false);

                    // Not cleared: the scene is torn down and the player goes back to a selection
                    // screen without reward dialogs.
                    EndQuestAfter();
                    StartCoroutine(BackMainScene());
                }
            } else {
                // エラー発生.
                main.SetWaitPanel(false);

                // After the error dialog closes, the same teardown and return path runs.
                main.SetErrorDialog(code);
                while (main.ErrorDialogState) {
                    yield return 0;
                }

                EndQuestAfter();
                StartCoroutine(BackMainScene());
            }
        }

        private IEnumerator ProcQuestClear(Sollavo.Lib.Web.Response.Quest.ClearResponse response, QuestInfo questInfo)
        {
            // Only the first response in a chain is kept, so first-clear flags from an earlier
            // stage survive its extra stages.
            if (_FirstClearResponse == null) {
                _FirstClearResponse = response;
            }

            if (ClearQuestId < 0) {
                ClearQuestId = questInfo.QuestId;
            }
            if (ClearAreaNumber < 0) {
                ClearAreaNumber = questInfo.AreaNumber;
            }

            // Clear status is stored locally before any dialog. Each condition marked true has its
            // key parsed as an int and recorded; a non-numeric key would make int.Parse throw.
            PlayStatusManager.SaveQuestClear(questInfo.QuestId, questInfo.AreaNumber);

            if (questInfo.resultCondtion != null) {
                foreach (KeyValuePair<string, bool> pair in questInfo.resultCondtion) {
                    if (pair.Value) {
                        PlayStatusManager.SetAreaConditionStatus(questInfo.QuestId, questInfo.AreaNumber, int.Parse(pair.Key));
                    }
                }
            }

            // ・・ワンクッションおく
            yield return 0;

            // GooglePlayGameService側にクリア情報を流す.
            this.SaveGooglePlayGame(questInfo);
            
            // エリアクリア報酬演出
            Action<Action> showAreaClearReward = (callback) => {
                // With no completed entries the step skips straight to the next callback.
                if (response.complete.Count > 0) {
                    AreaClearResult.Instance().Play(response.complete, callback);
                } else {
                    callback();
                }
            };

            // マラソンコイン報酬
            Action<Action> showMarathonCoinReward = (callback) => {
                MasterDBMarathon.Row marathon = null;
                Sollavo.Lib.Web.ResponseSub.Quest.QuestReward marathonCurrencyReward = null;

                // Drop currencies of type 8 are folded into the first such reward by adding
                // amounts, so drops of 10 and 5 show as one reward of 15. The marathon row comes
                // from the last matching currency.
                foreach (var currencyReward in response.dropCurrency) {
                    var currency = MasterDB.GetCurrencyById((int)currencyReward.reward_id);
                    if (currency.currency_type == 8) {
                        marathon = MasterDBMarathon.GetByCurrency(currency);
                        if (marathonCurrencyReward == null) {
                            marathonCurrencyReward = currencyReward;
                        } else {
                            marathonCurrencyReward.reward_amount += currencyReward.reward_amount;
                        }
                    }
                }

                // The coin dialog appears only when a matching marathon row was found; otherwise
                // the chain continues.
                if (marathon != null) {
                    Sollavo.Game.BattleResult.EventCoinGet.Instance().Play(marathonCurrencyReward, callback);
                } else {
                    callback();
                }
            };

            // クリア条件報酬
            var mastrCondition = MasterDBQuestCondition.GetByKey(questInfo.QuestId + "-" + questInfo.AreaNumber);
            // Condition results are looked up with the key "questId-areaNumber", such as "12-3";
            // with no master row the step is skipped.
            Action<Action> showCondition = (callback) => {
                if (mastrCondition != null) {
                    Sollavo.Game.BattleResult.ConditionResult.Instance().Play(mastrCondition, callback);
                } else {
                    callback();
                }
            };

            // ドロップ報酬ダイアログを表示
            RewardResult dialog = RewardResult.ShowResultDialog(null);
            // The drop dialog gets cards, experience and currencies assembled by
            // MakeRewardResultInfo.
            RewardResultInfo info = MakeRewardResultInfo(response);
            dialog.SetRewardInfo(info);
            // When the drop dialog ends, the steps run in a fixed order: conditions, area clear
            // rewards, marathon coins, then EndWin. Each step starts the next through its
            // callback, so a step that never calls back stops the chain.
            dialog.SetEndAction(() => {
                showCondition(() => {
                    showAreaClearReward(() => {
                        showMarathonCoinReward(() => {
                            EndWin(response);
                        });
                    });
                });
            });
            // The wait panel is hidden only once the dialog is ready to animate.
            main.SetWaitPanel(false);
            dialog.StartAnimation();
        }

        /// <summary>
        /// Reports clear achievements to the game service controller. On iPhone the controller is
        /// never fetched, so the method logs a warning and returns.
        /// </summary>
        private void SaveGooglePlayGame(QuestInfo questInfo)
        {
            GooglePlayServiceController gpsc = null;
            if (Application.platform != RuntimePlatform.IPhonePlayer) {
                gpsc = GooglePlayServiceController.instance;
            }
            if (gpsc == null) {
                DebugTool.LogWarning("GooglePlayGame のコンポーネントが取得できていません。確認してください。");
                return;
            }

            // ストリートクリア.
            CSV.QuestData quest = MasterDBQuest.GetQuest(questInfo.QuestId);
            if (quest != null) {
                // Street clears are reported only for arcade quests.
                if (QuestUtil.IsArcade(quest.quest_type)) {
                    gpsc.StreetClear(questInfo.QuestId, questInfo.AreaNumber);
                }
            }

            // キャラ使用.
            List<CharacterInfo> charaList = Sollavo.Lib.Battle.Util.GetUserCharacterInfoList(UserData.getUseDeck(), quest.quest_type);
            List<int> ids = new List<int>();
            bool isFirst = true;
            // The first character in the deck list is skipped; the character types of all others
            // are reported together.
            foreach (CharacterInfo chara in charaList) {
                if (isFirst) {
                    isFirst = false;
                    continue;
                }
                ids.Add(chara.characterType);
            }
            gpsc.CharacterClear(ids);

            // SC使用.
            foreach (BattleInfo2.BattleRecord record in questInfo.BattleRecords) {
                // At most one SC finish is reported, however many battles ended with one.
                if (record.ScFinish) {
                    gpsc.SCFinish();
                    break;
                }
            }

            // ノーダメ.
            bool isNoDamage = true;
            // Only the first user's damage list is checked; any positive value cancels the
            // no-damage report, and an empty list counts as no damage.
            foreach (int val in questInfo.BattleResult.Users[0].Damage) {
                if (val > 0) {
                    isNoDamage = false;
                    break;
                }
            }
            if (isNoDamage) {
                gpsc.NoDamage();
            }
        }

        /// <summary>
        /// renameするな！
        /// グローバル変数のMakeRewardResultInfoかち合うから！
        /// </summary>
        private RewardResultInfo MakeRewardResultInfo(Sollavo.Lib.Web.Response.Quest.ClearResponse res)
        {
            // Collects every reward the clear response carries into one object for the drop
            // dialog.
            var info = new RewardResultInfo();

            var rewardCardList = new List<CardInfo>();
            // Each dropped card reward is resolved through the reward card master into card id,
            // level and rank.
            foreach (Sollavo.Lib.Web.ResponseSub.Quest.QuestReward reward in res.dropCard) {
                MasterDB.RewardCard rewardCard = MasterDB.GetRewardCardById(reward.reward_id);
                CardInfo card = MasterDBUtil.MakeCardInfo(rewardCard.card_id, rewardCard.card_level, rewardCard.rank);
                rewardCardList.Add(card);
            }
            info.SetRewardCardList(rewardCardList);
            info.SetBeforeExp(res.beforeExp);
            info.SetExp(res.exp);
            // Coin and FP come from their own response fields; dropped currencies whose id has no
            // master row are skipped.
            info.AddCurrency((int)Sollavo.Def.CURRENCY_TYPE.COIN, res.zenny);
            info.AddCurrency((int)Sollavo.Def.CURRENCY_TYPE.FP, res.fp);

            foreach (Sollavo.Lib.Web.ResponseSub.Quest.QuestReward reward in res.dropCurrency) {
                MasterDB.Currency current = MasterDB.GetCurrencyById((int)reward.reward_id);
                if (current == null) {
                    continue;
                }
                info.AddCurrency((int)reward.reward_id, reward.reward_amount);
            }


            return info;
        }

        /// <summary>
        /// 負けた場合処理.
        /// </summary>
        private void EndLose(Sollavo.Lib.Web.Response.Quest.ClearResponse response)
        {
            QuestInfoReset();
            EndQuestAfter();
            StartCoroutine(BackMainScene());
        }

        /// <summary>
        /// 勝利した場合処理.
        /// </summary>
        private void EndWin(Sollavo.Lib.Web.Response.Quest.ClearResponse response)
        {
            // An extra stage is offered only when esId and esType are non-zero and both master
            // rows exist; the confirmation runs on the still-alive quest scene. Otherwise the
            // normal reset, teardown and return run.
            CSV.QuestData nextQuest = MasterDBQuest.GetQuest(response.esQuestId);
            CSV.QuestAreaData nextArea = MasterDBArea.GetArea(response.esQuestId, response.esAreaNumber);
            if (response.esId != 0 && response.esType != 0 && nextQuest != null && nextArea != null) {
                _QuestTop.ShowExtraStageConfirm(nextQuest, nextArea, response.esId, response.esType, response.questKey);
            } else {
                QuestInfoReset();
                EndQuestAfter();
                StartCoroutine(BackMainScene());
            }
        }

        private IEnumerator BackMainScene()
        {
            // The loading panel stays up while user data is refreshed and is hidden by whichever
            // selection screen opens next.
            main.SetNowLodingPanel(true);
            
            // user情報
            Sollavo.Lib.Web.Api.User.Request.GetUserData(
                new Sollavo.Lib.Web.Api.User.Data.Type[] {
                    Sollavo.Lib.Web.Api.User.Data.Type.Self, 
                    Sollavo.Lib.Web.Api.User.Data.Type.CardList, 
                    Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList, 
                    Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList,
                });
            // Polls once per frame until the user-data request finishes.
            while (WebUtil.WaitCheck(true)) {
                yield return 0;
            }
            int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
            // A failed refresh forces the title-screen dialog, and no selection screen is opened.
            if (code != 0) {
                WebUtil.SetWaitPanel(false);
                main.SetForseMoveToTitleDialog();
                while (main.ErrorDialogState) {
                    yield return 0;
                }
                yield break;
            }
            
            main.StatusUpdate();
            WebUtil.SetWaitPanel(false);

            // クエストのタイプごと選択画面に戻る
            if (QuestUtil.IsArcade(_PlayedQuest.quest_type)) {
                // The next street is taken to be the following quest id, so quest 5 checks quest
                // 6.
                int currentQuestId = _PlayedQuest.quest_id;
                int nextQuestId = currentQuestId + 1;
                CSV.QuestData nextQuest = MasterDBQuest.GetQuest(nextQuestId);
                bool isClearQuest = PlayStatusManager.IsClearQuest(currentQuestId);
                // First match wins: episode unlock effect, then next-street effect, then the plain
                // area list of the quest just played.
                if (IsFirstClear && isClearQuest && QuestUtil.IsPlayableEpisode()) {
                    // エピソード開放を伴うときの演出付きのストリート選択画面
                    ShowArcadeSelectAndNewChallenger();
                } else if (IsFirstClear && isClearQuest && nextQuest != null && PlayStatusManager.IsNewQuest(nextQuestId)) {
                    // 次のストリートを開放したときは、次のストリートの演出付きの、ストリート選択画面
                    ShowArcadeSelect(true);
                } else {
                    ShowAreaSelect(currentQuestId, _SelectSpecialId, true);
                }
            } else if (QuestUtil.IsSpecial(_PlayedQuest.quest_type)) {
                OnShowSpecialSelectByQuestType(QuestType.SPECIAL, true);

            } else if (QuestUtil.IsMarathon(_PlayedQuest.quest_type)) {
                // The marathon row is resolved from the user's current game event. The user
                // marathon data is fetched, the next episode is loaded if one exists, and the area
                // list is opened afterwards.
                var marathon = MasterDBMarathon.GetByGameEvent(MasterDBGameEvent.GetByGameEventId(Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.GameEventId));
                StartCoroutine(
                    MarathonHelper.CoGetUserMarathon(
                        marathon,
                        CoLoadMarathonNextEpisode(
                            marathon,
                            () => {
                                ShowAreaSelect(_PlayedQuest.quest_id, _SelectSpecialId, true);
                            }
                        )
                    )
                );

            } else if (QuestUtil.IsTower(_PlayedQuest.quest_type)) {
                OnShowSpecialSelectByQuestType(QuestType.TOWER, true);

            } else if (QuestUtil.IsEpisode(_PlayedQuest.quest_type)) {
                ShowArcadeSelect(true);
            } else {
                // Any quest type not matched above returns to the special selection list.
                OnShowSpecialSelectByQuestType(QuestType.SPECIAL, true);
            }
        }

        /// <summary>
        /// Loads the next marathon episode when one exists, on main's object, and calls callback in
        /// both cases.
        /// </summary>
        private IEnumerator CoLoadMarathonNextEpisode(MasterDBMarathon.Row marathon, Action callback)
        {
            if (Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.ExistsNextEpisode()) {
                yield return main.mainObj.StartCoroutine(
                    MarathonHelper.CoLoadEpisode(
                        marathon,
                        Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.NextEpisodeOrder,
                        Sollavo.Lib.Web.Api.Marathon.Response.userMarathon
                    )
                );
            }
            callback();
        }

        /// <summary>
        /// クエスト終了時の処理
        /// </summary>
        private void EndQuestAfter()
        {
            // Tears down the quest scene host if one exists.
            if (_QuestTop != null) {
                _QuestTop.Destroy();
                Destroy(_QuestTop.gameObject);
                _QuestTop = null;
            }

            if (_FirstClearResponse != null) {
                // Any positive value counts as true; the stored response is then dropped so the
                // next chain starts fresh.
                IsFirstClear = _FirstClearResponse.isFirstClear > 0 ? true : false;
                IsFirstComplete = _FirstClearResponse.isFirstComp > 0 ? true : false;
                _FirstClearResponse = null;
            }

            // Shows the common menu again after it was hidden at quest start.
            main.objectPanelMenu00Common.SetActive(true);
        }

        /// <summary>
        /// Must run before any selection screen opens: it creates the list helpers and wires the
        /// street and tower buttons by method name, so renaming those handlers breaks the buttons.
        /// </summary>
        public void Init()
        {
            this._StreetList = new StreetList(this);
            this._AreaList = new AreaList(this);
            GameObject obj = main.objectPanelMenu10Quest.transform.Find("offset_Panel/Button_3parts/GridItem01/Button01Street").gameObject;
            UIButtonMessage bm = obj.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "OnShowArcadeSelect";

            obj = main.objectPanelMenu10Quest.transform.Find("offset_Panel/Button_3parts/GridItem02/Button02Tower").gameObject;
            bm = obj.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "OnShowSpecialSelect";

            // Starts with no pending clear target.
            ClearQuestId = -1;
            ClearAreaNumber = -1;

            // 共通ラベル設定
            SetCommonLabels();
        }

        /// <summary>
        /// QuestStateイベント発生
        /// </summary>
        public void MainStateChage(QuestState state, bool isChangeSound = true)
        {
            // Sets main's global state fields and rebuilds the menu; the sound change follows
            // isChangeSound.
            main.state = 1;
            main.street_state = (int)state;

            main.mainObj.MenuReset(isChangeSound, false);
        }

        public void QuestInfoReset()
        {
            // An empty string marks that no quest is saved; QuestInfoRestore returns null for it.
            PlayerPrefsManager.SetString(PREF_PREFIX + PREF_KEY_SAVE, string.Empty);
            PlayerPrefsManager.Save();
        }

        public void QuestInfoSave(QuestInfo info)
        {
            if (info == null) {
                return;
            }
            // The info is stored as JSON passed through PrefsDes.Encrypt; an empty result writes
            // nothing, so any earlier saved value stays.
            string json = JsonMapper.ToJson(info);
            string val = PrefsDes.Encrypt(json, System.Text.Encoding.UTF8);
            if (val.Length == 0) {
                return;
            }
            PlayerPrefsManager.SetString(PREF_PREFIX + PREF_KEY_SAVE, val);
            PlayerPrefsManager.Save();
        }

        public QuestInfo QuestInfoRestore()
        {
            // Returns null when nothing is stored or when decryption gives an empty string;
            // otherwise the JSON is mapped back into a QuestInfo.
            string val = PlayerPrefsManager.GetString(PREF_PREFIX + PREF_KEY_SAVE);
            if (val.Length == 0) {
                return null;
            }
            string json = PrefsDes.Decrypt(val, System.Text.Encoding.UTF8);
            if (json.Length == 0) {
                return null;
            }
            QuestInfo info = JsonMapper.ToObject<QuestInfo>(json);
            return info;
        }

        public void HelperRankingTitleSave(WebUtil.HelperInfo helper)
        {
            if (helper == null) {
                return;
            }

            // Only the title ids are kept; a null helper saves nothing.
            TitleInfo info = new TitleInfo();
            info.titles = new List<int>();
            foreach (Sollavo.Lib.Web.Api.RankingTitle.RankingTitle title in helper.rankingTitles) {
                info.titles.Add(title.rankingTitleId);
            }

            PlayerPrefsManager.SetString(PREF_PREFIX + PREF_KEY_FRIND_TITLES, JsonMapper.ToJson(info));
            PlayerPrefsManager.Save();
        }

        public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> HelperRankingTitleRestore()
        {
            // Rebuilds title objects that carry only their id; an empty preference gives an empty
            // list.
            List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> titles = new List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle>();

            string data = PlayerPrefsManager.GetString(PREF_PREFIX + PREF_KEY_FRIND_TITLES);
            if (data.Length > 0) {
                TitleInfo info = JsonMapper.ToObject<TitleInfo>(data);
                foreach (int id in info.titles) {
                    Sollavo.Lib.Web.Api.RankingTitle.RankingTitle title = new Sollavo.Lib.Web.Api.RankingTitle.RankingTitle();
                    title.rankingTitleId = id;
                    titles.Add(title);
                }
            }

            return titles;
        }

        public void HelperRankingTitleReset()
        {
            // Empty string is treated as "no titles" by HelperRankingTitleRestore.
            PlayerPrefsManager.SetString(PREF_PREFIX + PREF_KEY_FRIND_TITLES, string.Empty);
            PlayerPrefsManager.Save();
        }

        /// <summary>
        /// Resumes a saved quest without a begin call or stamina deduction, rebuilding the scene
        /// from the stored info.
        /// </summary>
        public IEnumerator QuestReStart(QuestInfo info)
        {
            //state変更
            MainStateChage(QuestState.PLAY);
            main.SetNowLodingPanel(true);

            // Fills the selected quest and area from the saved ids only where they are still null.
            ResetSelectedQuest(info.SpecialId, info.QuestId, info.AreaNumber);

            // A positive played id that differs from the selected quest is looked up, so an extra
            // stage reached from quest 5 returns to quest 5's screen; otherwise the selected quest
            // is used.
            if (0 < info.PlayedQuestId && info.PlayedQuestId != _SelectQuest.quest_id) {
                _PlayedQuest = MasterDBQuest.GetQuest(info.PlayedQuestId);
            } else {
                _PlayedQuest = _SelectQuest;
            }

            GameObject tempObj = new GameObject(TEMP_OBJECT);
            _QuestTop = tempObj.AddComponent<QuestSceneTop>();

            yield return StartCoroutine(_QuestTop.Load(_SelectQuest.background_id));
            yield return StartCoroutine(_QuestTop.Init(info, this));

            _QuestTop.Hide();
            // Matches QuestSceneStart: the common menu is hidden before play starts.
            main.objectPanelMenu00Common.SetActive(false);
            main.SetNowLodingPanel(false);

            _QuestTop.QuestStart();
        }

        /// <summary>
        /// Always sets the special id but never replaces a quest or area that is already selected,
        /// even when the ids passed differ.
        /// </summary>
        private void ResetSelectedQuest(int special_id, int quest_id, int area_number)
        {
            _SelectSpecialId = special_id;

            if (_SelectQuest == null) {
                _SelectQuest = MasterDBQuest.GetQuest(quest_id);
            }

            if (_SelectArea == null) {
                _SelectArea = MasterDBArea.GetArea(quest_id, area_number);
            }
        }
    }
}
