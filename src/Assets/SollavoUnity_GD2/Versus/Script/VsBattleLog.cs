/*
 * Drives the versus battle-log window: a list of attack and defence entries fetched from a web
 * API, and a detail view of one battle's two teams. Button callbacks check _State and start
 * coroutines. ShowDefaultLogList fetches data through GetBattleLogInfo, rebuilds the list items in
 * SetupLogList and only then moves to LOG_LIST. Each view change runs through SwitchObjectToRight
 * or SwitchObjectToLeft, which slide one Animation in and another out while _State is ANIMATION,
 * so callbacks pressed mid-slide are ignored. _ApiResponse is shared: list items are built from
 * it, and a tapped item is mapped back to it by an index parsed from its object name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib;
using Sollavo.Lib.Battle;

namespace EvleRex
{
    /// <summary>
    /// The public fields are wired in the inspector; Panels and Labels are indexed by the enums
    /// below, so their list order is part of how this class works.
    /// </summary>
    public class VsBattleLog : MonoBehaviour
    {
        /// <summary>
        /// フレームレイトを落とさないための，
        /// １フレームごとに割ける最大処理時間
        /// </summary>
        const float MAX_PROCESS_TIME = (0.1f);
        /// <summary>
        /// Names each list item so OnButtonBattleLogListItem can recover it. The first field is the
        /// list number (0 attack, 1 defence) and the second is the index into attacks or defences,
        /// e.g. list 1, index 3 gives Item_01_0003. The parser reads characters 5–6 and 8–11, so
        /// this layout must not change.
        /// </summary>
        const string FORMAT_LIST_ITEM_NAME = "Item_{0:00}_{1:0000}";

        /// <summary>
        /// Clip names passed to Animation.Play and IsPlaying; each sliding object's Animation
        /// component must hold clips with exactly these names.
        /// </summary>
        const string ANIME_LABEL_LEFT_SLIDE_IN = "SlideInAndFaidIn_Left";
        const string ANIME_LABEL_LEFT_SLIDE_OUT = "SlideOutAndFadeOut_Left";

        const string ANIME_LABEL_RIGHT_SLIDE_IN = "SlideInAndFaidIn_Right";
        const string ANIME_LABEL_RIGHT_SLIDE_OUT = "SlideOutAndFadeOut_Right";

        /// <summary>
        /// Parent of the whole window; shown after the list is built and hidden on close.
        /// </summary>
        public GameObject RootObject;
        /// <summary>
        /// Indexed by PANEL_LABEL, so entry 0 is the log list, 1 the player detail and 2 the
        /// background.
        /// </summary>
        public List<GameObject> Panels;

        /// <summary>
        /// Cloned once per battle-log entry by CreateListItem.
        /// </summary>
        public VsBattleLogListItem ListItemPrefab;

        /// <summary>
        /// Animations on the attack and defence list containers; SwitchAttack and SwitchDefence
        /// slide one in while the other slides out.
        /// </summary>
        public Animation AttackLogAnimation;
        public Animation DefenceLogAnimation;

        /// <summary>
        /// Detail-view panes; which side of the BattleLogInfo each shows depends on whether the
        /// tapped entry came from the attack or the defence list.
        /// </summary>
        public VsBattleLogTeamProfile OtherTeamProfile;
        public VsBattleLogTeamProfile MyselfTeamProfile;

        /// <summary>
        /// Parents of the list items; SetupLogList clears and refills them, and Reposition lays
        /// them out.
        /// </summary>
        public UITable AttackLogUITable;
        public UITable DefenceLogUITable;

        /// <summary>
        /// Scroll areas of the two lists; each new item's drag contents point at the matching one,
        /// so dragging an item scrolls its own list.
        /// </summary>
        public UIDraggablePanel AttackLogUIDraggablePanel;
        public UIDraggablePanel DefenceLogUIDraggablePanel;

        /// <summary>
        /// ラベルたち
        /// マニュアルで設定してください
        /// </summary>
        public List<UILabel> Labels;
        /// <summary>
        /// ラベルの配列の順序のための列挙体
        /// 触らないでください．
        /// </summary>
        enum LABELS
        {
            /// <summary>
            /// Used only as indexes into Labels in Init, so Labels needs at least four entries in
            /// this order.
            /// </summary>
            ATTACK,
            DEFENCE,
            OTHER,
            MYSELF
        }

        /// <summary>
        /// Indexes into Panels; SetupLogList also writes LOG_LIST and LOG_LIST + 1 into item names
        /// as list numbers 0 and 1.
        /// </summary>
        enum PANEL_LABEL
        {
            LOG_LIST,
            PLAYER_DETAIL,
            BACKGROUND
        }

        //他プレイヤーの情報
        Sollavo.Lib.Web.Api.Versus.BattleLog.Response _ApiResponse;
        //情報取得のエラーコード（後々必要になると思われる）
        int _ApiCode;

         //バトルログ情報取得API を呼ぶかのフラグ
        bool _NeedApiCall;

        /// <summary>
        /// NONE means closed, LOG_LIST and PLAYER_DETAIL are the two views, and ANIMATION blocks
        /// every callback while a slide coroutine runs.
        /// </summary>
        enum STATE
        {
            NONE,
            LOG_LIST,
            PLAYER_DETAIL,
            ANIMATION,
        };
        /// <summary>
        /// Each public callback returns early unless _State holds the view that callback belongs
        /// to.
        /// </summary>
        STATE _State;

        //攻撃表示かどうか
        //true -> 攻撃
        //false  -> 防御
        bool _IsAttack;
        /// <summary>
        /// True while the opponent profile is the visible detail pane and false while the player's
        /// own is; SwitchOther and SwitchMySelf return early when already on their side.
        /// </summary>
        bool _IsOther;


        //=====================================================

        void Start()
        {
            // Label texts and state are set once, at start; reopening the window later does not
            // call Init again.
            Init();
        }
        void Update()
        {
        }


        /// <summary>
        /// 初期化処理です
        /// </summary>
        void Init()
        {
            // With no response, no list can be built until GetBattleLogInfo fills it.
            _ApiResponse = null;
            _ApiCode = 0;

            _NeedApiCall = true;

            _State = STATE.NONE;

            // Texts come from MasterMessage by key; each assignment needs Labels to have an entry
            // at the enum's index.
            Labels[(int)LABELS.ATTACK].text = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "BATTLE_LOG_LIST_ATTACK");

            Labels[(int)LABELS.DEFENCE].text = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "BATTLE_LOG_LIST_DEFENCE");

            Labels[(int)LABELS.OTHER].text = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "BATTLE_LOG_DETAIL_OTHER");

            Labels[(int)LABELS.MYSELF].text = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "BATTLE_LOG_DETAIL_MYSELF");
        }

        /// <summary>
        /// 見た目の状態を戻す処理
        /// 指定したラベルのオブジェクトの表示を切り替えます
        /// </summary>
        /// <param name="label"></param>
        void SetPanel(PANEL_LABEL label, bool active)
        {
            // active true shows the panel and false hides it; label must be a valid index into
            // Panels.
            Panels[(int)label].SetActive(active);
        }

        /// <summary>
        /// 見た目の状態を戻す処理
        /// 全てのオブジェクトを非表示にします
        /// </summary>
        void AllPanelDisactive()
        {
            // Hides every panel, background included, so the next open starts with all panels off
            // until ShowDefaultLogList turns the list and background back on.
            foreach (GameObject obj in Panels)
            {
                obj.SetActive(false);
            }
        }

        //=====================================================

        //=====================================================
        #region アニメーション＆API関連

        /// <summary>
        /// バトルログを取得する
        /// </summary>
        /// <returns></returns>
        IEnumerator GetBattleLogInfo()
        {
            // When no fresh call is wanted, _ApiResponse and _ApiCode keep whatever the last call
            // left.
            if (!_NeedApiCall)
            {
                yield break;
            }

            Sollavo.Lib.Web.Api.Versus.BattleLog.Request();

            // Yields one frame per check, so the UI keeps running while the request is pending.
            while (Sollavo.Lib.Web.Api.Base.WaitCheck(true))
            {
                yield return 0;
            }

            _ApiResponse = null;
            // Preset to a non-zero code so that, if parsing throws, ShowDefaultLogList sees a
            // failure and not a stale success.
            _ApiCode = 9999;
            try
            {
                // The returned value becomes _ApiCode and the ref argument receives the parsed
                // response; ShowDefaultLogList accepts only code 0 with a non-null response.
                _ApiCode = WebUtil.ResponseDataJson(ref _ApiResponse);
            }
            catch (System.Exception e)
            {
                // Only the message is logged; the exception goes no further, and the failure
                // reaches the caller through _ApiCode.
                DebugTool.LogError(e.Message);
            }
        }

        /// <summary>
        /// 右へスライドさせて表示切り替え処理
        /// </summary>
        /// <param name="inAnime"></param>
        /// <param name="outAnime"></param>
        /// <returns></returns>
        IEnumerator SwitchObjectToRight(Animation inAnime, Animation outAnime)
        {
            //表示にしときます
            inAnime.gameObject.SetActive(true);

            //アニメーションを再生します．
            inAnime.Play(ANIME_LABEL_RIGHT_SLIDE_IN);
            // Both clips start in the same frame, so the in and out slides run together. The
            // outgoing object is hidden as soon as its own clip ends, before the incoming clip
            // finishes.
            outAnime.Play(ANIME_LABEL_RIGHT_SLIDE_OUT);

            //右へ出てくアニメーションが終わるまで待機
            while (outAnime.IsPlaying(ANIME_LABEL_RIGHT_SLIDE_OUT))
            {
                yield return 0;
            }
            //右へ消えるアニメーションが終わったら，表示を消します．
            outAnime.gameObject.SetActive(false);

            //出てくるアニメーションが終わるまで待機
            while (inAnime.IsPlaying(ANIME_LABEL_RIGHT_SLIDE_IN))
            {
                yield return 0;
            }
        }

        /// <summary>
        /// 左へスライドさせて表示切り替え処理
        /// </summary>
        /// <param name="inAnime"></param>
        /// <param name="outAnime"></param>
        /// <returns></returns>
        IEnumerator SwitchObjectToLeft(Animation inAnime, Animation outAnime)
        {
            //表示にしときます
            inAnime.gameObject.SetActive(true);

            //アニメーションを再生します．
            inAnime.Play(ANIME_LABEL_LEFT_SLIDE_IN);
            outAnime.Play(ANIME_LABEL_LEFT_SLIDE_OUT);

            //左へ出てくアニメーションが終わるまで待機
            while (outAnime.IsPlaying(ANIME_LABEL_LEFT_SLIDE_OUT))
            {
                yield return 0;
            }
            //左へ消えるアニメーションが終わったら，表示を消します．
            outAnime.gameObject.SetActive(false);

            //右から出てくるアニメーションが終わるまで待機
            while (inAnime.IsPlaying(ANIME_LABEL_LEFT_SLIDE_IN))
            {
                yield return 0;
            }
        }

        /// <summary>
        /// バトルログ一覧に戻す
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchLogList()
        {
            // Valid only from the detail view; any other state, ANIMATION included, makes this a
            // no-op.
            if (_State != STATE.PLAYER_DETAIL)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            //右へスライドアウト
            Animation outAnime = Util.GetComponent<Animation>(Panels[(int)PANEL_LABEL.PLAYER_DETAIL], true);
            //左からスライドイン
            Animation inAnime = Util.GetComponent<Animation>(Panels[(int)PANEL_LABEL.LOG_LIST], true);

            //左から出てきて右に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToRight(inAnime, outAnime));

            //バトルログ表示中だよ
            _State = STATE.LOG_LIST;
        }

        /// <summary>
        /// バトルログの詳細に飛ばす
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchDetail()
        {
            // Valid only from the list view; any other state makes this a no-op.
            if (_State != STATE.LOG_LIST)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            //右からスライドイン
            Animation inAnime = Util.GetComponent<Animation>(Panels[(int)PANEL_LABEL.PLAYER_DETAIL], true);

            //左へスライドアウト
            Animation outAnime = Util.GetComponent<Animation>(Panels[(int)PANEL_LABEL.LOG_LIST], true);

            //右から出てきて左に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToLeft(inAnime, outAnime));

            //プレイヤー情報表示中だよ
            _State = STATE.PLAYER_DETAIL;
        }

        #endregion アニメーション＆API関連
        //=====================================================

        #region Button callbacks

        /// <summary>
        /// バトルログを一覧で表示します．
        /// </summary>
        public void OnButtonShowBattleLog()
        {
            //処理実施中は実行しません．
            if (_State == STATE.ANIMATION ||
                _State != STATE.NONE)
            {
                // Because ANIMATION is also not NONE, this guard passes only in the NONE state, so
                // the window opens only when it is closed.
                return;
            }

            //WEB-APIを呼び出します．
            _NeedApiCall = true;

            //一覧を表示します．
            StartCoroutine(ShowDefaultLogList());
        }

        /// <summary>
        /// バトルログのパネルを閉じます
        /// </summary>
        public void OnButtonCloseBattleLog()
        {
            //処理実施中は実行しません．
            //バトルログの一覧中じゃなかったら実行しません．
            if (_State == STATE.ANIMATION ||
                _State != STATE.LOG_LIST)
            {
                return;
            }

            // Paired with the SetTarget call at the end of ShowDefaultLogList.
            BackButtonController.Remove();

            AllPanelDisactive();

            // The root is hidden after the panels, so every panel is off for the next open. List
            // items stay in the tables until SetupLogList destroys them.
            RootObject.SetActive(false);

            // Back to NONE, so OnButtonShowBattleLog can open the window again.
            _State = STATE.NONE;
        }

        /// <summary>
        /// バトルログのリスト項目ボタンのDelegate
        /// </summary>
        /// <param name="msgSendObject">ボタンのオブジェクト</param>
        void OnButtonBattleLogListItem(GameObject msgSendObject)
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.LOG_LIST)
            {
                return;
            }

            // The button's parent carries the name given in SetupLogList, e.g. Item_01_0003, so
            // the button must be a direct child of the list-item root.
            string name = msgSendObject.transform.parent.gameObject.name;
            string indexStage = name.Substring(5, 2);
            string indexItem = name.Substring(8, 4);
            DebugTool.Log(name);
            DebugTool.Log(indexStage);
            DebugTool.Log(indexItem);

            // List number 0 means the attack list and any number above 0 the defence list; e.g.
            // Item_01_0003 selects defences[3].
            bool isAttack = (int.Parse(indexStage) > 0) ? false : true;
            int index = int.Parse(indexItem);
            if (isAttack)
            {
                StartCoroutine(ShowDefaultPlayerDetail(_ApiResponse.attacks[index], isAttack));
            }
            else
            {
                StartCoroutine(ShowDefaultPlayerDetail(_ApiResponse.defences[index], isAttack));
            }
        }

        /// <summary>
        /// Slides the defence list out and the attack list in; it is ignored unless the list view
        /// is idle. OnButtonBattleLogSwitchDefence does the reverse.
        /// </summary>
        public void OnButtonBattleLogSwitchAttack()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.LOG_LIST)
            {
                return;
            }

            StartCoroutine(SwitchAttack());
        }

        public void OnButtonBattleLogSwitchDefence()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.LOG_LIST)
            {
                return;
            }

            StartCoroutine(SwitchDefence());
        }

        /// <summary>
        /// Returns from the detail view to the list. The back target set by ShowDefaultPlayerDetail
        /// is removed before the slide starts.
        /// </summary>
        public void OnButtonBackFromPlayerDetail()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.PLAYER_DETAIL)
            {
                return;
            }
            BackButtonController.Remove();

            StartCoroutine(SwitchLogList());
        }

        public void OnButtonCloseFromPlayerDetail()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.PLAYER_DETAIL)
            {
                return;
            }

            BackButtonController.Remove();

            // Forcing LOG_LIST lets OnButtonCloseBattleLog pass its guard. That method then calls
            // Remove a second time, matching the SetTarget made when the list opened.
            _State = STATE.LOG_LIST;
            OnButtonCloseBattleLog();
        }

        /// <summary>
        /// Switches the detail view between the two team panes; this and the next callback work
        /// only while the detail view is idle.
        /// </summary>
        public void OnButtonBattleLogDetailSwitchOther()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.PLAYER_DETAIL)
            {
                return;
            }

            StartCoroutine(SwitchOther());
        }

        public void OnButtonBattleLogDetailSwitchMyself()
        {
            if (_State == STATE.ANIMATION ||
                _State != STATE.PLAYER_DETAIL)
            {
                return;
            }

            StartCoroutine(SwitchMySelf());
        }


        #endregion Button callbacks

        /// <summary>
        /// デフォルトのログリストを表示します．
        /// </summary>
        /// <returns></returns>
        IEnumerator ShowDefaultLogList()
        {
            // The wait panel stays up through the fetch and the item build, and both the error
            // path and the success path clear it.
            main.SetWaitPanel(true);

            //リストの内容をAPIで取得して書き換えます．
            yield return StartCoroutine(GetBattleLogInfo());
            // Goes on only with code 0 and a response; the empty branch means success needs
            // nothing extra here.
            if (_ApiCode == 0 &&
                _ApiResponse != null)
            {

            }
            else
            {
                //ログリスト情報取得APIのエラーです
                //エラーの内容は実際にはもっと色々あります．
                main.SetErrorDialog(203);
                main.SetWaitPanel(false);
                // _State stays NONE after a failure, so the open button works again.
                yield break;
            }

            // Items are built before the root is activated, so the window appears already filled.
            yield return StartCoroutine(SetupLogList());

            RootObject.SetActive(true);
            SetPanel(PANEL_LABEL.LOG_LIST, true);
            SetPanel(PANEL_LABEL.BACKGROUND, true);
            // A slide can leave the list panel moved and tinted, so its position and colour are
            // reset to the centre and white.
            Panels[(int)PANEL_LABEL.LOG_LIST].transform.localPosition = Vector3.zero;
            Util.GetComponent<UIInternalNode>(Panels[(int)PANEL_LABEL.LOG_LIST], true).nodeColor = Color.white;

            // Lays out the newly created items in both tables.
            AttackLogUITable.Reposition();
            DefenceLogUITable.Reposition();

            //1フレーム待たないとスクロールバー参照が反映されない
            yield return 0;

            // Resets each list's scroll amount to 0, 0 once the frame has passed.
            AttackLogUIDraggablePanel.SetDragAmount(0, 0, true);
            DefenceLogUIDraggablePanel.SetDragAmount(0, 0, true);

            AttackLogUIDraggablePanel.repositionClipping = true;
            DefenceLogUIDraggablePanel.repositionClipping = true;

            // Clears any vertical offset left from earlier scrolling while keeping x and z.
            AttackLogUIDraggablePanel.transform.localPosition = new Vector3(AttackLogUIDraggablePanel.transform.localPosition.x, 0, AttackLogUIDraggablePanel.transform.localPosition.z);
            DefenceLogUIDraggablePanel.transform.localPosition = new Vector3(DefenceLogUIDraggablePanel.transform.localPosition.x, 0, DefenceLogUIDraggablePanel.transform.localPosition.z);

            // The list always opens on attacks. SetupLogList left both containers visible, so the
            // defence one is hidden here.
            _IsAttack = true;
            DefenceLogAnimation.gameObject.SetActive(false);

            // While the list shows, the back button calls OnButtonCloseBattleLog by name, so that
            // method name must stay.
            BackButtonController.SetTarget(gameObject, "OnButtonCloseBattleLog");

            // Set last, so the list callbacks stay ignored until setup has finished.
            _State = STATE.LOG_LIST;

            main.SetWaitPanel(false);
        }

        /// <summary>
        /// 取得したJSONのログ情報を基にリスト表示用オブジェクトを生成し
        /// リスト情報を更新します．
        /// </summary>
        /// <returns></returns>
        IEnumerator SetupLogList()
        {
            //諸々の時間を内部に保持
            float waitTime = 0;

            //リストデータをクリアする
            foreach (Transform tran in AttackLogUITable.transform)
            {
                // Destroy takes effect at the end of the frame, so enumerating the transform while
                // destroying its children does not skip any.
                Destroy(tran.gameObject);
            }

            foreach (Transform tran in DefenceLogUITable.transform)
            {
                Destroy(tran.gameObject);
            }

            //１フレームの経過時間を加算
            waitTime += Time.deltaTime;
            //一フレームにかける時間が０秒にならないように設定した値を超えたら、処理を切る
            if (MAX_PROCESS_TIME < waitTime)
            {
                yield return 0;
            }
            else
            {
                // waitTime is cleared whenever it stays at or below MAX_PROCESS_TIME, so a frame
                // is yielded only when the sum passes 0.1 s. For example, a 0.016 s deltaTime
                // gives 0.016, which resets to 0, and the work goes on in the same frame.
                waitTime = 0.0f;
            }

            int itemIndex = 0;
            // Attack entries are numbered from 0 in API order; OnButtonBattleLogListItem uses that
            // number to index attacks.
            foreach (Sollavo.Lib.Web.Api.Versus.BattleLogInfo info in _ApiResponse.attacks)
            {
                VsBattleLogListItem listItem = CreateListItem(info, true);

                waitTime += Time.deltaTime;
                //一フレームにかける時間が０秒にならないように設定した値を超えたら、処理を切る
                if (MAX_PROCESS_TIME < waitTime)
                {
                    yield return 0;
                }
                else
                {
                    waitTime = 0.0f;
                }

                //リストに入れる
                listItem.gameObject.name = string.Format(FORMAT_LIST_ITEM_NAME, (int)PANEL_LABEL.LOG_LIST, itemIndex);
                itemIndex++;
            }

            // Numbering restarts at 0 for defences; list number 1 keeps their names apart from the
            // attack items.
            itemIndex = 0;
            foreach (Sollavo.Lib.Web.Api.Versus.BattleLogInfo info in _ApiResponse.defences)
            {
                VsBattleLogListItem listItem = CreateListItem(info, false);

                waitTime += Time.deltaTime;
                //一フレームにかける時間が０秒にならないように設定した値を超えたら、処理を切る
                if (MAX_PROCESS_TIME < waitTime)
                {
                    yield return 0;
                }
                else
                {
                    waitTime = 0.0f;
                }

                //リストに入れる
                listItem.gameObject.name = string.Format(FORMAT_LIST_ITEM_NAME, (int)(PANEL_LABEL.LOG_LIST + 1), itemIndex);
                itemIndex++;
            }

            // Both containers are shown, centred and set to white, undoing any earlier slide;
            // ShowDefaultLogList then hides the defence one.
            AttackLogAnimation.gameObject.SetActive(true);
            DefenceLogAnimation.gameObject.SetActive(true);
            AttackLogAnimation.transform.localPosition = Vector3.zero;
            DefenceLogAnimation.transform.localPosition = Vector3.zero;
            Util.GetComponent<UIInternalNode>(AttackLogAnimation.gameObject, true).nodeColor = Color.white;
            Util.GetComponent<UIInternalNode>(DefenceLogAnimation.gameObject, true).nodeColor = Color.white;

            waitTime += Time.deltaTime;
            //一フレームにかける時間が０秒にならないように設定した値を超えたら、処理を切る
            if (MAX_PROCESS_TIME < waitTime)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Clones the prefab, hangs it under the attack or defence table and binds its drag
        /// contents to that table's scroll panel.
        /// </summary>
        VsBattleLogListItem CreateListItem(Sollavo.Lib.Web.Api.Versus.BattleLogInfo battleLogInfo, bool isAttackLog)
        {
            VsBattleLogListItem item = Util.Instantiate<VsBattleLogListItem>(ListItemPrefab);
            if (isAttackLog)
            {
                item.transform.parent = AttackLogUITable.transform;
                item.UIDragPanelContents.draggablePanel = AttackLogUIDraggablePanel;
            }
            else
            {
                item.transform.parent = DefenceLogUITable.transform;
                item.UIDragPanelContents.draggablePanel = DefenceLogUIDraggablePanel;
            }
            // Local position and scale are reset after parenting, so the clone sits at the table
            // origin at unit scale until Reposition lays it out.
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            // isAttackLog decides which side of battleLogInfo the item shows and which id is
            // tested for the win.
            item.Initialize(battleLogInfo, isAttackLog);

            //まだ弄っていないので表示しておく
            item.gameObject.SetActive(true);

            return item;
        }

        /// <summary>
        /// 左から攻撃バトルログを表示する
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchAttack()
        {
            // Already on attacks: no slide happens and _State is left as it is.
            if (_IsAttack == true)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            // The defence list leaves to the right while the attack list comes in; SwitchDefence
            // mirrors this to the left.
            Animation outAnime = DefenceLogAnimation;
            Animation inAnime = AttackLogAnimation;

            //左から出てきて右に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToRight(inAnime, outAnime));

            //バトルログ表示中だよ
            _State = STATE.LOG_LIST;

            // _IsAttack flips only after the slide completes, so the next switch sees the final
            // side.
            _IsAttack = true;
        }

        /// <summary>
        /// 右から防御バトルログを表示する
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchDefence()
        {
            if (_IsAttack == false)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            Animation outAnime = AttackLogAnimation;
            Animation inAnime = DefenceLogAnimation;

            //右から出てきて左に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToLeft(inAnime, outAnime));

            //バトルログ表示中だよ
            _State = STATE.LOG_LIST;

            _IsAttack = false;
        }

        /// <summary>
        /// For an attack entry, the opponent pane shows adversary and the own pane shows user; for
        /// a defence entry the two are swapped.
        /// </summary>
        IEnumerator ShowDefaultPlayerDetail(Sollavo.Lib.Web.Api.Versus.BattleLogInfo battleLogInfo, bool isAttack)
        {
            if (isAttack)
            {
                OtherTeamProfile.Initialize(battleLogInfo.adversary);
                MyselfTeamProfile.Initialize(battleLogInfo.user);
            }
            else
            {
                OtherTeamProfile.Initialize(battleLogInfo.user);
                MyselfTeamProfile.Initialize(battleLogInfo.adversary);
            }

            // Only the opponent pane is reset and shown, so the detail view always opens on it;
            // _IsOther is set to match once the slide ends.
            OtherTeamProfile.transform.localPosition = Vector3.zero;
            Util.GetComponent<UIInternalNode>(OtherTeamProfile.gameObject, true).nodeColor = Color.white;

            OtherTeamProfile.gameObject.SetActive(true);
            MyselfTeamProfile.gameObject.SetActive(false);

            // SwitchDetail does nothing unless _State is LOG_LIST, which OnButtonBattleLogListItem
            // has already checked.
            yield return StartCoroutine(SwitchDetail());

            // Set after the slide, so the back button reaches OnButtonBackFromPlayerDetail only
            // once the detail view is shown.
            BackButtonController.SetTarget(gameObject, "OnButtonBackFromPlayerDetail");

            _IsOther = true;
        }

        /// <summary>
        /// 敵の詳細を表示する
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchOther()
        {
            if (_IsOther == true)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            // The opponent pane slides in from the left while the own pane leaves to the right;
            // SwitchMySelf does the reverse.
            Animation inAnime = Util.GetComponent<Animation>(OtherTeamProfile.gameObject, true);
            Animation outAnime = Util.GetComponent<Animation>(MyselfTeamProfile.gameObject, true);

            //左から出てきて右に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToRight(inAnime, outAnime));

            //プレイヤー情報表示中だよ
            _State = STATE.PLAYER_DETAIL;

            _IsOther = true;
        }

        /// <summary>
        /// 自分の詳細を表示する
        /// </summary>
        /// <returns></returns>
        IEnumerator SwitchMySelf()
        {
            if (_IsOther == false)
            {
                yield break;
            }

            //処理中
            _State = STATE.ANIMATION;

            Animation outAnime = Util.GetComponent<Animation>(OtherTeamProfile.gameObject, true);
            Animation inAnime = Util.GetComponent<Animation>(MyselfTeamProfile.gameObject, true);

            //右から出てきて左に消えるアニメーションが終わるまで待機
            yield return StartCoroutine(SwitchObjectToLeft(inAnime, outAnime));

            //プレイヤー情報表示中だよ
            _State = STATE.PLAYER_DETAIL;

            _IsOther = false;
        }
    }
}
