/*
 * Builds and shows the quest street list on the quest screen: a scroll list of quest rows, a
 * poster carousel, an episode start button and a festival top panel. LoadingArcade builds rows
 * from master data and clear status. LoadingSpecial fetches the special quest list from the server
 * and keeps only the entries open now, or the next upcoming one. Both coroutines run LoadPreProc,
 * fill rows through SetUp and SetPrefab, load posters into the image box, then reposition the
 * layout one frame at a time before invoking the caller's endAction. Row GameObjects are pooled
 * and reused across loads, and each load shares _ElapseTime and _CurrentListItemCount between the
 * steps that follow it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BraleTor;
using BraleTor.Loader;

using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api.Quest.Special;
using BraleTor.Csv;
using BraleTor.Event;

namespace BraleTor
{
    /// <summary>
    /// Owned by a Quest2 parent whose StartCoroutine drives every coroutine here; the constructor
    /// expects the street panel hierarchy to exist already.
    /// </summary>
    public class StreetList
    {
		/// <summary>
		/// 特別クエスト取得日時の保存先
		/// </summary>
		private const string PREF_SPECIAL_LIST = "LastGetListDate";

		/// <summary>
		/// Default row backgrounds chosen by quest type in SetPrefab: blue for normal, red for
		/// special, purple for marathon and tower. A frame area from QuestListFrameManager may
		/// replace any of them.
		/// </summary>
		private const string BG_SPRITE_BLUE = "StageListBG01";
		private const string BG_SPRITE_RED = "StageListBG02";
		private const string BG_SPRITE_PURPLE = "StageListBG03";
		/// <summary>
		/// Indexed by item.Day - 1, with Sunday first, matching the day numbering used in
		/// GetOpenSpecialList (DayOfWeek + 1).
		/// </summary>
		private static readonly string[] DAY_LABELS = new string[]
		{
			"STREET_LABEL_DAILY_SUN",
			"STREET_LABEL_DAILY_MON",
			"STREET_LABEL_DAILY_TUE",
			"STREET_LABEL_DAILY_WED",
			"STREET_LABEL_DAILY_THU",
			"STREET_LABEL_DAILY_FRI",
			"STREET_LABEL_DAILY_SAT",
		};

		/// <summary>
		/// Item の読み込み中、この秒数を超えたら1フレーム待つ
		/// </summary>
		private const float LOADING_PER_SEC = 0.3f;

		/// <summary>
		/// Accumulated frame time shared by the SetUp loops; callers reset it to 0 before each
		/// SetUp so a new build starts with a full time slice.
		/// </summary>
		private float _ElapseTime = 0f;

		/// <summary>
		/// スクロールリストでスクロールアウトした要素を再利用するためのオブジェクトプール
		/// </summary>
		/// <value>The object pool.</value>
		private List<UnityEngine.GameObject> _ObjectPool;

        /// <summary>
        /// 親
        /// </summary>
        /// <value>The parent.</value>
        private Quest2 _Parent;

        /// <summary>
        /// Table under the scroll panel; pooled rows are parented to it, and its parent is the
        /// draggable holder moved by ResetScrollPosition.
        /// </summary>
        private UITable _UiTable;

        /// <summary>
        /// Itemを表示する際のプレハブ
        /// </summary>
        private UnityEngine.GameObject _Prefab;

        /// <summary>
        /// バナー画像の表示を行うやつ
        /// </summary>
        /// <value>The image box.</value>
        private Sollavo.Game.Common.ImageBox _ImageBox;

        /// <summary>
        /// 現在の読み込み件数
        /// </summary>
        /// <value>The current list item count.</value>
        private int _CurrentListItemCount;

        /// <summary>
        /// 特別クエスト取得日時を保存する PlayerPrefs 上のKEY
        /// </summary>
        /// <value>The pref last get special quest.</value>
        private string _PrefLastGet;

		/// <summary>
		/// 最後に特別クエスト取得した時の特別クエスト一覧
		/// </summary>
		/// <value>The special list.</value>
		private List<SpecialQuestData> _SpecialList;

		/// <summary>
		/// Back button whose target and function are rewritten at the start of each load, so the
		/// back action depends on the mode last loaded.
		/// </summary>
		private UIButtonMessage _BackBtn;

		/// <summary>
		/// Shown only when SetPlayableEpisode finds a current episode with an area; hidden in every
		/// other path.
		/// </summary>
		private UnityEngine.GameObject _EpisodeStartBtn;

		// 作品詳細 Popup
		private StageInfoPopup _StageInfoPopup;
		/// <summary>
		/// Set up after posters load in both coroutines, except for tag quests, where it is hidden
		/// instead.
		/// </summary>
		private ExtraStageFesTop _ExtraStageFesTop;

        /// <summary>
        /// Collects the pre-placed rows, then caches the back button, image box, episode button and
        /// popups found under the street panel.
        /// </summary>
        public StreetList(Quest2 parent)
        {
            _Parent = parent;
			// Every lookup below is relative to this panel, so the paths must match its child
			// hierarchy.
			var tmpPanel = main.objectPanelMenu11Street;

            // Only an error is logged if the table is missing; the next line still dereferences
            // it.
            var tmpGrid = tmpPanel.transform.Find("offset_Panel/ScrollList/UITable");
            if(tmpGrid == null) DebugTool.LogError("Not Found Scroll List for StageSelect");

            var tmpGridObj = tmpGrid.gameObject;
            _UiTable = tmpGridObj.GetComponent<UITable>();
            // Adds a UITable when the object lacks one, so _UiTable is non-null from here on.
            if(_UiTable == null) _UiTable = tmpGridObj.AddComponent<UITable>();

            // Template instantiated by SetUp when the list has more rows than the pool.
            _Prefab = Util.ResourceLoad<UnityEngine.GameObject>("Prefab/Quest/StreetListItem");
            _ObjectPool = new List<UnityEngine.GameObject>();

			// すでに作成されているPREFABを回収しておく
			foreach(UnityEngine.Transform child in tmpGridObj.transform)
			{
				// Rows already placed in the scene get the same button wiring as instantiated
				// ones, then join the pool in child order, so pool index i matches list index i.
				SetButtonMessage(child.gameObject);
                _ObjectPool.Add(child.gameObject);
			}
            
			// Defaults the back action to mode select; LoadingArcade and LoadingSpecial set it
			// again before each load.
			_BackBtn = tmpPanel.transform.Find("offset_Panel/Button_Back/Background").gameObject.GetComponent<UIButtonMessage>();
			_BackBtn.target = main.mainObj.gameObject;
			_BackBtn.functionName = "OnShowModeSelect"; // デフォルト

            _ImageBox = Util.Find(tmpPanel, "ImageBox", true).GetComponent<Sollavo.Game.Common.ImageBox>();

            // Fixed PlayerPrefs key string kept in a field.
            _PrefLastGet = "Quest_LastGetListDate";

			_EpisodeStartBtn = Util.Find(tmpPanel, "Panel(AreaBossBtn)", true);

			// Both popup components are searched for under the panel, including inactive children,
			// as the true argument is also passed to the other lookups.
			_StageInfoPopup = Util.GetComponent<StageInfoPopup>(tmpPanel, true);
			_ExtraStageFesTop = Util.GetComponent<ExtraStageFesTop>(tmpPanel, true);
        }

        /// <summary>
        /// Exposed so the parent can work with the same poster box this list fills.
        /// </summary>
        public Sollavo.Game.Common.ImageBox ImageBox { get { return _ImageBox; } }

        /// <summary>
        /// Exposed so the parent can read the visibility that SetPlayableEpisode and the loaders
        /// set.
        /// </summary>
        public UnityEngine.GameObject EpisodeStartBtn { get { return _EpisodeStartBtn; } }

        /// <summary>
        /// 表示する Arcade リストを構築して、リストに描写を行う
        /// </summary>
        /// <returns>The setup.</returns>
        /// <param name="endAction">End action.</param>
        public IEnumerator LoadingArcade(System.Action endAction)
        {
			// Arcade always returns to mode select; BackButtonController gets the same target so
			// both back paths agree.
			_BackBtn.target = main.mainObj.gameObject;
			_BackBtn.functionName = "OnShowModeSelect"; // デフォルト
			BackButtonController.SetTarget(_BackBtn.target, _BackBtn.functionName);

			// Frame, character and campaign data must be loaded first: SetUp and SetPrefab read
			// frame areas, character images and campaign text.
			yield return _Parent.StartCoroutine(LoadPreProc());

            // Built from master data and local clear status only, with no server call.
            var list = GetPlayableArcadeStreet();
            // Reset before SetUp so the first frame of row building gets a full 0.3 second budget.
            _ElapseTime = 0;

            // Kept for ResetScrollPosition, which skips the drag reset when the count is 0.
            _CurrentListItemCount = list.Count;
            yield return _Parent.StartCoroutine(SetUp(list));

            var poslist = new List<Sollavo.Game.Common.PosterData>();

			// Cleared first so a stale stage does not remain when no current episode is found;
			// SetPlayableEpisode sets it again when one is.
			_Parent.EpisodeStage = null;
			// Adds at most one poster: the current episode's, or a "next episode" poster when the
			// next one is still locked.
			SetPlayableEpisode(poslist);

			// With a poster present, the button state set by SetPlayableEpisode stands. The empty
			// case happens when every episode is cleared or the current one has no area 1.
			if(poslist.Count > 0) 
			{
			}
			else
			{
				// The fallback poster file name comes from the message table rather than from a
				// quest record.
				string filename = MasterDB.GetMessageQuestByCode("POSTER_FILENAME_DEFAULT");


				// Polled once per frame until loadEnd turns true; there is no timeout, so a load
				// that never ends keeps this coroutine waiting.
				QuestPosterLoader loader = new QuestPosterLoader();
				loader.LoadStart(filename);
				while(loader.loadEnd == false) yield return null;
				var defaultPoster = loader.GetTexture(filename);

				var poster = new Sollavo.Game.Common.PosterData();
				poster.Text = MasterDB.GetMessageQuestByCode("TEXT_STREET_INFO_PANEL");
				poster.Filename = filename;
				poster.Texture = defaultPoster;
				poslist.Add(poster);

				// No episode can start in this case, so the start button is hidden.
				_EpisodeStartBtn.SetActive(false);
			}

			// Posters load before the state change, so the street screen is shown with its
			// carousel filled.
			yield return _Parent.StartCoroutine(_ImageBox.LoadPoster(poslist, _Parent));
			// The second argument here and in LoadingSpecial is the isSound flag; arcade always
			// passes true.
			_Parent.MainStateChage(QuestState.SELECT_STREET, true);

			yield return _Parent.StartCoroutine(_ExtraStageFesTop.Setup());

			// The layout steps are spaced one frame apart, in this order: image box, then table,
			// then scroll reset.
			yield return null;
			_ImageBox.Reposition();

			yield return null;
			_UiTable.Reposition();

			yield return null;
			ResetScrollPosition();

			yield return null;
			TopPageLinker.LinkOff();

            // Invoked only after every step above; no exit path exists, unlike in LoadingSpecial.
            endAction();
        }

        /// <summary>
        /// 表示する Special リストを構築して、リストに描写を行う
        /// </summary>
        /// <returns>The setup.</returns>
        /// <param name="questType">Quest type.</param>
        /// <param name="endAction">End action.</param>
        public IEnumerator LoadingSpecial(QuestType questType, System.Action endAction)
        {
			// Only the tag branch clears this, so the state change at the end is silent for tag
			// mode.
			bool isSound = true;
			// The first matching predicate wins, and every branch points the back button at main.
			// For example, a marathon type calls OnButtonMarathon, and any unmatched type falls
			// back to OnShowModeSelect.
			if(QuestUtil.IsSpecial((int)questType))
			{
				_BackBtn.target = main.mainObj.gameObject;
				_BackBtn.functionName = "OnShowModeSelect"; // デフォルト
			}
			else if(QuestUtil.IsMarathon((int)questType))
			{
				_BackBtn.target = main.mainObj.gameObject;
				_BackBtn.functionName = "OnButtonMarathon";
			}
			else if(QuestUtil.IsTower((int)questType))
			{
				_BackBtn.target = main.mainObj.gameObject;
				_BackBtn.functionName = "OnButtonTower";
			}
			else if(QuestUtil.IsTag((int)questType))
			{
				_BackBtn.target = main.mainObj.gameObject;
				_BackBtn.functionName = "OnButtonTagMode";
				isSound = false;
			}
			else
			{
				_BackBtn.target = main.mainObj.gameObject;
				_BackBtn.functionName = "OnShowModeSelect"; // デフォルト
			}

			// Mirrors the chosen target into the global back controller so both back routes lead
			// to the same place.
			BackButtonController.SetTarget(_BackBtn.target, _BackBtn.functionName);

			// Runs the same preparation as arcade before the server request.
			yield return _Parent.StartCoroutine(LoadPreProc());

			List.ResponseJson res = null;
			// The request is asynchronous: the loop yields while Base.WaitCheck(true) reports
			// pending, then Receive fills res and returns a status, where 0 means success.
			List.Request(questType);
			while(Base.WaitCheck(true)) yield return null;

			int status = List.Receive(ref res);
			// On success the three server lists are merged in order normal, marathon, tower,
			// replacing the previous _SpecialList.
			if(status == 0)
			{
                _SpecialList = new List<SpecialQuestData>();
                _SpecialList.AddRange(res.normal);
                _SpecialList.AddRange(res.marathon);
                _SpecialList.AddRange(res.tower);
			}
			else
			{
                // On failure the screen returns to mode select and endAction runs before the error
                // dialog; the coroutine then waits for the dialog to close and stops without
                // building rows.
                main.SetWaitPanel(false);
                _Parent.MainStateChage(QuestState.SELECT_MODE, true);
                endAction();
				main.SetErrorDialog(status);
				while(main.ErrorDialogState) yield return null;
				yield break;
			}

            // 表示可能なクエストリストを作成する
            var list = GetOpenSpecialList();
			// A count of 0 also makes ResetScrollPosition skip its drag reset if it is reached
			// later.
			_CurrentListItemCount = list.Count;
			// With no open or upcoming quest, the same exit as the error path runs, with a "no
			// quest" dialog instead; unlike the error path, it does not wait for the dialog.
			if(_CurrentListItemCount < 1) 
            {
                main.SetWaitPanel(false);
                _Parent.MainStateChage(QuestState.SELECT_MODE, true);
                endAction();
				main.GeneralDialog1err(MasterDB.GetMessageQuestByCode("NONE_QUEST_TITLE"), MasterDB.GetMessageQuestByCode("NONE_QUEST"), MasterDB.GetMessageButtonByCode("BACK"), null);
				yield break;
			}

            // 描写する
            _ElapseTime = 0;
            // SetUp fills or hides the pooled rows for this list.
            yield return _Parent.StartCoroutine(SetUp(list));

            List<Sollavo.Lib.Web.Api.Info.PosterData> posterList = null;
			// Same request, wait and receive pattern as the list call, keyed by quest type.
			Poster.Request((int)questType);
			while(Base.WaitCheck(true)) yield return null;

			int code = Poster.Receive(ref posterList);

            var poslist = new List<Sollavo.Game.Common.PosterData>();
			// Server posters carry a path and text. An empty list or a failed request both fall
			// back to one text-only poster with no file name.
			if(code == 0)
			{
				if(posterList.Count > 0)
				{
					foreach(var data in posterList)
					{
						var poster = new Sollavo.Game.Common.PosterData();
						poster.Filename = data.path;
						poster.Text = data.text;
						poslist.Add(poster);
					}
				}
				else
				{
					var poster = new Sollavo.Game.Common.PosterData();
					poster.Text = MasterDB.GetMessageQuestByCode("TEXT_STREET_INFO_PANEL");
					poslist.Add(poster);
				}
			}
			else
			{
				var poster = new Sollavo.Game.Common.PosterData();
				poster.Text = MasterDB.GetMessageQuestByCode("TEXT_STREET_INFO_PANEL");
				poslist.Add(poster);
			}
			// Unlike arcade, the episode button is always hidden in special modes.
			yield return _Parent.StartCoroutine(_ImageBox.LoadPoster(poslist, _Parent));
			_EpisodeStartBtn.SetActive(false);

			main.SetWaitPanel(false);
			// The wait panel is hidden just before the state change; for tag mode isSound is
			// false.
			_Parent.MainStateChage(QuestState.SELECT_STREET, isSound);

			// Tag mode hides the festival panel, and every other type runs its Setup coroutine.
			if(QuestUtil.IsTag((int)questType) == true)
			{
				// タッグのみExtraStageFesを出さない
				_ExtraStageFesTop.Hide();
			}
			else
			{
				// Waits for setup to finish before the top page links are updated.
				yield return _Parent.StartCoroutine(_ExtraStageFesTop.Setup());
			}

			// 開催・終了したものをなくす。
			yield return _Parent.StartCoroutine(TopPageLinker.LinkUpdateCoroutine());

			// Same one-frame-apart layout sequence as LoadingArcade, with endAction one frame
			// after the scroll reset.
			yield return null;
			_ImageBox.Reposition();

			yield return null;
			_UiTable.Reposition();

			yield return null;
			ResetScrollPosition();

			yield return null;
            endAction();
        }

		/// <summary>
		/// ロード前の準備処理
		/// </summary>
		/// <returns>The pre proc.</returns>
		private IEnumerator LoadPreProc()
		{
			// Each loader call receives false and is waited on in sequence. The frame and
			// character loads come first because SetPrefab reads from both managers.
			var listManager = QuestListFrameManager.GetInstanse();
			yield return _Parent.StartCoroutine(listManager.Loader.Loading(false));

			var charaManager = QuestListCharacterManager.GetInstanse();
			yield return _Parent.StartCoroutine(charaManager.Loader.Loading(false));

			// キャンペーン情報を取得する
			yield return _Parent.StartCoroutine(CampaignManager.CallApi());

			// キャラ強化キャンペーン情報を取得する
			var manager = SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
			// The campaign API runs first, then the character strength campaign manager
			// initializes with true.
			yield return _Parent.StartCoroutine(manager.Initialize(true));
		}

        /// <summary>
        /// リストを描写する
        /// </summary>
        /// <returns>The up.</returns>
        /// <param name="list">List.</param>
        private IEnumerator SetUp(List<StreetListItem> list)
        {
            // 足りない時は増える
            if(list.Count > _ObjectPool.Count)
            {
                // Grow path: instantiates rows only for indexes past the pool end and fills every
                // index. For example, a pool of 3 and a list of 5 creates 2 rows and fills all 5.
                for(int i=0; i<list.Count; i++)
                {
                    // Pool indexes below the count are reused, so each index keeps its GameObject
                    // across loads.
                    if(i >= _ObjectPool.Count)
                    {
                        // The new row is parented to the table with unit scale at the origin, then
                        // wired and pooled before it is filled.
                        UnityEngine.GameObject prefab = UnityEngine.Object.Instantiate(_Prefab) as UnityEngine.GameObject;
                        prefab.transform.parent = _UiTable.gameObject.transform;
                        prefab.transform.localScale = UnityEngine.Vector3.one;
                        prefab.transform.localPosition = UnityEngine.Vector3.zero;

						SetButtonMessage(prefab);

                        _ObjectPool.Add(prefab);
                    }

                    // SetPrefab activates the row, so reused rows hidden in an earlier load become
                    // visible again.
                    SetPrefab(_ObjectPool[i], list[i]);

                    // deltaTime does not change within a frame, so this yields after a fixed
                    // number of rows. At 0.016 s per frame it yields every 19 rows, since 19 ×
                    // 0.016 = 0.304 > 0.3.
                    _ElapseTime += UnityEngine.Time.deltaTime;
                    if(_ElapseTime > LOADING_PER_SEC)
                    {
                        _ElapseTime = 0;
                        yield return null;
                    }
                }
            }
            // 多い時は余っている分を非表示にする
            else
            {
                // Shrink or equal path: the first list.Count rows are filled and the rest are
                // deactivated; the pool never shrinks.
                for(int i=0; i<_ObjectPool.Count; i++)
                {
                    if(i < list.Count)
                    {
                        SetPrefab(_ObjectPool[i], list[i]);
                    }
                    else
                    {
                        // Hidden rows keep their old names and content until a later load fills
                        // them.
                        _ObjectPool[i].SetActive(false);
                    }

                    // Same time slicing as the grow path, so large pools are also spread across
                    // frames.
                    _ElapseTime += UnityEngine.Time.deltaTime;
                    if(_ElapseTime > LOADING_PER_SEC)
                    {
                        _ElapseTime = 0;
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// リストの Scroll位置を戻す
        /// </summary>
        private void ResetScrollPosition()
        {
			// The table's parent is the scrolled holder, and the draggable panel is searched for
			// from there.
			var holderPanel = _UiTable.transform.parent.gameObject;

			// Only y is forced, to -3; x and z keep their current values.
			holderPanel.transform.localPosition = new UnityEngine.Vector3(holderPanel.transform.localPosition.x, -3.0f, holderPanel.transform.localPosition.z);
			// Found here but used only when the list has rows.
			var pan = Util.GetComponent<UIDraggablePanel>(holderPanel, true);

			// アサルトダンジョンなどリストが空の場合はリセットしない
            if(_CurrentListItemCount > 0)
            {
                // ドラッガブルパネルを設定する
                pan.SetDragAmount(1f, 0f, true);
                // Runs after SetDragAmount(1f, 0f, true) for a non-empty list only; an empty list
                // skips both calls.
                pan.repositionClipping = true;
            }
        }

        /// <summary>
        /// その Prefab に情報をセットして表示する
        /// </summary>
        /// <param name="prefab">Prefab.</param>
        private void SetPrefab(UnityEngine.GameObject prefab, StreetListItem item)
        {
            // パーフェクト
			Util.Find(prefab, "Icon_Percect", true).SetActive(item.IsPerfect);

			// クリア
			Util.Find(prefab, "Icon_Clear", true).SetActive(item.IsClear);

			// New
			Util.Find(prefab, "Icon_New", true).SetActive(item.IsNew);

			// クリア演出
			var clearEff = Util.Find(prefab, "ClearEFF", true);

			// コンプリート演出
			var compEff = Util.Find(prefab, "CompEFF", true);

			// エフェクトを一旦非表示
			clearEff.SetActive(false);
			// Both effects start hidden for every row. A reused row might otherwise keep an effect
			// from an earlier load.
			compEff.SetActive(false);

			// Looked up again so the first clear or complete branches below can hide them.
			var clearObj = Util.Find(prefab, "Icon_Clear", true);
			var perfectObj = Util.Find(prefab, "Icon_Percect", true);

			// 初回クリアアニメ適用
			if(_Parent.ClearQuestId == item.QuestId)
			{
				// Only the row whose QuestId equals the parent's ClearQuestId is checked. Its
				// Animation is handed to the parent and the clear and perfect icons are hidden.
				if(_Parent.IsFirstClear && item.IsClear)
				{
					// クリア演出を有効
					_Parent.FirstClearAnime = Util.GetComponent<UnityEngine.Animation>(clearEff, true);

					clearObj.SetActive(false);
					perfectObj.SetActive(false);
				}

				// The complete animation also requires the quest's condition status to be true at
				// render time.
				if(_Parent.IsFirstComplete && item.IsPerfect)
				{
					// コンプリート条件満たしているかチェック
					if(PlayStatusManager.GetQuestConditionStatus(item.QuestId) == true)
					{
						// コンプリート演出を有効
						_Parent.FirstCompAnime = Util.GetComponent<UnityEngine.Animation>(compEff, true);

						clearObj.SetActive(false);
						perfectObj.SetActive(false);
					}
				}
			}

			// 01_Label_Area
            // 01_Label_AreaNum
			// 01_Label_AreaSubTitle
            // 01_Label_EventText
			string label_area = "01_Label_Area";
			// Object names passed to SetLabelText and to the frame recolouring below.
			string label_area_num = "01_Label_AreaNum";
			string label_area_sub_title = "01_Label_AreaSubTitle";
			string label_limit_time = "Label_NextTime";

			// 背景
			var bg1 = Util.Find(prefab, "Background1", true);
			// Background sprite set by the type switch and possibly replaced by the frame area.
			var img = bg1.GetComponent<UISprite>();

			// The next-time panel is hidden and the button enabled by default; only the
			// upcoming-quest branch below reverses both.
			Util.Find(prefab, "NextTime", true).SetActive(false);
            var btn = Util.Find(prefab, "Button", true).GetComponent<UIButton>();
            btn.isEnabled = true;

			// Chooses the area label, the number label and the background sprite. Only the default
			// branch shows a number, for example Number 12 gives "12".
			switch(item.Type)
			{
				case (int)QuestType.TYPE_SPECIAL:
					// Day > 0 marks a weekly item.
					if(item.Day > 0)
					{
						// Only the first decimal digit of SpecialId is checked. For example,
						// SpecialId 2015 with Day 3 shows DAY_LABELS[2], the Tuesday label; any
						// other leading digit shows the fighter stage label.
						if(int.Parse(item.SpecialId.ToString().Substring(0, 1)) == 2)
						{
							main.SetLabelText(label_area, MasterDB.GetMessageQuestByCode(DAY_LABELS[item.Day - 1]), prefab);
						}
						else
						{
							main.SetLabelText(label_area, MasterDB.GetMessageQuestByCode("STREET_LABEL_FIGHTERSTAGE_LABEL"), prefab);
						}
					}
					else
					{
						main.SetLabelText(label_area, MasterDB.GetMessageQuestByCode("STREET_LABEL_EVENT"), prefab);
					}

					main.SetLabelText(label_area_num, string.Empty, prefab);                        
					img.spriteName = BG_SPRITE_RED;
					break;
				// Marathon and tower share the event label, an empty number and the purple
				// background.
				case (int)QuestType.TYPE_MARATHON:
				case (int)QuestType.TYPE_TOWER:
					main.SetLabelText(label_area, MasterDB.GetMessageQuestByCode("STREET_LABEL_EVENT"), prefab);
					main.SetLabelText(label_area_num, string.Empty, prefab);
					img.spriteName = BG_SPRITE_PURPLE;
					break;
				default:
					main.SetLabelText(label_area, MasterDB.GetMessageQuestByCode("STREET_LABEL_NORMAL"), prefab);
					main.SetLabelText(label_area_num, string.Format("{0}", item.Number), prefab);
					img.spriteName = BG_SPRITE_BLUE;
					break;
			}

            // Title and campaign text are set for every type, after the type labels.
            main.SetLabelText("01_Label_AreaTitle", item.Title, prefab);
			main.SetLabelText("01_Label_EventText", item.EventText, prefab);

			// 期間限定
            var qt = prefab.GetComponent<QuestTime>();

			// Arcade rows show their subtitle and turn off any QuestTime countdown. Other rows get
			// a QuestTime component, added if missing.
			if(QuestUtil.IsArcade(item.Type))
            {
                if(qt != null) qt.enabled = false;

                main.SetLabelText(label_area_sub_title, item.SubTitle, prefab);
                Util.Find(prefab, label_area_sub_title, true).SetActive(true);
            }
            else
            {
                if(qt == null) qt = prefab.AddComponent<QuestTime>();
                qt.enabled = true;

                // Weekly items are handled apart from dated items, whose end time is a full
                // DateTime.
                if(item.Day > 0)
                {
                    // These flags are set only by GetOpenSpecialList for the one upcoming entry it
                    // appends.
                    if(item.IsNextDay || item.IsNextTime)
                    {
                        // Formats begin and end as zero-padded hour and minute. For example, begin
                        // 9:05 and end 23:00 give "09：05～23：00".
                        var dateStr = string.Format("{0}：{1}～{2}：{3}"
                                                    , item.Begin.Hour.ToString().PadLeft(2, '0')
                                                    , item.Begin.Minute.ToString().PadLeft(2, '0')
                                                    , item.End.Hour.ToString().PadLeft(2, '0')
                                                    , item.End.Minute.ToString().PadLeft(2, '0'));

                        // Upcoming rows show the time window and are not clickable.
                        Util.Find(prefab, "NextTime", true).SetActive(true);

                        // Button を押せないようにする
                        btn = Util.Find(prefab, "Button", true).GetComponent<UIButton>();
                        btn.isEnabled = false;
                        main.SetLabelText(label_limit_time, dateStr , prefab);
                    }
                    else
                    {
                        // The countdown end is built from today's date plus the item's end time of
                        // day.
                        qt.QuestEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, (item.IsNextDay ? DateTime.Now.AddDays(1).Day : DateTime.Now.Day), item.End.Hour, item.End.Minute, item.End.Second);
                        qt.updateStatus();
                    }
                }
                else
                {
                    // Dated items count down to their full end DateTime.
                    qt.QuestEnd = item.End;
                    qt.updateStatus();
                }
            }
				
			// A frame area, when found for the item's frame type, overrides the background sprite
			// and label colours set above.
			var area = BraleTor.Loader.QuestListFrameManager.GetInstanse().GetFrameArea(item.FrameType);
			if(area != null)
			{
				var area_l  = Util.FindAndGetComponent<UILabel>(prefab, label_area);
				var num_l   = Util.FindAndGetComponent<UILabel>(prefab, label_area_num);
				var title_l = Util.FindAndGetComponent<UILabel>(prefab, label_area_sub_title);
				// If any of the three labels is missing, only a log is written and the background
				// stays unchanged.
				if(area_l == null || num_l == null || title_l == null) DebugTool.Log("何か見つからない");
				else
				{
					// 背景画像の差し替え
					img.spriteName = area.sprite_name;

					// 文字フォントの差し替え
					area_l.nodeColor  = Util.CreateColorFromRGB(area.label_font_r, area.label_font_g, area.label_font_b, 1f);
					// Area and number labels share the label colour; the subtitle label uses the
					// title colour.
					num_l.nodeColor   = Util.CreateColorFromRGB(area.label_font_r, area.label_font_g, area.label_font_b, 1f);
					title_l.nodeColor = Util.CreateColorFromRGB(area.title_font_r, area.title_font_g, area.title_font_b, 1f);
				}
			}


			// 並び順変更
			var rank = item.Number;
			// Arcade ranks are inverted, so a larger Number gives a smaller rank. For example,
			// Number 5 gives 99999994 and Number 10 gives 99999989.
			if(QuestUtil.IsArcade(item.Type))
			{
				rank = 99999999 - item.Number;
			}

			// キャラ画像表示
			var charaPrefab = Util.Find(prefab, "CharaImage", true);

			// A character id above 0 with a loaded image shows it at pixel-perfect size; otherwise
			// the image is hidden.
			if(item.ListCharacterId > 0)
			{
				var chara = BraleTor.Loader.QuestListCharacterManager.GetInstanse().GetCharacterImage(item.ListCharacterId);
				if(chara == null)
				{
					charaPrefab.SetActive(false);
				}
				else
				{
					var charaSprite = Util.GetComponent<UISprite>(charaPrefab, true);
					charaSprite.spriteName = chara.list_image;
					charaSprite.MakePixelPerfect();
					charaPrefab.SetActive(true);
				}
			}
			else
			{
				charaPrefab.SetActive(false);
			}
				

			// The row name encodes rank, quest id and special id, for example
			// "Street_GridItem:042:1001:0"; the row is activated last.
			prefab.name = string.Format("Street_GridItem:{0:000}:{1}:{2}", rank, item.QuestId, item.SpecialId);
			prefab.SetActive(true);
        }

		/// <summary>
		/// 各Questのボタンの送信先を設定する
		/// </summary>
		private void SetButtonMessage(UnityEngine.GameObject prefab)
		{
			// Rows without a Button child are left untouched.
			var childobj = Util.Find (prefab, "Button", true);
			if (childobj) {
				UIButtonMessage buttonMessage;
				childobj.transform.localScale = UnityEngine.Vector3.one;
				buttonMessage = childobj.GetComponent<UIButtonMessage> ();
				buttonMessage.target = _Parent.gameObject;
				// Every row button sends OnShowAreaSelect to the parent; the row itself is
				// identified only through its name and data.
				buttonMessage.functionName = "OnShowAreaSelect"; // デフォルト
			}
		}

        /// <summary>
        /// Arcade のリストを取得する
        /// サーバーからではなく(LocalTime 判定は無いので)、MasterDB 上の情報と、PlayerPrefから情報をもとに作成する
        /// </summary>
        /// <returns>The arcade list.</returns>
        private List<StreetListItem> GetPlayableArcadeStreet()
        {
            // Built fresh on each call from master data and clear status.
            var resList = new List<StreetListItem>();

			var allList = MasterDBQuest.GetArcadeList();
			// Sorted by descending sort_priority, so a priority of 30 comes before 10.
			allList.Sort((a, b) => { return b.sort_priority - a.sort_priority; } );

			foreach(var quest in allList)
			{
				// A quest with no requirement is always listed. Otherwise it needs its required
				// quest cleared.
				var condition_status = true;
				if(quest.require_quest_id > 0)
				{
					condition_status = PlayStatusManager.IsClearQuest(quest.require_quest_id);
				}
									
				if(condition_status == false)
					continue;

				// Each listed quest gets a new item; Day, SpecialId, Begin and End keep their
				// defaults because arcade rows do not use them.
				var item = new StreetListItem();
				SetInfoToStreetItem(item, quest);

				resList.Add(item);
			}
            
            return resList;
        }

		/// <summary>
		/// Finds the first episode in ascending sort_priority that is unlocked but not cleared, and
		/// adds its poster and start button. If an earlier locked episode stops the scan, it adds a
		/// "next episode" poster instead.
		/// </summary>
		private void SetPlayableEpisode(List<Sollavo.Game.Common.PosterData> posterList)
		{
			var areaIdList = MasterDBQuest.GetEpisodeList();
			// Ascending order, opposite to the arcade list, so the walk goes from the first
			// episode forward.
			areaIdList.Sort((a, b) => { return a.sort_priority - b.sort_priority; } );

			// At most one of these ends up set, because every path that sets one also leaves the
			// loop.
			BraleTor.Csv.QuestData currentEpisode = null; // 現在のエピソード
			BraleTor.Csv.QuestData lockEpisode = null; // まだ解放されてないエピソード
			int lockQuestId = 0; // まだ解放されてないエピソードQuestId

			foreach(var episode in areaIdList)
			{
				DebugTool.Log(string.Format("quest_id: {0}, require_quest_id: {1}", episode.quest_id, episode.require_quest_id));

				// Starts false and is set true for episodes with no requirement.
				bool condition_status = false;
				if(episode.require_quest_id > 0)
				{
					condition_status = PlayStatusManager.IsClearQuest(episode.require_quest_id);
					if(condition_status == false)
					{
						// The first locked episode stops the scan, so later episodes are never
						// reached even if unlocked.
						lockQuestId = episode.require_quest_id;
						lockEpisode = episode;
						break;
					}
				}
				else
				{
					condition_status = true;
				}

				if(condition_status == false)
					continue;

				// Cleared episodes are skipped, so the first uncleared unlocked one becomes
				// current.
				if(PlayStatusManager.IsClearQuest(episode.quest_id)) continue;

				currentEpisode = episode;
				break;
			}

			// If every episode is cleared, neither branch runs and nothing is added to posterList.
			if(currentEpisode != null)
			{
				// エピソードステージを開始しやすいように格納しておく
				var episodeArea = MasterDBArea.GetArea(currentEpisode.quest_id, 1);
				// Area number 1 of the current episode is required; without it no poster is added
				// and the button is left as it was.
				if(episodeArea != null)
				{
					Sollavo.Game.Common.PosterData poster = new Sollavo.Game.Common.PosterData();
					poster.Text = currentEpisode.quest_info;
					poster.Filename = currentEpisode.poster_image;
					posterList.Add(poster);

					_EpisodeStartBtn.SetActive(true);

					// The info listener shows the stage popup for an AreaListItem built from this
					// episode and area.
					var infoBtn = Util.Find(_EpisodeStartBtn, "InfoBtn", true);
					if(infoBtn)
					{
						// Adds the listener if missing and replaces onClick, so repeated loads do
						// not pile up handlers.
						var eventListener = Util.AddComponentIfNotExist<UIEventListener >(infoBtn);
						var tempItem = new AreaListItem(currentEpisode, episodeArea);
						eventListener.onClick = (UnityEngine.GameObject o) =>
						{
							_StageInfoPopup.Show(tempItem); //詳細Popupボタン
						};
					}

					// The round label text comes from the message table, and the number shows the
					// area's battle_type.
					Util.FindAndGetComponent<UILabel>(_EpisodeStartBtn, "Label").text = MasterDB.GetMessageQuestByCode("STAGE_SELECT_LIST_ROUND_LABEL");
					Util.FindAndGetComponent<UILabel>(_EpisodeStartBtn, "LabelNum").text = episodeArea.battle_type.ToString();

					// The start click replaces any earlier handler and starts the area captured at
					// load time, passing 0 as the third argument.
					var eventLisnter = Util.AddComponentIfNotExist<UIEventListener>(_EpisodeStartBtn);
					eventLisnter.onClick = (UnityEngine.GameObject o) =>
					{
						int quest_id = episodeArea.quest_id;
						int area_no = episodeArea.area_number;
						
						_Parent.OnStartQuest(area_no, quest_id, 0);
					};

					// Stored on the parent, which LoadingArcade cleared before this call.
					_Parent.EpisodeStage = episodeArea;
				}
			}
			else if(lockQuestId > 0 && lockEpisode != null)
			{
				// Text comes from the locked episode's quest_info, and the file name is then set
				// from the message table.
				Sollavo.Game.Common.PosterData poster = new Sollavo.Game.Common.PosterData();
				poster.Text = poster.Filename = lockEpisode.quest_info;
				poster.Filename = MasterDB.GetMessageQuestByCode("POSTER_FILENAME_NEXT_EPISODE");
				posterList.Add(poster);

				// A locked episode cannot be started, so its button is hidden.
				_EpisodeStartBtn.SetActive(false);
			}
		}

		/// <summary>
		/// 各情報をStreetListItemにセットする
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="quest">Quest.</param>
		private void SetInfoToStreetItem(StreetListItem item, QuestData quest)
		{
			// The flags are exclusive, checked in order perfect, clear, new. A perfect quest
			// therefore leaves IsClear false.
			if(PlayStatusManager.GetQuestConditionStatus(quest.quest_id))
			{
                item.IsPerfect = true;
			}
			else if(PlayStatusManager.IsClearQuest(quest.quest_id))
			{
                item.IsClear = true;
			}
			else if(PlayStatusManager.IsNewQuest(quest.quest_id))
			{
                item.IsNew = true;
			}

			// Both branches take Number and Title the same way; only arcade gets a subtitle, from
			// the background's list label.
			if(QuestUtil.IsArcade(quest.quest_type))
			{
				item.Number = quest.sort_priority;
                item.Title = quest.quest_name;
				item.SubTitle = MasterDB.GetBackgroundById(quest.background_id).background_list_label;
			}
			else
			{
				item.Number = quest.sort_priority;
				item.Title = quest.quest_name;
				item.SubTitle = string.Empty;
			}
            
			// Type, campaign text, character id, frame type and quest id are copied for every
			// quest.
			item.Type = quest.quest_type;
			item.EventText = CampaignManager.GetCampaignText(quest.quest_id);
			item.ListCharacterId = quest.list_character_id;
			item.FrameType = quest.frame_type;
			item.QuestId = quest.quest_id;
		}

		/// <summary>
		/// Adds the special record's day, id and time window on top of the master data fields.
		/// </summary>
		private void SetSpInfoToStreetItem(StreetListItem item, QuestData quest, SpecialQuestData special)
		{
			SetInfoToStreetItem(item, quest);

			// These fields drive the weekly versus dated branching in SetPrefab.
			item.Day = special.day;
			item.SpecialId = special.sId;
			item.End = special.end;
			item.Begin = special.begin;
		}

        /// <summary>
        /// 表示するリストを取得する
        /// </summary>
        /// <returns>The open special list.</returns>
        private List<StreetListItem> GetOpenSpecialList()
        {
			// Returns quests open now; if none is running, one upcoming entry can be added. The
			// list keeps the order of _SpecialList.
			var list = new List<StreetListItem>();
			// Holds at most one candidate, the upcoming quest with the earliest begin, and is
			// added at the end.
			var nextList = new List<StreetListItem>(); // 本日のクエストが終わった場合に次を入れる格納先

			// 受信したリストがNULLだったら帰る
			if(_SpecialList == null || _SpecialList.Count < 1) return list;

			// Local device time drives every window check below.
			var now = DateTime.Now;
			// Sunday is 0 in DayOfWeek, so a weekly item for today has day == weekOfDay + 1; for
			// example, Wednesday gives 4.
			var weekOfDay = (int)now.DayOfWeek;
			// Set once a running IsTimeQuest item is found today. After that no upcoming candidate
			// is collected and the tomorrow pass is skipped.
			var isLoopQuest = false;

			// 翌日のためのパラメータ
			var time = now.AddDays(1);
			// Starts one day ahead and lowers to each accepted item's begin, so the earliest begin
			// wins.
			var next_start_time_span = time;

            foreach(var item in _SpecialList)
            {
				// Entries are skipped if their quest is missing from master data or its required
				// quest is not cleared.
				if(CheckRequireQuestClear(item.qId) == false) continue;

				// Weekly entries compare times of day only, while dated entries (day 0) compare
				// full DateTimes.
				if(item.day > 0)
				{
					// Today's entry, with now inside the begin to end window, where IsTimeQuest
					// reports false: listed as open.
					if((item.day == weekOfDay + 1) &&
						(QuestUtil.Between(now.TimeOfDay, item.begin.TimeOfDay, item.end.TimeOfDay)) &&
						(!QuestUtil.IsTimeQuest(item.end.TimeOfDay, item.begin.TimeOfDay)))
					{
						var hitItem = CreateSpecialItem(item);
						if(hitItem != null)
						{
							list.Add(hitItem);
						}
					}
					else if((item.day == weekOfDay + 1) && QuestUtil.IsTimeQuest(item.end.TimeOfDay, item.begin.TimeOfDay))
					{
						// Today's entries for which IsTimeQuest reports true go through this
						// branch, whether they are running now or not.
						var nextItem = CreateSpecialItem(item);

						// 跨ぎクエストで始まっているのに0時以降に表示されてしまうために
						// 条件を付け加える
						if(QuestUtil.Between(now.TimeOfDay, item.begin.TimeOfDay, item.end.TimeOfDay))
						{
							// A running entry is listed and any upcoming candidate collected so
							// far is dropped.
							isLoopQuest = true;
							if(nextItem != null)
							{
								list.Add(nextItem);
								// Dropping it means only running quests appear when one of these
								// is active.
								nextList = new List<StreetListItem>(); //次を積んでたら消す
							}
						}
						else if(isLoopQuest == false)
						{
							// Not running: a candidate is considered only while no running entry
							// of this kind has been found.
							if(nextItem != null)
							{
								// A QuestTime is used only to hold the end time: today's date with
								// the item's end time of day.
								var count = new QuestTime();
								count.QuestEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, nextItem.End.Hour, nextItem.End.Minute, nextItem.End.Second);

								// Only ends still ahead of now, and less than a full day away,
								// qualify.
								if(count.QuestEnd > now)
								{
									var span = count.QuestEnd - now;

									// Leaves the loop iteration early, skipping this entry.
									if(span.Days > 0) continue;
									// Any positive remaining hour, minute or second qualifies; for
									// example, 0 h 5 min left passes.
									if(span.Hours > 0 || span.Minutes > 0 || span.Seconds > 0)
									{
										// Keeps the entry whose full begin DateTime is earliest,
										// replacing the previous candidate.
										if(next_start_time_span > item.begin)
										{
											nextList = new List<StreetListItem>();
											nextItem.IsNextTime = true;
											nextList.Add(nextItem);
											next_start_time_span = item.begin;
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Dated entries are listed only while now falls between their full begin and
					// end.
					if(QuestUtil.Between(now, item.begin, item.end))
					{
						var hitItem = CreateSpecialItem(item);
                        
						if(hitItem != null)
						{
							list.Add(hitItem);
						}
					}
				}
            }

			// 跨ぎクエストの場合
			if(nextList.Count > 0)
			{
				// At most one upcoming entry is appended, after all open ones.
				list.Add(nextList[0]);
			}
			else if(nextList.Count == 0 && isLoopQuest == false)
			{
				// The tomorrow pass runs only when no candidate and no running entry of this kind
				// exist; its begin threshold starts two days ahead.
				next_start_time_span = now.AddDays(2);
				var tomorrow = DateTime.Now.AddDays(1);
				// Tomorrow's day number, wrapping Saturday to Sunday. For example, Saturday gives
				// weekOfDay 6, then 7 % 7 + 1 = 1.
				var tomorrowDay = (weekOfDay + 1) % 7 + 1;
				
				// Same filters as the first pass, but only tomorrow's IsTimeQuest entries count.
				foreach(var item in _SpecialList)
				{
					if(CheckRequireQuestClear(item.qId) == false) continue;
					
					if(item.day > 0)
					{
						// Weekly entries for tomorrow whose IsTimeQuest check holds.
						if((item.day == tomorrowDay) && QuestUtil.IsTimeQuest(item.end.TimeOfDay, item.begin.TimeOfDay))
						{
							var nextItem = CreateSpecialItem(item);
							
							if(nextItem != null)
							{
								var count = new QuestTime();
								// End is placed on tomorrow's date, and it must fall within a day
								// of now to qualify.
								count.QuestEnd = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, nextItem.End.Hour, nextItem.End.Minute, nextItem.End.Second);
								
								if(count.QuestEnd > now)
								{
									var span = count.QuestEnd - now;
									if(span.Days > 0) continue;
									// After the Days check above, only a remaining hour count
									// above 0 passes here. For example, 3 h 20 min qualifies and 0
									// h 45 min does not.
									if(span.Days > 0 || span.Hours > 0)
									{
										// Earliest begin wins, as in the first pass; the chosen
										// entry is marked IsNextDay.
										if(next_start_time_span > item.begin)
										{
											nextList = new List<StreetListItem>();
											nextItem.IsNextDay = true;
											nextList.Add(nextItem);
											next_start_time_span = item.begin;
										}
									}
								}
							}
						}
					}
				}
				
				// 跨ぎクエストの場合
				if(nextList.Count > 0)
				{
					// Appends the tomorrow candidate, if any, after the open entries.
					list.Add(nextList[0]);
				}
			}
			
            // May be empty, in which case LoadingSpecial shows the no-quest dialog.
            return list;
        }

		/// <summary>
		/// Returns false when the quest is not found in master data, true when it has no
		/// requirement, and otherwise whether its required quest is cleared.
		/// </summary>
		private bool CheckRequireQuestClear(int questId)
		{
			// The flag passed here is true, while CreateSpecialItem and GetPromotionList pass
			// false.
			QuestData quest = MasterDBQuest.GetQuest(questId, true);
			if(quest == null) return false;

			if(quest.require_quest_id > 0)
			{
				return PlayStatusManager.IsClearQuest(quest.require_quest_id);
			}
			
			return true;
		}
        
        /// <summary>
        /// プロモーション用のリストを取得する
        /// </summary>
        /// <returns>The promotion list.</returns>
        /// <param name="questIdList">Quest identifier list.</param>
        private List<StreetListItem> GetPromotionList(List<int> questIdList)
        {
            // A null id list yields an empty list, and ids not found in master data are skipped.
            var streetlist = new List<StreetListItem>();
            
            if(questIdList != null)
            {
                foreach(var questId in questIdList)
                {
                    // ない問題はスルーでヨロシ
                    var quest = MasterDBQuest.GetQuest(questId, false);
                    // Found quests are filled like arcade rows and keep the input order.
                    if(quest != null)
                    {
						var item = new StreetListItem();
						SetInfoToStreetItem(item, quest);
                        streetlist.Add(item);
                    }
                }
            }
            
            return streetlist;
        }

        /// <summary>
        /// StreetListItemを作る
        /// </summary>
        /// <returns>The special item.</returns>
        /// <param name="special">Special.</param>
        private StreetListItem CreateSpecialItem(SpecialQuestData special)
        {
            // Returns null when the quest is missing; every caller checks for null before use.
            var quest = MasterDBQuest.GetQuest(special.qId, false);
			if(quest == null) return null;

			StreetListItem item = new StreetListItem();

			// Combines master data fields with the special entry's day, id and time window.
			SetSpInfoToStreetItem(item, quest, special);

			return item;
        }
    }
}
