/*
 * Drives the tutorial as a per-frame state machine over the PHASE values, showing prepared UI
 * panels and placeholder sprites in place of live game screens. Initialize loads the sprites, the
 * command data and an additive mini-event scene; after that, Update runs the current phase group's
 * updater and, whenever NextPhase differs from the current phase, adopts it and runs that group's
 * initializer. Initializers switch panels and queue TutorialCommand objects, and _ProcessCommand
 * works through that queue head first. When the queue empties, the updaters advance one enum value
 * through _ShiftPhase. Some transitions are reported to the server first, with retries, and the
 * final phase fades out and calls the end callback given to Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SollaVan.Loader;

using BraleTor.Tutorial;

namespace SollaVan.Playing
{
	public class TutorialMain : MonoBehaviour
	{
		/// <summary>
		/// Values within each stage are consecutive integers because _ShiftPhase advances by adding
		/// 1, so P02_99 (4) becomes P03_00 (5) and P03_12 (17) becomes P03_99 (18). Inserting or
		/// reordering members shifts every later step and the step numbers sent to the server in
		/// _CoShiftPhase. Update's two switches must also list any new member, or it falls into
		/// their default branches.
		/// </summary>
		public enum PHASE
		{
			P00_00 = 0,
			P01_00 = 1,
			P01_99 = 2,
			P02_00 = 3,
			P02_99 = 4,

			// ホーム画面表示、ピンク手紙選択状態
			P03_00 = 5, P03_01, P03_02, P03_03, P03_04, P03_05, P03_06, P03_07, P03_08, P03_09, P03_10, P03_11, P03_12, P03_99,

			// デッキ編成遷移
			P04_00 = 19, P04_01, P04_02, P04_03, P04_04, P04_05, P04_99,

			// ガチャ実行
			P05_00 = 26, P05_01, P05_02, P05_03, P05_99,

			// レベルアップ
			P06_00 = 31, P06_01, P06_02, P06_03, P06_99,

			// チュートリアル終了
			P99_00 = 99,
		};

		/// <summary>
		/// Each label is cast to int and used as an index into Panels, so this order must match the
		/// order of the Panels list assigned to the component; for example, REGIST must be
		/// Panels[1].
		/// </summary>
		private enum PANEL_LABEL
		{
			CHARA_STAND = 0,
			REGIST,
			NOW_LOADING,
			NOW_CONNECTING,
			FADE,
			FIGHTER_SELECT,
			FIGHTER_TITLE,
			FIGHTER_LIST,
			FIGHTER_REWARD,
			FIGHTER_GRID,
			TOP_MENU,
			HOME,
			DECK_FORMATION,
			DECK_FIGHTER_SELECT,
			DECK_FIGHTER_SELECT_KEN,
			DECK_FIGHTER_SELECT_GUILE,
			DECK_FORMATION_GUILE,
			SIDE_MENU,
			FIGHTER_REWARD_2,
			GACHA_TOP,
			RETRY,
			FIGHTER_ATK_EFFECT,
		};

		public GameObject RootUi;
		public List<GameObject> DummySprite;
		/// <summary>
		/// Indexed by PANEL_LABEL throughout, so it needs at least as many entries as that enum has
		/// members, in the same order.
		/// </summary>
		public List<UIPanel> Panels;
		public TutorialHudTouchRegion TouchRegion;
		public TutorialHudAppealRegion AppealRegion;
		public TutorialHudHandIcon HandIcon;

		/// <summary>
		/// Phase requested for the next change. Update copies it into _Phase and runs the matching
		/// initializer once per change; Initialize sets it to the starting phase, and later only
		/// _CoShiftPhase writes it, after any server report.
		/// </summary>
		public PHASE NextPhase;

		#region DummySprite
		public GameObject DummySpritePrefab;
		public List<string> DummySpriteFiles;
		public string DummySpritePath;
		public GameObject DummySpriteRoot;
		public Vector3 DummySpriteSize;
		#endregion

		/// <summary>
		/// Stays false until the mini-event scene reports ready, so Update does nothing during
		/// loading even though NextPhase is already set.
		/// </summary>
		private bool _IsInitialized = false;

		/// <summary>
		/// Starts at P00_00 so that the first initialized Update sees a difference from NextPhase
		/// and runs the starting phase's initializer.
		/// </summary>
		private PHASE _Phase = PHASE.P00_00;
		private CharacterMiniEventSceneTop _CharacterMiniEvent;
		/// <summary>
		/// FIFO queue of tutorial steps. Only index 0 is processed and removed, and an empty queue
		/// is what lets the phase updaters advance.
		/// </summary>
		private List<TutorialCommand> _Commands;
		private CommandResource _CommandResourceLoader;
		private System.Action _EndCallback;
		private System.Action _InitCallback;

		// コマンドの終了処理を若干柔軟にするため追加
		public System.Action CommandFinishAction;

		// クエストエモーション呼び出し用
		private QuestTutorial _QuestTutorial;
		// 「主人公＆ポケットの服部が出てくるシーン」の名前入力画面用
		private DialogNameInput _DialogNameInput;
		// 入力された名前
		private string _InputUserName;

		// 入力チェック用の確認１画面
		private GameObject _Registration2;
		// 入力された場所ID
		private int _SelectedZipId;

		// 入力チェック用の確認２画面
		private GameObject _Registration3;

		// 襖的なクッションＧ
		private Animation _AnimeFade;

		/// <summary>
		/// True while a _CoShiftPhase coroutine runs, so the call to _ShiftPhase that Update
		/// repeats on every frame with an empty queue starts only one transition.
		/// </summary>
		private bool _WaitShiftPhase = false;

		//リトライ中か
		private bool _WaitRetry = false;


		// ダミースプライト挿入用のローダ
		DummySpriteLoader _DummySpriteLoader;

		// ガチャ関連
		private bool isGachaSceneLoadEnd = false;


		// 現在実施中のコマンドを返却
		private TutorialCommand _CurrentCommand
		{
			// Head of the queue, or null when it is empty; _ProcessCommand checks for null before
			// any other use.
			get
			{
				if (_Commands.Count == 0) return null;
				return _Commands[0];
			}
		}
		// 初期化が終わった
		public bool IsTutorialEnd
		{
			// True only once _Phase is P99_00, which is set after the final step has been accepted
			// by the server and the clear flag has been saved.
			get { return (_Phase == PHASE.P99_00) ? true : false; }
		}

		private void Start()
		{
		}

		/// <summary>
		/// Each frame runs the current group's updater first. If NextPhase has changed, it then
		/// switches _Phase and runs the new group's initializer in the same frame, so commands
		/// queued by an initializer are first processed on the following frame.
		/// </summary>
		private void Update()
		{
			if (_IsInitialized == false) return;
			switch (_Phase)
			{
				case PHASE.P00_00:
					break;
				case PHASE.P01_00:
				case PHASE.P01_99:
					_UpdatePhase01();
					break;
				case PHASE.P02_00:
				case PHASE.P02_99:
					_UpdatePhase02();
					break;
				case PHASE.P03_00:
				case PHASE.P03_01:
				case PHASE.P03_02:
				case PHASE.P03_03:
				case PHASE.P03_04:
				case PHASE.P03_05:
				case PHASE.P03_06:
				case PHASE.P03_07:
				case PHASE.P03_08:
				case PHASE.P03_09:
				case PHASE.P03_10:
				case PHASE.P03_11:
				case PHASE.P03_12:
				case PHASE.P03_99:
					_UpdatePhase03();
					break;
				case PHASE.P04_00:
				case PHASE.P04_01:
				case PHASE.P04_02:
				case PHASE.P04_03:
				case PHASE.P04_04:
				case PHASE.P04_05:
				case PHASE.P04_99:
					_UpdatePhase04();
					break;
				case PHASE.P05_00:
				case PHASE.P05_01:
				case PHASE.P05_02:
				case PHASE.P05_03:
				case PHASE.P05_99:
					_UpdatePhase05();
					break;
				case PHASE.P06_00:
				case PHASE.P06_01:
				case PHASE.P06_02:
				case PHASE.P06_03:
				case PHASE.P06_99:
					_UpdatePhase06();
					break;
				default:
					break;
			}

			// A change made inside the updater above is picked up here within the same Update, for
			// example when _ShiftPhase needs no server report.
			if (_Phase != NextPhase)
			{
				_Phase = NextPhase;
				switch (_Phase)
				{
					case PHASE.P00_00:
						break;
					case PHASE.P01_00:
					case PHASE.P01_99:
						_InitializePhase01();
						break;
					case PHASE.P02_00:
					case PHASE.P02_99:
						_InitializePhase02();
						break;
					case PHASE.P03_00:
					case PHASE.P03_01:
					case PHASE.P03_02:
					case PHASE.P03_03:
					case PHASE.P03_04:
					case PHASE.P03_05:
					case PHASE.P03_06:
					case PHASE.P03_07:
					case PHASE.P03_08:
					case PHASE.P03_09:
					case PHASE.P03_10:
					case PHASE.P03_11:
					case PHASE.P03_12:
					case PHASE.P03_99:
						_InitializePhase03();
						break;
					case PHASE.P04_00:
					case PHASE.P04_01:
					case PHASE.P04_02:
					case PHASE.P04_03:
					case PHASE.P04_04:
					case PHASE.P04_05:
					case PHASE.P04_99:
						_InitializePhase04();
						break;
					case PHASE.P05_00:
					case PHASE.P05_01:
					case PHASE.P05_02:
					case PHASE.P05_03:
					case PHASE.P05_99:
						_InitializePhase05();
						break;
					case PHASE.P06_00:
					case PHASE.P06_01:
					case PHASE.P06_02:
					case PHASE.P06_03:
					case PHASE.P06_99:
						_InitializePhase06();
						break;
					// P99_00 and any value not listed land here, so reaching the end phase
					// triggers the fade-out and the end callback.
					default:
						_InitializeEnd();
						break;
				}
			}
		}

		#region Coroutine Initialize
		/// <summary>
		/// The caller must run this coroutine before the tutorial starts. initCallback is invoked
		/// directly by _OnReadyCharacterMiniEvent and so must be non-null; endCallback is invoked
		/// when P99_00 is initialized. The phase machine stays idle until the mini-event scene
		/// signals ready, which can take several frames.
		/// </summary>
		public IEnumerator Initialize(PHASE start_phase, System.Action initCallback, System.Action endCallback)
		{
			NextPhase = start_phase;
			_InitCallback = initCallback;
			_EndCallback = endCallback;

			// Resets both wait flags so that neither a pending shift nor a retry prompt blocks
			// this run.
			_WaitShiftPhase = false;
			_WaitRetry = false;

			TouchRegion.Setup();
			AppealRegion.Setup();
			HandIcon.Setup();

			RootUi.SetActive(true);

			_Commands = new List<TutorialCommand>();
			CommandFinishAction = null;

			// The loading panel stays up until _OnReadyCharacterMiniEvent hides it.
			SetNowLoadingPanel(true);

			// Waits until the placeholder sprites are loaded and instantiated under
			// DummySpriteRoot; SPRITE commands later select among them by index.
			yield return StartCoroutine(LoadDummySprite());

			// コマンドファイルを読み込み
			_CommandResourceLoader = new CommandResource();
			// Command lists are fetched from this loader by number with GetCommands, from 0 for
			// P02_00 to 23 for P06_03.
			yield return StartCoroutine(_CommandResourceLoader.Loading(this, null));

			// Phase02
			GameObject Registration1 = Util.Find(Panels[(int)PANEL_LABEL.REGIST].gameObject, "Registration1", true);
			// Submitting the name-entry dialog calls OnNameInputOk, which starts the name, area
			// and confirm sequence.
			_DialogNameInput = Util.AddComponentIfNotExist<DialogNameInput>(Registration1);
			_DialogNameInput.onSubmit = this.OnNameInputOk;

			_Registration2 = Util.Find(Panels[(int)PANEL_LABEL.REGIST].gameObject, "Registration2", true);
			// Zero marks that no area has been chosen yet; OpenSelectZip uses it to apply its
			// first-time scroll position and default.
			_SelectedZipId = 0;
			_Registration3 = Util.Find(Panels[(int)PANEL_LABEL.REGIST].gameObject, "Registration3", true);
			// The confirm screen's two buttons send OnButtonInputOk and OnButtonInputCancel to
			// this object by message name, so those method names must stay as they are.
			GameObject Button_A = Util.Find(_Registration3, "Button_A", true);
			main.SetButtonMessage(Button_A, "OnButtonInputOk", gameObject);
			GameObject Button_B = Util.Find(_Registration3, "Button_B", true);
			main.SetButtonMessage(Button_B, "OnButtonInputCancel", gameObject);

			// 襖閉める
			GameObject sprite = Util.Find(Panels[(int)PANEL_LABEL.FADE].gameObject, "SpriteBackground", true);
			_AnimeFade = Util.GetComponent<Animation>(sprite, true);
			// Needs _AnimeFade from the line above; sets the fade sprite's alpha to 1 before
			// anything is shown.
			FadeReset();

			// Loading the scene additively keeps this tutorial's objects alive. Its top object is
			// then looked up by name and must exist once loading completes.
			AsyncOperation ao = Application.LoadLevelAdditiveAsync("CharacterMiniEvent");
			yield return ao;
			_CharacterMiniEvent =  Util.GetComponent<CharacterMiniEventSceneTop>(Util.FindActive("CharacterMiniEventSceneTop", true), true);
			// Control continues in _OnReadyCharacterMiniEvent when the scene reports ready.
			_CharacterMiniEvent.ReadyAnimation(new CharacterMiniEventInfo(), new System.Action(_OnReadyCharacterMiniEvent));

			// Runs right after ReadyAnimation is requested, without waiting for its callback.
			maintenanceManagerInitialize();
		}
		#endregion

		/// <summary>
		/// Rebuilds DummySprite from scratch: it destroys the existing children of DummySpriteRoot,
		/// loads the textures, and creates one inactive object per texture. Textures are paired
		/// with DummySpriteFiles by position, so the returned list must follow the file list's
		/// order and be no longer than it.
		/// </summary>
		private IEnumerator LoadDummySprite()
		{
			this._DummySpriteLoader = new DummySpriteLoader();

			// 子オブジェクトを削除する処理を追加
			foreach (Transform childObject in DummySpriteRoot.transform) Util.Destroy(childObject.gameObject);

			// スプライトロード
			yield return StartCoroutine(this._DummySpriteLoader.Loading(DummySpritePath, DummySpriteFiles));

			List<Texture2D> texList = this._DummySpriteLoader.GetDummySpriteList(DummySpriteFiles);
			DummySprite = new List<GameObject>();
			int listIndex = 0;
			foreach (Texture2D tex in texList)
			{
				string filename = this.DummySpriteFiles[listIndex];
				this.CreateDummySprite(filename, tex);
				listIndex++;
			}
		}

		/// <summary>
		/// Instances start inactive and only a SPRITE command shows them. Each instance's position
		/// in DummySprite equals its file's position in DummySpriteFiles, which is the index those
		/// commands use.
		/// </summary>
		private void CreateDummySprite(string objectName, Texture2D tex)
		{
			// プレハブから実態化させて設定していくｗ
			GameObject prefab = Util.Instantiate<GameObject>(DummySpritePrefab);
			prefab.SetActive(false);
			prefab.transform.parent = this.DummySpriteRoot.transform;
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			prefab.name = objectName;
			UITexture dummyTexture = Util.GetComponent<UITexture>(prefab, true);
			dummyTexture.mainTexture = tex;
			// Replaces the unit scale set above with the configured DummySpriteSize, so on-screen
			// size comes from that setting.
			prefab.transform.localScale = new Vector3(DummySpriteSize.x, DummySpriteSize.y, DummySpriteSize.z);
			DummySprite.Add(prefab);
		}
		/// <summary>
		/// Reuses a MaintenanceManager already on this object or adds one, then starts it for the
		/// tutorial context with the OnButtonMaintenanceMain message name.
		/// </summary>
		private void maintenanceManagerInitialize()
		{
			MaintenanceManager manager = this.GetComponent<MaintenanceManager>();

			if(manager == null)
			{
				manager = this.gameObject.AddComponent<MaintenanceManager>();
			}
			manager.startManager(MaintenanceManager.Place.Tutorial,"OnButtonMaintenanceMain");
		}


		// キャラ待ちなのであまり意味はないかも
		// とりあえず流しておくｗ
		private void _OnReadyCharacterMiniEvent()
		{
			// Runs the caller's callback first, then hides the loading panel, and only then lets
			// Update drive the phases.
			_InitCallback();
			SetNowLoadingPanel(false);
			_IsInitialized = true;
		}

		/// <summary>
		/// Tears down in order: the mini-event end animation finishes first, then the quest
		/// tutorial, if present, goes through its own MyDestroy, then the mini-event object is
		/// destroyed and the loaded sprites are cleared. callback runs last in both branches.
		/// </summary>
		public void MyDestroy(System.Action callback)
		{
			// コールバックに無名メソッド渡しているので、最後に渡した内容が実行されるので、
			// 一番後ろにメソッド本体を渡しておく↓
			_CharacterMiniEvent.EndAnimation(new System.Action(() => {
				if (this._QuestTutorial != null)
				{
					// Quest
					_QuestTutorial.MyDestroy(new System.Action(() => {
						Util.Destroy(_CharacterMiniEvent.gameObject);
						Util.Destroy(_QuestTutorial.gameObject);
						_QuestTutorial = null;
						if (this._DummySpriteLoader != null)
						{
							this._DummySpriteLoader.Clear();
						}
						callback();
					}));
				}
				else
				{
					Util.Destroy(_CharacterMiniEvent.gameObject);
					if (this._DummySpriteLoader != null)
					{
						this._DummySpriteLoader.Clear();
					}
					callback();
				}
			}));
		}

		private void _ShiftPhase()
		{
			// A transition already in flight wins; later requests are dropped, not queued.
			if (_WaitShiftPhase) return;

			// The next phase is the current value plus one, except that P06_99 and P99_00 both go
			// to P99_00, since 36 is not a defined phase. This local shadows the NextPhase field,
			// which only the coroutine writes.
			PHASE NextPhase = (_Phase != PHASE.P99_00 && _Phase != PHASE.P06_99) ? (PHASE)_Phase + 1 : PHASE.P99_00;
			_WaitShiftPhase = true;
			StartCoroutine(_CoShiftPhase(NextPhase));
		}

		/// <summary>
		/// For the listed phases, the step is reported to the server before the change takes
		/// effect. All other phases finish without yielding, so NextPhase is set during the
		/// StartCoroutine call itself. A failed report shows the retry panel, waits for
		/// OnButtonRetry, and sends the same report again until the response code is 0.
		/// </summary>
		private IEnumerator _CoShiftPhase(PHASE nextPhase)
		{
			switch (nextPhase)
			{
				case PHASE.P02_00:
				case PHASE.P03_00:
				case PHASE.P04_00:
				case PHASE.P05_00:
				case PHASE.P05_01:
				case PHASE.P99_00:
					{
						while (true)
						{
							int savePhase = (int)nextPhase;
							// Entering P05_01 is reported as step P06_00 (31) instead of its own
							// value 27.
							if (nextPhase == PHASE.P05_01)
							{
								savePhase = (int)PHASE.P06_00;
							}
							WebFunc.UserStepBG(savePhase);
							SetPanels(PANEL_LABEL.NOW_CONNECTING, true);
							// WaitCheck is polled once per frame while the request is pending,
							// with the connecting panel shown.
							while (WebUtil.WaitCheck(true))
							{
								yield return 0;
							}
							SetPanels(PANEL_LABEL.NOW_CONNECTING, false);

							if (WebUtil.ResponseData(WebUtil.GetComData) != 0)
							{
								SetPanels(PANEL_LABEL.RETRY, true);
								_WaitRetry = true;
								while (_WaitRetry) yield return 0;
							}
							else
							{
								break;
							}
						}
					}
					break;
			}
			// The clear flag is written only after the final step has been accepted.
			if (nextPhase == PHASE.P99_00)
			{
				PlayerPrefsManager.TutorialClear();
			}
			// Setting NextPhase is what makes Update run the next initializer; the wait flag is
			// cleared only after that, so no new shift can start in between.
			NextPhase = nextPhase;
			_WaitShiftPhase = false;
		}

		/// <summary>
		/// Entry point for other objects, such as commands, to request the same one-step advance.
		/// </summary>
		public void ShiftPhase()
		{
			_ShiftPhase();
		}

		/// <summary>
		/// Appends to the end of the queue, so the command runs after everything already queued.
		/// </summary>
		public void CommandAdd(TutorialCommand cmd)
		{
			_Commands.Add(cmd);
		}

		/// <summary>
		/// Has an effect only while _CoShiftPhase waits on a failed report; clearing the flag
		/// releases that loop to resend.
		/// </summary>
		private void OnButtonRetry()
		{
			if (_WaitRetry)
			{
				SetPanels(PANEL_LABEL.RETRY, false);
				_WaitRetry = false;
			}
		}

		#region Phase01
		/// <summary>
		/// P01_00 starts LoadStreet; P01_99 only holds while the quest runs.
		/// </summary>
		private void _InitializePhase01()
		{
			switch (_Phase)
			{
				case PHASE.P01_00:
					StartCoroutine(LoadStreet());
					break;
				case PHASE.P01_99:
					break;
			}
		}
		/// <summary>
		/// When the queue is empty, a pending CommandFinishAction runs once and is cleared in place
		/// of advancing. Otherwise P01_00 advances at once to P01_99, and only LoadStreet's
		/// completion callback leaves P01_99.
		/// </summary>
		private void _UpdatePhase01()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				if (CommandFinishAction != null)
				{
					CommandFinishAction();
					CommandFinishAction = null;
				}
				else
				{
					if (_Phase != PHASE.P01_99)
					{
						_ShiftPhase();
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Creates a temporary host object for QuestTutorial, loads and initializes it, and hides
		/// both it and the dummy sprite panel while the fade sprite is reset to full alpha. After
		/// one frame it fades in and starts the quest. When the quest ends, it destroys the host,
		/// shows the sprites again and advances to P02_00, a step that is reported to the server.
		/// </summary>
		private IEnumerator LoadStreet()
		{
			SetNowLoadingPanel(true);

			GameObject temp = new GameObject("QuestInstantObject");
			_QuestTutorial = temp.AddComponent<QuestTutorial>();
			yield return StartCoroutine(_QuestTutorial.Load(gameObject));
			yield return StartCoroutine(_QuestTutorial.Init(this));

			_QuestTutorial.Hide();
			Hide();

			SetNowLoadingPanel(false);
			FadeReset();

			yield return 0;

			// FadeIn calls back only after its animation stops, so the quest starts after the
			// fade-in has finished.
			FadeIn(() =>
			{
				_QuestTutorial.QuestStart(new System.Action(() =>
				{
					Util.Destroy(temp);
					Show();
					_ShiftPhase();
				}));
			});
		}
		
		#region Phase02
		/// <summary>
		/// P02_00 sets the fade alpha to 0 directly and queues command list 0; P02_99 opens the
		/// registration panel at the name-entry dialog.
		/// </summary>
		private void _InitializePhase02()
		{
			switch (_Phase)
			{
				case PHASE.P02_00:
					SetNowLoadingPanel(false);
					// チュートリアルからのロードだとフェードが戻っているせいで
					// 「はじめから」デモだとブラックアウトしてるので一応対策
					FadeReset(0f);
					AudioToolkitRequest.PlayBGM("mm_02");
					_Commands.AddRange(_CommandResourceLoader.GetCommands(0));
					break;
				case PHASE.P02_99:
					Panels[(int)PANEL_LABEL.REGIST].gameObject.SetActive(true);

					_DialogNameInput.gameObject.SetActive(true);
					break;
			}
		}
		private void _UpdatePhase02()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				if (CommandFinishAction != null)
				{
					CommandFinishAction();
					CommandFinishAction = null;
				}
				else
				{
					// P02_99 is not advanced here; WaitChangeUserNameAndZip shifts once the server
					// accepts the name and area.
					if (_Phase != PHASE.P02_99)
					{
						_ShiftPhase();
					}
				}
			}
		}

		/// <summary>
		/// Stores the entered name and moves on to area selection.
		/// </summary>
		private void OnNameInputOk(string inputname)
		{
			_DialogNameInput.gameObject.SetActive(false);
			_InputUserName = inputname;
			OpenSelectZip();
		}
		/// <summary>
		/// Going back from area selection returns to name entry and keeps _SelectedZipId.
		/// </summary>
		private void OnButtonSelectZipBack(GameObject obj)
		{
			_Registration2.SetActive(false);
			_DialogNameInput.gameObject.SetActive(true);
		}
		private void OnButtonSelectZip(GameObject obj)
		{
			_Registration2.SetActive(false);

			// The id is the part of the parent's name after its first four characters, so a parent
			// named Item07 gives 7; a remainder that is not an integer makes int.Parse throw.
			int selectZipId = int.Parse(obj.transform.parent.name.Substring(4));
			_SelectedZipId = selectZipId;

			OpenInputConfirm();
		}
		private void OnButtonInputOk()
		{
			_Registration3.SetActive(false);
			StartCoroutine(WaitChangeUserNameAndZip());
		}
		/// <summary>
		/// Cancel returns to name entry, not to area selection.
		/// </summary>
		private void OnButtonInputCancel()
		{
			_Registration3.SetActive(false);
			_DialogNameInput.gameObject.SetActive(true);
		}
		/// <summary>
		/// Shows the area list and rebinds its Back button and the item buttons each time it opens.
		/// Only on the first open, while _SelectedZipId is 0, does it scroll the list to y 1130 and
		/// preselect id 13; after Back or an error, the earlier choice is kept.
		/// </summary>
		private void OpenSelectZip()
		{
			_Registration2.SetActive(true);
			
			GameObject Button_Back = Util.Find(Panels[(int)PANEL_LABEL.REGIST].gameObject, "Button_Back", true);
			main.SetButtonMessage(Button_Back, "OnButtonSelectZipBack", gameObject);

			// なぜか東京タワーが初期位置だと移動してないので、リセットする。
			// 初期値が東京だから別々なのだと思うけど、記者会見で移動して帰ってくると
			// すでに全体リストの東京タワーが中央にいる状態なのに何で移動してるのだろうか…
			// SpringPanelしてない奴をSpringPanelされてるから記者会見で初期化しておかないと
			// チュートリアルで呼ばれるおみくじソートリストの初期エフェクトで動いてしまう。
			// 本来ならここで初期化しておきたいが…ちょっと気持ち悪い設計になっているので…
			if (_SelectedZipId == 0)
			{
				GameObject temp = Util.Find(_Registration2, "Panel(softclip)", true);
				Vector3 position = temp.transform.localPosition;
				position.y = 1130f;
				SpringPanel.Begin(temp, position, 10f);
				_SelectedZipId = 13; // 東京の場所IDは★として
			}

			GameObject grid = Util.Find(Panels[(int)PANEL_LABEL.REGIST].gameObject, "UITable", true);
			// The loop bound and the {0:00} format must match the object names; for example, i = 5
			// looks up Item05.
			for (int i = 1; i <= 47; i++)
			{
				GameObject target = Util.Find(grid, string.Format("Item{0:00}", i), true);
				main.SetButtonMessage(target, "OnButtonSelectZip", gameObject);
			}
		}
		/// <summary>
		/// Fills the confirm screen with the entered name and the area name looked up by the
		/// selected id.
		/// </summary>
		private void OpenInputConfirm()
		{
			_Registration3.SetActive(true);
			main.SetLabelText("PlayerName", _InputUserName, _Registration3);
			MasterDB.ZipData zip = MasterDB.GetZipDataByID(_SelectedZipId);
			main.SetLabelText("PlayerLocation", zip.zip_name, _Registration3);
		}

		/// <summary>
		/// Sends the name and area, then requests user data, waiting for each response in turn. A
		/// nonzero code from either request shows an error dialog, waits for a button press and
		/// returns to area selection. On success it fades out, hides the registration panel and
		/// advances to P03_00.
		/// </summary>
		private IEnumerator WaitChangeUserNameAndZip()
		{
			SetWaitPanel(true);
			WebFunc.UserModifyBG(_InputUserName, _SelectedZipId);
			while (WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			int ret = WebUtil.ResponseData(WebUtil.GetComData);
			if (ret != 0)
			{
				SetWaitPanel(false);
				DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Panels[(int)PANEL_LABEL.REGIST].gameObject);
				MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(ret);
				// Code 9999 is shown with message 203 in place of its own entry.
				if (ret == 9999)
				{
					error = MasterDB.GetErrorMessageById(203);
				}
				dialog.messageText = error.dialog_message;
				dialog.SetButtonText(error.button1);
				Vector3 v = dialog.transform.localPosition;
				dialog.transform.localPosition = v;
				// selectedButton stays 0 until the player presses a dialog button.
				while (dialog.selectedButton == 0)
				{
					yield return 0;
				}
				Object.Destroy(dialog.gameObject);
				OpenSelectZip();
				yield break;
			}
			Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[1]);
			while (WebUtil.WaitCheck(true))
			{
				yield return 0;
			}
			ret = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
			SetWaitPanel(false);
			if (ret != 0)
			{
				DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Panels[(int)PANEL_LABEL.REGIST].gameObject);
				MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(ret);
				if (ret == 9999)
				{
					error = MasterDB.GetErrorMessageById(203);
				}
				dialog.messageText = error.dialog_message;
				dialog.SetButtonText(error.button1);
				Vector3 v = dialog.transform.localPosition;
				dialog.transform.localPosition = v;
				while (dialog.selectedButton == 0)
				{
					yield return 0;
				}
				Object.Destroy(dialog.gameObject);
				OpenSelectZip();
				yield break;
			}
			// The shift to P03_00 happens in the fade-out callback and is itself reported to the
			// server by _CoShiftPhase before the next initializer runs.
			FadeOut(() =>
			{
				Panels[(int)PANEL_LABEL.REGIST].gameObject.SetActive(false);
				_ShiftPhase();
			});
		}
		#endregion
		#region Phase03
		/// <summary>
		/// Each case sets up one step on entry, and most queue a numbered command list that
		/// advances the phase once it is used up. P03_01, P03_07 and P03_10 instead advance from
		/// their own callbacks, which is why _UpdatePhase03 skips them.
		/// </summary>
		private void _InitializePhase03()
		{
			switch (_Phase)
			{
				case PHASE.P03_00:
					AudioToolkitRequest.PlayBGM("mm_02");
					_Commands.AddRange(_CommandResourceLoader.GetCommands(1));
					break;
				case PHASE.P03_01:
					{
						// The SPRITE command shows placeholder sprite 1 and ends at once, so the
						// queue empties while the fade-in is still playing.
						_Commands.Add(new TutorialCommandSprite(1));
						SetPanels(PANEL_LABEL.TOP_MENU, true);
						SetPanels(PANEL_LABEL.SIDE_MENU, true);
						SetPanels(PANEL_LABEL.HOME, true);
						SetHomeCard(101001012);			// カード名テキスト修正 ゴリ押し配置対応
						// Shifting from this fade callback is the only way out of P03_01, because
						// _UpdatePhase03 does not advance it.
						FadeIn(new System.Action(() => {_ShiftPhase();}));
					}
					break;
				case PHASE.P03_02:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(2));
					}
					break;
				case PHASE.P03_03:
					{
						SetPanels(PANEL_LABEL.HOME, false);
						AudioToolkitRequest.PlayBGM("mm_07");
						_Commands.AddRange(_CommandResourceLoader.GetCommands(3));
						// パネルOpen
						OpenFighterSelectPanel();
					}
					break;
				case PHASE.P03_04:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(4));
						SetPanels(PANEL_LABEL.FIGHTER_SELECT, false);
						// パネルOpen
						OpenFighterListPanel();
					}
					break;
				case PHASE.P03_05:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(5));
						SetPanels(PANEL_LABEL.FIGHTER_LIST, false);
						// パネルOpen
						OpenFighterGridPanel();

						//ステータス表示設定
						SetFighterParam(450, 1000, 650, 10);
					}
					break;
				case PHASE.P03_06:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(6));
						SetPanels(PANEL_LABEL.FIGHTER_REWARD, true);
					}
					break;
				case PHASE.P03_07:
					{
						SetPanels(PANEL_LABEL.FIGHTER_REWARD, false);
						// パネルOpen
						SetTopMenuCoinNum(17);

						// The Line01 slider fills and Grid01 plays its clear animation, then the
						// +15 attack effect runs. Its midpoint callback raises the shown attack
						// from 1000 to 1015, and its end callback advances to P03_08.
						OpenFighterGrid(
							"Line01",
							"Grid01", 
							delegate{
								ATKUpEffectPlay(15,
								delegate{
						 			SetFighterParam(450, 1015, 650, 10);
									},
								delegate{	_ShiftPhase(); });
							});
					}
					break;
				case PHASE.P03_08:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(7));
					}
					break;
				case PHASE.P03_09:
					{
						SetPanels(PANEL_LABEL.FIGHTER_REWARD_2, true);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(8));
					}
					break;
				case PHASE.P03_10:
					{
						SetPanels(PANEL_LABEL.FIGHTER_REWARD_2, false);
						// パネルOpen

						OpenFighterGrid(
							"Line02",
							"Grid02", 
							delegate{ _ShiftPhase(); });

						// The coin display goes from 17, set in P03_07, to 14 here.
						SetTopMenuCoinNum(14);
					}
					break;
				case PHASE.P03_11:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(9));
					}
					break;
				case PHASE.P03_12:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(10));
					}
					break;
				case PHASE.P03_99:
					{
						// No commands are queued, so the next update finds the queue empty and
						// advances to P04_00.
						SetPanels(PANEL_LABEL.FIGHTER_GRID, false);
						SetPanels(PANEL_LABEL.FIGHTER_TITLE, false);
					}
					break;
			}
		}
		/// <summary>
		/// After any pending CommandFinishAction, an empty queue advances every phase except the
		/// three that advance from their own callbacks.
		/// </summary>
		private void _UpdatePhase03()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				if (CommandFinishAction != null)
				{
					CommandFinishAction();
					CommandFinishAction = null;
				}
				else
				{
					switch (_Phase)
					{
						//---------------------------------------
						// 隠しフェーズに渡るとき手を離されてしまうとエラーになるので暫定対策（修正 新遊び歩き用に追加）
						case PHASE.P03_07:
						case PHASE.P03_10:
						case PHASE.P03_01:
							//---------------------------------------
							break;
						default:
							_ShiftPhase();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Activates the title panel and sets its two labels; the three Open...Panel methods use
		/// it.
		/// </summary>
		private void SetupAndOpenFighterTitle(string title, string subTitle)
		{
			GameObject fighterTitle = SetPanels(PANEL_LABEL.FIGHTER_TITLE, true);
			Util.FindAndGetComponent<UILabel>(fighterTitle, "aLabel_menuTitle1").text = title;
			Util.FindAndGetComponent<UILabel>(fighterTitle, "aLabel_menuTitle2").text = subTitle;
		}

		private void OpenFighterSelectPanel()
		{
			GameObject fighterSelect = SetPanels(PANEL_LABEL.FIGHTER_SELECT, true);
			GameObject obj2 = Util.Find(fighterSelect, "charaL", true);
			obj2.SetActive(true);

			SetupAndOpenFighterTitle(
						MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_TOP_1"),
						MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_TOP_2")
						);
		}
		
		private void OpenFighterListPanel()
		{
			GameObject fighterList = SetPanels(PANEL_LABEL.FIGHTER_LIST, true);

			SetupAndOpenFighterTitle(
						MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_LIST_1"),
						MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_LIST_2")
						);
		}

		/// <summary>
		/// The first title line is formatted with a fixed string, the second with the BASE master
		/// message.
		/// </summary>
		private void OpenFighterGridPanel()
		{
			GameObject fighterGrid = SetPanels(PANEL_LABEL.FIGHTER_GRID, true);

			SetupAndOpenFighterTitle(
						string.Format(MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_MAP_1"), "ベース"),
						string.Format(MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_MAP_2"), MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "BASE"))
						);
		}

		private void OpenFighterGridOpenConfirmPopup()
		{
			GameObject fighterReward = SetPanels(PANEL_LABEL.FIGHTER_REWARD, true);

		}

		private void OpenFighterGrid(string objLineName, string objGridName, System.Action callback)
		{
			StartCoroutine(StartAnimeOpenFighterGrid(objLineName, objGridName, callback));
		}

		/// <summary>
		/// Fills the line's slider from 0 to 1 over 0.2 seconds, then plays the grid's ClearAnim
		/// while its Off sprite stays opaque for one second and then turns transparent. It waits
		/// for ClearAnim to stop before hiding it and calling callback, so callers continue only
		/// after the whole effect.
		/// </summary>
		private IEnumerator StartAnimeOpenFighterGrid(string objLineName, string objGridName, System.Action callback)
		{
			string parentPathFormat = "02CharaMap/PanelMap/{0}";
			AudioToolkitRequest.PlaySE("se_labo_release");

			GameObject objLine = Util.Find(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, string.Format(parentPathFormat, objLineName), true);
			UISlider slider = Util.GetComponentInChildren<UISlider>(objLine);

			float time = 0f;
			while (true)
			{
				time += Time.deltaTime;

				// Progress is elapsed time divided by 0.2 s, clamped to 0..1. After 0.1 s the
				// slider reads 0.5, and the frame at or past 0.2 s sets exactly 1.
				float val = time / 0.2f;
				if (float.IsNaN(val))
				{
					val = 0f;
				}
				else if (float.IsInfinity(val))
				{
					val = 1f;
				}

				if (val < 0f)
				{
					val = 0f;
				}
				if (val > 1f)
				{
					val = 1f;
				}
				slider.sliderValue = val;

				if (time >= 0.2f)
				{
					break;
				}
				yield return 0;
			}

			GameObject target = Util.Find(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, string.Format(parentPathFormat, objGridName), true);

			GameObject ClearObj = Util.Find(target, "ClearAnim", true);
			ClearObj.SetActive(true);
			ClearObj.animation.Play();

			if (target != null)
			{
				GameObject off = Util.Find(target, "Off", true);
				UISprite offSprite = off.GetComponent<UISprite>();

				time = 0f;
				while (true)
				{
					time += Time.deltaTime;

					// This is a switch, not a fade: alpha is 1 until one second has passed and 0
					// from that frame on.
					float alpha = (time >= 1f) ? 0f : 1f;
					Color col = new Color(1f, 1f, 1f, alpha);
					offSprite.color = col;

					if (time >= 1f)
					{
						break;
					}
					yield return 0;
				}
			}

			while (ClearObj.animation.isPlaying)
			{
				yield return 0;
			}

			ClearObj.SetActive(false);

			callback();
		}

		/// <summary>
		/// Writes the four status numbers into the labels Item1 to Item4 of the grid panel.
		/// </summary>
		private void SetFighterParam(int hp, int atk, int def, float crt)
		{
			Util.FindAndGetComponent<UILabel>(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, "02CharaMap/Status/Item1/Num").text = hp.ToString();
			Util.FindAndGetComponent<UILabel>(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, "02CharaMap/Status/Item2/Num").text = atk.ToString();
			Util.FindAndGetComponent<UILabel>(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, "02CharaMap/Status/Item3/Num").text = def.ToString();
			Util.FindAndGetComponent<UILabel>(Panels[(int)PANEL_LABEL.FIGHTER_GRID].gameObject, "02CharaMap/Status/Item4/Num").text = crt.ToString();
		}

		/// <summary>
		/// Calls callback after the given number of frames; with 2 it yields twice. With 0 or less,
		/// it calls callback immediately during StartCoroutine.
		/// </summary>
		private IEnumerator Timer(int frames, System.Action callback)
		{
			int count = 0;
			while (count < frames)
			{
				yield return 0;
				count++;
			}

			callback();
		}
		#endregion

		private void ATKUpEffectPlay(int upATKNum, System.Action statusChangeCallcback, System.Action endCallback)
		{
			StartCoroutine(CoATKUpEffectPlay(upATKNum, statusChangeCallcback, endCallback));
		}

		/// <summary>
		/// Shows +N on the attack text and plays its animation for 1.5 seconds, calling
		/// statusChangeCallcback once after about 1.13 seconds (68/60). With upATKNum at 0 or less,
		/// the label is still set, but no animation plays and endCallback runs at once.
		/// </summary>
		private IEnumerator CoATKUpEffectPlay(int upATKNum, System.Action statusChangeCallcback, System.Action endCallback)
		{
			GameObject atkEffectObj = Panels[(int)PANEL_LABEL.FIGHTER_ATK_EFFECT].gameObject;
			GameObject atkObj = Util.Find(atkEffectObj, "ST_Up_ATK_Txt", true);
			main.SetLabelText("Txt_All_Top/ATK/Label", "+"+upATKNum, atkObj);

			// 60 * (90/60) * (1/60) reduces to 1.5, the effect's length in seconds, compared
			// against accumulated Time.deltaTime.
			float singleSecond = 60*(90/60f)*(1/60f);
			float count = 0;

			if (upATKNum > 0)
			{
				atkObj.SetActive(true);
				atkObj.animation.Play("ST_Up_Txt_ATK");

				count = 0;
				bool isParamChange = false;
				while (count < singleSecond)
				{
					count += Time.deltaTime;
					// The flag limits the status change to one call, since this check runs on
					// every frame past 68/60 s.
					if (!isParamChange && count > (68/60f) )
					{
						statusChangeCallcback();
						isParamChange = true;
					}
					yield return 0;
				}
			}

			endCallback();
		}

		#region Phase04
		/// <summary>
		/// Deck-building steps: each case switches the previous panel off and the next one on and
		/// queues one of command lists 11 to 16. P04_04 mirrors the hand icon and P04_05 restores
		/// it.
		/// </summary>
		private void _InitializePhase04()
		{
			switch (_Phase)
			{
				case PHASE.P04_00:
					{
						AudioToolkitRequest.PlayBGM("mm_02");
						SetPanels(PANEL_LABEL.TOP_MENU, true);
						SetPanels(PANEL_LABEL.SIDE_MENU, true);
						SetTopMenuCoinNum(14);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(11));
					}
					break;
				case PHASE.P04_01:
					{
						// 一瞬ゲームの絵が見えるから、ローディング表示してみる。
						SetNowLoadingPanel(true);
						// Commands are queued at once. The panel swap waits 2 frames, and the
						// loading panel is hidden 2 frames after that, so it covers the swap and
						// the card setup.
						_Commands.AddRange(_CommandResourceLoader.GetCommands(12));
						// キャラクターカードが画面から晒されないように、ちょっと遅延させる
						StartCoroutine(Timer(2, new System.Action(()=>{
							
							// サイドメニューを画面端から晒されないように非表示にするという、かなりのわがまモードｗ
							SetPanels(PANEL_LABEL.SIDE_MENU, false);

							GameObject objDeckFormation = SetPanels(PANEL_LABEL.DECK_FORMATION, true);
							SetupCardFace(objDeckFormation,
								101001012, //東条英機
								101003011, //真田信之
								101002011); //平将門


							// ローディング表示をちょっと遅延させて消して、カードの表示崩れが出ないようにしてみる。
							StartCoroutine(Timer(2, new System.Action(()=>{
								SetNowLoadingPanel(false);
							})));
						})));
					}
					break;
				case PHASE.P04_02:
					{
						SetPanels(PANEL_LABEL.DECK_FORMATION, false);
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT, true);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(13));
					}
					break;
				case PHASE.P04_03:
					{
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT, false);
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT_KEN, true);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(14));
					}
					break;
				case PHASE.P04_04:
					{
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT_KEN, false);
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT_GUILE, true);
						SwithHandIcon(true);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(15));
					}
					break;
				case PHASE.P04_05:
					{
						SetPanels(PANEL_LABEL.DECK_FIGHTER_SELECT_GUILE, false);
						GameObject panelDeckGuile = SetPanels(PANEL_LABEL.DECK_FORMATION_GUILE, true);
						SetupCardFace(panelDeckGuile,
							101001012, //東条英機
							101003011, //真田信之
							101007011); //嘉納治五郎
						SwithHandIcon(false);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(16));
					}
					break;
				case PHASE.P04_99:
					{
						SetPanels(PANEL_LABEL.DECK_FORMATION_GUILE, false);
					}
					break;
			}
		}
		/// <summary>
		/// Unlike phase 3, every step here advances as soon as the queue is empty and no
		/// CommandFinishAction is pending.
		/// </summary>
		private void _UpdatePhase04()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				if (CommandFinishAction != null)
				{
					CommandFinishAction();
					CommandFinishAction = null;
				}
				else
				{
					PHASE prevPhase = _Phase;
					_ShiftPhase();
				}
			}
		}

		/// <summary>
		/// Sets the three card slots of deck panel 01 from card ids, each built with
		/// MakeCardInfo(id, 1, 1, false); the given object must contain these exact child paths.
		/// </summary>
		private void SetupCardFace(GameObject objDeckFormation, long cardId01, long cardId02, long cardId03)
		{
			GameObject objCard;
			objCard = Util.Find(objDeckFormation, "DeckList/offsetDeck/PanelDeck01/CardUnit01/CharacterOn/CardUnit/CardFace", true);
			main.SetCardFaceDirect(objCard, MasterDBUtil.MakeCardInfo(cardId01, 1, 1, false), true);
			objCard = Util.Find(objDeckFormation, "DeckList/offsetDeck/PanelDeck01/CardUnit02/CharacterOn/CardUnit/CardFace", true);
			main.SetCardFaceDirect(objCard, MasterDBUtil.MakeCardInfo(cardId02, 1, 1, false), true);
			objCard = Util.Find(objDeckFormation, "DeckList/offsetDeck/PanelDeck01/CardUnit03/CharacterOn/CardUnit/CardFace", true);
			main.SetCardFaceDirect(objCard, MasterDBUtil.MakeCardInfo(cardId03, 1, 1, false), true);
		}
		#endregion
		#region Phase05
		/// <summary>
		/// Gacha steps: P05_01 hands off to the gacha scene, and the other cases show panels and
		/// queue command lists 17 to 19.
		/// </summary>
		private void _InitializePhase05()
		{
			switch (_Phase)
			{
				case PHASE.P05_00:
					{
						AudioToolkitRequest.PlayBGM("mm_06");
						SetPanels(PANEL_LABEL.TOP_MENU, true);
						SetPanels(PANEL_LABEL.SIDE_MENU, true);
						SetPanels(PANEL_LABEL.GACHA_TOP, true);
						SetTopMenuCoinNum(14);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(17));
					}
					break;
				case PHASE.P05_01:
					{
						GameObject gacha = Util.Find(Panels[(int)PANEL_LABEL.GACHA_TOP].gameObject, "GachaMain", true);

						// Starts the purchase flow on GachaMain by message with fixed parameters,
						// then hides the menu panels. The DummyTouch command queued below never
						// runs as a touch, because _ProcessCommand handles P05_01 by watching for
						// the Gacha object.
						gacha.SendMessage("SwitchTaskBuy", new SceneGacha.GachaBuyButton(){gachaId = 1100010010, gachaStandId = 110001, gachaRoundMin = 1, gachaRoundMax = 1, gachaRound = 1, paymentType = 2, paymentValue = 1, buyButtonMessage = "ガチャる"});


						// Reset so that _ProcessCommand starts P05_01 by waiting for the gacha
						// scene to load.
						isGachaSceneLoadEnd = false;
						SetPanels(PANEL_LABEL.TOP_MENU, false);
						SetPanels(PANEL_LABEL.SIDE_MENU, false);
						SetPanels(PANEL_LABEL.GACHA_TOP, false);
						_Commands.Add(new TutorialCommandDummyTouch());
					}
					break;
				case PHASE.P05_02:
					{
						SetPanels(PANEL_LABEL.TOP_MENU, true);
						SetPanels(PANEL_LABEL.SIDE_MENU, true);
						SetPanels(PANEL_LABEL.GACHA_TOP, true);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(18));
					}
					break;
				case PHASE.P05_03:
					{
						// Hides the Result child of the gacha panel before the next command list.
						GameObject gacha = Util.Find(Panels[(int)PANEL_LABEL.GACHA_TOP].gameObject, "Result", true);
						gacha.SetActive(false);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(19));
					}
					break;
				case PHASE.P05_99:
					{
						SetPanels(PANEL_LABEL.GACHA_TOP, false);
					}
					break;
			}
		}
		/// <summary>
		/// No CommandFinishAction check here: an empty queue advances right away.
		/// </summary>
		private void _UpdatePhase05()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				_ShiftPhase();
			}
		}
		#endregion
		#region Phase06
		/// <summary>
		/// Level-up steps with command lists 20 to 23. P06_99 queues nothing, so its first update
		/// advances to P99_00.
		/// </summary>
		private void _InitializePhase06()
		{
			switch (_Phase)
			{
				case PHASE.P06_00:
					{
						AudioToolkitRequest.PlayBGM("mm_02");
						SetPanels(PANEL_LABEL.TOP_MENU, true);
						SetPanels(PANEL_LABEL.SIDE_MENU, true);
						SetPanels(PANEL_LABEL.HOME, true);
						SetHomeCard(101001012);		// カード名テキスト修正 ゴリ押し配置対応
						_Commands.AddRange(_CommandResourceLoader.GetCommands(20));
					}
					break;
				case PHASE.P06_01:
					{
						SetPanels(PANEL_LABEL.TOP_MENU, false);
						SetPanels(PANEL_LABEL.SIDE_MENU, false);
						SetPanels(PANEL_LABEL.HOME, false);
						_Commands.AddRange(_CommandResourceLoader.GetCommands(21));
					}
					break;
				case PHASE.P06_02:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(22));

						AudioToolkitRequest.PlaySE("se_success");
					}
					break;
				case PHASE.P06_03:
					{
						_Commands.AddRange(_CommandResourceLoader.GetCommands(23));
					}
					break;
				case PHASE.P06_99:
					{
					}
					break;
			}
		}
		/// <summary>
		/// As in phase 5, an empty queue advances without consulting CommandFinishAction.
		/// </summary>
		private void _UpdatePhase06()
		{
			_ProcessCommand();
			if (_Commands.Count == 0)
			{
				_ShiftPhase();
			}
		}
		#endregion
		/// <summary>
		/// Fades out, then hands control to the endCallback given to Initialize.
		/// </summary>
		private void _InitializeEnd()
		{
			FadeOut(()=>{
				_EndCallback();
			});
		}
		/// <summary>
		/// Shows the child named Panel (DummySprite) if it exists; Hide is its counterpart, which
		/// LoadStreet uses while the quest runs.
		/// </summary>
		public void Show()
		{
			GameObject Panel_DummySprite = Util.Find(gameObject, "Panel (DummySprite)", true);
			if (Panel_DummySprite != null)
			{
				Panel_DummySprite.SetActive(true);
			}
		}
		public void Hide()
		{
			GameObject Panel_DummySprite = Util.Find(gameObject, "Panel (DummySprite)", true);
			if (Panel_DummySprite != null)
			{
				Panel_DummySprite.SetActive(false);
			}
		}

		public void SetNowLoadingPanel(bool value)
		{
			Panels[(int)PANEL_LABEL.NOW_LOADING].gameObject.SetActive(value);
		}

		/// <summary>
		/// Uses the same NOW_CONNECTING panel that _CoShiftPhase toggles while reporting steps.
		/// </summary>
		public void SetWaitPanel(bool value)
		{
			Panels[(int)PANEL_LABEL.NOW_CONNECTING].gameObject.SetActive(value);
		}

		/// <summary>
		/// Both fades play a named clip on _AnimeFade and call back once it stops, so Initialize
		/// must have set _AnimeFade first.
		/// </summary>
		public void FadeIn(System.Action callback)
		{
			StartCoroutine(CoFade("TutorialFadeIn", callback));
		}
		public void FadeOut(System.Action callback)
		{
			StartCoroutine(CoFade("TutorialFadeOut", callback));
		}
		/// <summary>
		/// Changes only the fade sprite's alpha and keeps its color; 1 is the default, and P02_00
		/// passes 0.
		/// </summary>
		public void FadeReset(float alpha = 1)
		{
			UISprite sprite = Util.GetComponent<UISprite>(_AnimeFade.gameObject, true);
			sprite.nodeColor = new Color(sprite.nodeColor.r, sprite.nodeColor.g, sprite.nodeColor.b, alpha);
		}
		private IEnumerator CoFade(string animeLabelName, System.Action callback)
		{
			_AnimeFade.Play(animeLabelName);
			while (_AnimeFade.IsPlaying(animeLabelName))
			{
				yield return 0;
			}
			callback();
		}
		/// <summary>
		/// Returns the panel's GameObject so callers can look up its children after toggling it.
		/// </summary>
		private GameObject SetPanels(PANEL_LABEL label, bool value)
		{
			GameObject target = Panels[(int)label].gameObject;
			target.SetActive(value);
			return target;
		}

		/// <summary>
		/// X scale is 125, or -125 when value is true, which mirrors the hand horizontally; y and z
		/// are kept.
		/// </summary>
		private void SwithHandIcon(bool value = false)
		{
			float scaleX = 125f;
			if(value){
				scaleX = scaleX * -1f;
			}
			HandIcon.gameObject.transform.localScale = new Vector3(scaleX, HandIcon.gameObject.transform.localScale.y, HandIcon.gameObject.transform.localScale.z);
		}

		/// <summary>
		/// Writes the number into the medal count label found at this fixed path in the top menu.
		/// </summary>
		private void SetTopMenuCoinNum(int num)
		{
			GameObject top = Panels[(int)PANEL_LABEL.TOP_MENU].gameObject;
			GameObject coin = Util.Find(top, "Anchor_Panel(Menu00Common)_top/offset_UsertStatusNew2/offset_Medal/Num_Medal", true);
			Util.GetComponent<UILabel>(coin, true).text = num.ToString();
		}

		/// <summary>
		/// Sets the home panel's single card face from a card id, the same way SetupCardFace does.
		/// </summary>
		private void SetHomeCard(long cardId)
		{
			GameObject home = Panels[(int)PANEL_LABEL.HOME].gameObject;
			GameObject card = Util.Find(home, "Card/card_offset/Card1/CardFace", true);
			main.SetCardFaceDirect(card, MasterDBUtil.MakeCardInfo(cardId, 1, 1, false), true);
		}

		#region コマンド処理
		/// <summary>
		/// Handles only the head command and removes at most one per frame, so each command starts
		/// on a later frame than the one that removed its predecessor. IsEnd is set either here,
		/// for the immediate types, or from callbacks, for touch and mini events.
		/// </summary>
		private void _ProcessCommand()
		{
			if (_CurrentCommand == null) return;

			// ガチャ中はガチャシーンの読み込みと終了を待つ
			if (_Phase == PHASE.P05_01)
			{
				// During P05_01 the command's type is ignored. The loading panel shows until an
				// object named Gacha exists; on a later frame where that object is gone, the
				// command is removed, which empties the queue and advances to P05_02.
				GameObject gachaScene = GameObject.Find("Gacha");
				if (!isGachaSceneLoadEnd)
				{
					isGachaSceneLoadEnd = (gachaScene != null);
					SetPanels(PANEL_LABEL.NOW_LOADING, !isGachaSceneLoadEnd);
					return;
				}
				if (gachaScene == null)
				{
					SetPanels(PANEL_LABEL.NOW_LOADING, false);
					_Commands.RemoveAt(0);
				}
				return;
			}

			// IsInitialized marks types that are set up once and then wait for a callback; types
			// that never set it are checked again each frame.
			if (!_CurrentCommand.IsInitialized)
			{
				switch (_CurrentCommand.Type)
				{
					// Activates only the sprite at SpriteIndex and deactivates the rest; an index
					// outside the list hides them all.
					case TutorialCommandType.SPRITE:
						for (int i = 0; i < DummySprite.Count; i++)
						{
							DummySprite[i].SetActive(i == _CurrentCommand.SpriteIndex);
						}
						_CurrentCommand.IsEnd = true;
						break;
					case TutorialCommandType.CHARA_STAND:
						Panels[(int)PANEL_LABEL.CHARA_STAND].gameObject.SetActive(_CurrentCommand.CharaStandActive);
						_CurrentCommand.IsEnd = true;
						break;
					// Shows the hand at HandPosition and arms the touch region; the command ends
					// only when _OnTouch is called.
					case TutorialCommandType.TOUCH:
						HandIcon.Call(_CurrentCommand.HandPosition);
						TouchRegion.Call(_CurrentCommand.TouchRegionCenter, _CurrentCommand.TouchRegionSize, _OnTouch);
						AudioToolkitRequest.PlaySE("se_ttl_04");
						_CurrentCommand.IsInitialized = true;
						break;
					case TutorialCommandType.CHARACTER_MINI_EVENT:
						_CharacterMiniEvent.StartAnimation(_CurrentCommand.CharacterMiniEventList, _OnEndCharacterMiniEvent);
						_CurrentCommand.IsInitialized = true;
						break;
					// Never marked initialized, so this check runs every frame until a frame where
					// mouse button 0 goes down.
					case TutorialCommandType.DUMMY_TOUCH:
						if (Input.GetMouseButtonDown(0))
						{
							_CurrentCommand.IsEnd = true;
						}
						break;
					case TutorialCommandType.DELETE_HOOK_TOUCH_SCREEN:
						_CurrentCommand.IsEnd = true;
						break;
				}
			}

			// A type not handled above leaves IsEnd unchanged here, so that command stays at the
			// head until something else ends it.
			if (_CurrentCommand.IsEnd)
			{
				_Commands.RemoveAt(0);
			}
		}

		/// <summary>
		/// Ends the current touch command and resets the hand icon, touch region and appeal region
		/// for the next one.
		/// </summary>
		private void _OnTouch()
		{
			AudioToolkitRequest.PlaySE("se_tap_01");
			_CurrentCommand.IsEnd = true;
			HandIcon.Reset();
			TouchRegion.Reset();
			AppealRegion.Reset();
		}

		/// <summary>
		/// Completion callback of the mini-event animation started by a CHARACTER_MINI_EVENT
		/// command.
		/// </summary>
		private void _OnEndCharacterMiniEvent()
		{
			_CurrentCommand.IsEnd = true;
		}
		#endregion

		#region ボリューム調整
		public void SetVolumeDown()
		{
		}
		public void SetVolumeReset()
		{
		}
		#endregion

		// とりあえず置いておきますが、使いません
		private void MoveTitle()
		{
			// Stops all audio with a 0.1 argument, clears master data, the asset cache and login
			// state, and then loads the Title2 scene.
			AudioToolkitRequest.StopAll(0.1f);
			MasterDBUtil.Clear();
			AssetResource.Clear();
			main.LoginClear();
			main.MainStartComplete = false;
			Application.LoadLevel("Title2");
		}
	}
}
