/*
 * Runs the title screen as a state machine on CurrentTitleScene: initialization, a preload of game
 * status, banner and master data, the opening movie, then the title buttons. A tap leads to a
 * retire dialog, the agreement, user creation, or a migration check followed by login. Login goes
 * on to user data, account restrictions, a stored maintenance command, asset bundles and the
 * tutorial, and ends by loading the main scene additively. Each step checks the current scene
 * value before it advances, so a call made out of order does nothing. Buttons reach this component
 * by method-name messages, so handler names must keep matching those strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Sollavo.Lib;
using Sollavo.Lib.Web;
using Sollavo.Lib.Web.Api.User;
using Sollavo.Lib.Web.Api.Info;

namespace SfsTitle {
	/// <summary>
	/// Buttons and dialogs call the handlers below by name, through main.SetButtonMessage and the
	/// back-button target. Renaming a handler breaks its button without any compile error.
	/// </summary>
	public class Title2 : MonoBehaviour {
		public TitleScene CurrentTitleScene = TitleScene.None;
		/// <summary>
		/// Read only while the scene is Movie: isPlaying ends the movie, now_scene gates skipping,
		/// and skip is written to skip it.
		/// </summary>
		public SceneTest MovieScene;

		/// <summary>
		/// Stops coInitialize from running twice. Start resets it to false just before calling
		/// Initialize.
		/// </summary>
		private bool _Initialized;
		/// <summary>
		/// Once a login has succeeded, LoginWait sends no new request and treats the result code as
		/// 0, so later calls go straight on to the user-data step.
		/// </summary>
		private bool _IsLogined;

		private GameObject _ObjectTitleRoot;
		private GameObject _ObjectUIRoot2D;

		private GameObject _ObjectNowLoadingPanel;
		private GameObject _ObjectWaitPanel;

		private GameObject _ObjectTouchScreen;
		private GameObject _ObjectBtnMigration;
		private GameObject _ObjectBtnGooglePlayLogin;
		private GameObject _ObjectBtnGooglePlayAchievement;

		/// <summary>
		/// Shown and hidden as a group by SetTitleButtons. PreLoad removes the migration button
		/// when the game is retired and the update-schedule button when it is hidden, so
		/// SetTitleButtons no longer touches them.
		/// </summary>
		private List<GameObject> _ObjectListTitleButtons;

		/// <summary>
		/// Added to this GameObject on first use by accountRestrictionsInitialize. The check,
		/// button and URL helpers all assume it is already set.
		/// </summary>
		private AccountRestrictions _AccountRestrictions;
		/// <summary>
		/// Keys and texts from the title message CSV, filled in coInitialize. The quit and
		/// migration dialogs read from it.
		/// </summary>
		private Dictionary<string, string> _MessageDict;
		private TutorialSetupper _TutorialSetupper;
		private TitleBanner _TitleBanner;

		// タイトルボタンを押せない時の状態，どこの処理に来たのか
		// 1:はじめて 2:遷移した後 3: 復帰 で取得
		private int _MaintenancePattern = 0;

		/// <summary>
		/// PlayerPrefs key that holds the client version for which the agreement was last accepted.
		/// </summary>
		private readonly string AGREEMENT_CLIENT_VERSION = "AgreementDispVersion";

		/// <summary>
		/// Default name and zip id sent with every user-creation request from CreateUserWait.
		/// </summary>
		private readonly string DEFAULT_USER_NAME = "名無しを究めし者";
		private readonly int DEFAULT_ZIP_ID = 1;

		#region DialogAction
		/// <summary>
		/// Callbacks stored by GeneralDialog1/GeneralDialog2 and run by the matching button
		/// handler. Opening another dialog of the same kind replaces the stored callback.
		/// </summary>
		public Action gen_dialog_done;
		public Action gen_dialog_yes;
		public Action gen_dialog_no;
		#endregion


		// TesterCode
		private Sollavo.Lib.Etc.TimeTester _TesterMoveMain;

		/// <summary>
		/// Returns false outside the Movie scene so MovieScene is only read while the movie is
		/// active.
		/// </summary>
		private bool IsMoviePlaying {
			get {
				if (CurrentTitleScene == TitleScene.Movie) {
					return MovieScene.isPlaying;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// The callback resets the state to None before Initialize. StartScenePreLoad only runs
		/// from None, so the preload starts once initialization completes.
		/// </summary>
		void Start()
		{
			StartCoroutine(CoStart(() => {
				_Initialized = false;
				CurrentTitleScene = TitleScene.None;
				Initialize(StartScenePreLoad);
			}));
		}
		
		/// <summary>
		/// Runs cb on the coroutine's first step, which happens inside StartCoroutine, so there is
		/// no frame delay.
		/// </summary>
		IEnumerator CoStart(Action cb)
		{
			cb();
			yield break;
		}

		/// <summary>
		/// Once the movie stops playing, the scene moves to MovieEnd, which is the only state
		/// StartSceneTitle accepts. On iPhone both Google Play fields are null, so the per-frame
		/// toggling below is skipped there.
		/// </summary>
		void Update()
		{
			switch(CurrentTitleScene) 
			{
				case TitleScene.Movie:
					if (!IsMoviePlaying) {
						// ムービーが終了したらタイトルモードにする
						CurrentTitleScene = TitleScene.MovieEnd;
						StartSceneTitle();
					}
					break;
			}

			// The login button shows while signed out and the achievement button shows while
			// signed in. They are re-evaluated every frame, so a login or logout made elsewhere is
			// picked up.
			if (_ObjectBtnGooglePlayLogin != null) {
				_ObjectBtnGooglePlayLogin.SetActive(!GooglePlayServiceController.instance.isLogin);
			}
			if (_ObjectBtnGooglePlayAchievement != null) {
				_ObjectBtnGooglePlayAchievement.SetActive(GooglePlayServiceController.instance.isLogin);
			}
		}

		/// <summary>
		/// In the Movie scene, a click while now_scene is strictly between 0 and 2 sets skip to 2.
		/// Because now_scene is compared as an int elsewhere, this means only value 1. Every other
		/// frame of the movie draws the fade.
		/// </summary>
		void OnGUI()
		{
			switch(CurrentTitleScene) 
			{
				case TitleScene.Movie:
					if(Input.GetMouseButtonDown(0) &&
						MovieScene.now_scene > 0 && MovieScene.now_scene < 2){
						MovieScene.skip = 2;
					}else{
						fade.drawFade();
					}
					break;
				case TitleScene.Title:
					// Label sits 50 px from the left and 25 px above the bottom of the screen.
					// Example: on a 720-pixel-high screen it starts at y = 695.
					string versionInfo = "version:" + GameSetting.ClientVersion;
					GUI.Label(new Rect (50, Screen.height - 25, 400, Screen.height), versionInfo);		// ver NN 表示
					break;
			}
		}

		#region Initialize Methods
		void Initialize(Action callback)
		{
			StartCoroutine(coInitialize(callback));
		}
		
		/// <summary>
		/// Contains no yield, so everything below and the callback run in the frame the coroutine
		/// starts. UI roots are looked up before the button initializers use them, and the button
		/// list is built only after every button has been found.
		/// </summary>
		IEnumerator coInitialize(Action callback)
		{
			if (_Initialized) {
				yield break;
			}

			_IsLogined = false;

			// Audio volume comes from saved preferences before anything can play sound.
			OptionParameter.ApplyPrefsParameterAudioVolume();

			fade.Init();
			AssetResource.Initialize(null);
			MasterUtil.Initialize();

			MaintenanceManager maintenanceManager = Util.AddComponentIfNotExist<MaintenanceManager>(gameObject);
			// The string passed is the name of the handler MaintenanceManager targets on this
			// scene.
			maintenanceManager.startManager(MaintenanceManager.Place.Title, "OnButtonMaintenanceTitle");

			_ObjectTitleRoot = Util.FindActive("TitleRoot");
			_ObjectNowLoadingPanel = Util.Find(_ObjectTitleRoot, "UI Root (2D)/LoadingCamera/Anchor_Nowloading");
			_ObjectWaitPanel = Util.Find(_ObjectTitleRoot, "UI Root (2D)/LoadingCamera/Anchor_NowCommu");
			_ObjectUIRoot2D = Util.Find(_ObjectTitleRoot, "UI Root (2D)");

			_ObjectTouchScreen = Util.Find(_ObjectUIRoot2D, "PanelTitleEnd/MainTitle/TouchScreen");

			InitButtonMigration();
			InitButtonGooglePlay();
			InitButtonUpdateInfo();

			// Runs on each title visit but builds the API object only when the static field is
			// still null.
			InitWeldaren ();

			// Must finish before any dialog reads _MessageDict. The quit dialog can open as soon
			// as the movie starts.
			InitResoucesMessage();

			_TitleBanner = Util.AddComponentIfNotExist<TitleBanner>(gameObject);
			// Init returns the banner object, which joins the title button group below.
			GameObject objectTitleBanner = _TitleBanner.Init(transform.parent.FindChild("UI Root (2D)/Camera/Anchor_Title02/PanelTitleEnd/MainTitle"));

			_ObjectListTitleButtons = new List<GameObject>();
			_ObjectListTitleButtons.Add(_ObjectTouchScreen);
			_ObjectListTitleButtons.Add(_ObjectBtnMigration);
			_ObjectListTitleButtons.Add(Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/GoogleBtn", false));
			_ObjectListTitleButtons.Add(Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/ButtonUpdatesInfo", false));
			_ObjectListTitleButtons.Add(objectTitleBanner);

			_TutorialSetupper = Util.GetComponent<TutorialSetupper>(gameObject, true);

			// 最後に
			InitDebug();
			// Cleared before _Initialized is set. Later steps check main.mainObj through
			// main.SetNowLodingPanel only after the main scene has loaded.
			main.mainObj = null;

			// Set before the callback so a re-entrant Initialize call from the callback returns at
			// once.
			_Initialized = true;
			if (callback != null) {
				callback();
			}
		}

		void InitButtonMigration()
		{
			_ObjectBtnMigration = Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/ButtonMigration");
			main.SetButtonMessage(_ObjectBtnMigration, "OnButtonMigration", gameObject);
		}

		void InitButtonGooglePlay()
		{
			// Found with the false flag. On iPhone both are hidden and then nulled, and Update
			// relies on the null check to leave them alone.
			_ObjectBtnGooglePlayLogin = Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/GoogleBtn/ControllerOff", false);
			_ObjectBtnGooglePlayAchievement = Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/GoogleBtn/Controller", false);

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				_ObjectBtnGooglePlayLogin.SetActive(false);
				_ObjectBtnGooglePlayAchievement.SetActive(false);
				_ObjectBtnGooglePlayLogin = null;
				_ObjectBtnGooglePlayAchievement = null;
			} else {
				main.SetButtonMessage(_ObjectBtnGooglePlayLogin, "OnButtonGooglePlayLogin", gameObject);
				main.SetButtonMessage(_ObjectBtnGooglePlayAchievement, "OnButtonGooglePlayAchievement", gameObject);
			}
		}

		void InitButtonUpdateInfo()
		{
			GameObject objUpdateInfo = Util.Find("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/ButtonUpdatesInfo");
			main.SetButtonMessage(objUpdateInfo, "OnButtonUpdateInfo", gameObject);
		}

		// Weldaren の初期化
		// シーンを遷移しても値を保持し続けるため，static 変数に格納しています．
		void InitWeldaren()
		{
			// Storing the instance in a static field keeps it across scene loads. The null check
			// means it is only created once per process.
			if (main.weldaren == null) {
				DebugTool.Log("title#Start Weldaren Init Start");
				main.weldaren = new Weldaren.WeldarenApi (WeldarenFunc.GetPlatformId());
				main.weldaren.SetContentId (WeldarenFunc.WELDAREN_SFS_CONTENT_ID);
				main.weldaren.SetVersion ("0.0.0", "0.0.0");
				main.weldaren.SetEndpoint (WeldarenFunc.GetEndPointURL(), 80, 443, true);
				WeldarenFunc.InitFunc (main.weldaren);
				WeldarenPushFunc.InitFunc();
				DebugTool.Log("Title#Start Weldaren Init End");
			}
		}

		void InitResoucesMessage ()
		{
			// Each CSV row gives column 0 as the key and column 1 as the text. Dictionary.Add
			// throws on a repeated key, so keys in the file must be unique.
			_MessageDict = new Dictionary<string, string>();
			TextAsset csv = Resources.Load<TextAsset>("Message/message_title.csv");
			ArrayList rows = CSVUtil.csvparse(csv.ToString());
			foreach (ArrayList cols in rows) {
				_MessageDict.Add(cols[0].ToString(), cols[1].ToString());
			}
		}
		#endregion

		#region Button Event Methods
		/// <summary>
		/// Checks run in this order: retired game, then an agreement version mismatch, then a
		/// missing login_id, then the migration check. Title buttons are hidden first, so each
		/// branch must either re-enable them or move on to another scene.
		/// </summary>
		void OnTouchScreen()
		{
			DebugTool.Log("OnTouchScreen");
			BackButtonController.Reset();
			AudioToolkitRequest.PlaySE("se_title_tap");
			AudioToolkitRequest.PlaySE("vo_title_tap");

			SetTitleButtons(false);

			if (GameStatus.IsRetire()) {
				ShowRetireDialog();
			}
			else if (!(this.MatchAgreeVersionToClientVersion())) {
				StartCoroutine(ShowAgreement());
			} else if (IsFirstAppRun()) {
				_MaintenancePattern = 1;
				// Pattern 1 tells OnButtonLoginRetry to retry user creation if this step stops.
				StartCoroutine(CreateUserWait());
			} else {
				// With isThrough true: if a migration was already done, the user confirms a
				// dialog, login_id is deleted and the buttons return. Otherwise the flow goes on
				// to login.
				StartCoroutine(CoCheckMigrationExecuted(() => {
					SetTitleButtons(true);
					CurrentTitleScene = TitleScene.Title;
				}, () => {
					StartCoroutine(LoginWait());
				}, true));
			}
		}

		/// <summary>
		/// Saving the current client version makes the next tap pass
		/// MatchAgreeVersionToClientVersion. Login starts directly after that, and a 302 reply is
		/// how LoginWait reaches user creation.
		/// </summary>
		void OnButtonAgreementYes()
		{
			GameObject agreement = Util.FindActive("UI Root (2D)");
			GameObject panel = Util.Find(agreement, "Panel(Agreement)");
			panel.SetActive(false);
			PlayerPrefsManager.SetString(AGREEMENT_CLIENT_VERSION, GameSetting.ClientVersion);

			StartCoroutine(LoginWait());
		}
		
		void OnButtonLoginRetry()
		{
			// Values are written at the step where the flow can stop: 1 before user creation, 2
			// after a successful login, and 3 from the migration button. Any other value makes a
			// retry do nothing.
			switch (_MaintenancePattern) {
				case 0:
					// ログイン前(機種変更の確認・規約の後)に止まった：タイトルに戻してタップを待つ
					BackSceneTitle();
					break;
				case 1:
					StartCoroutine(CreateUserWait());
					break;
				case 2:
					StartCoroutine (UserDateWait());
					break;
				case 3:
					// Same call as OnButtonMigration, so a retry after pattern 3 repeats the
					// migration check without the isThrough flag.
					StartCoroutine(CoCheckMigrationExecuted(() => {
						CurrentTitleScene = TitleScene.Title;
					}, () => {
						StartMigration();
					}, false));
					break;
			}
		}

		// 凍結をクリック(未凍結時の凍結)
		void OnLiftButtonClick(GameObject obj)
		{
			DebugTool.Log("OnLiftButtonClick");
			// Wired up by setAccountRestrictionsButton, which is only used on the user-data
			// restriction path.
			StartCoroutine (liftUserAccount ());
		}

		// 機種変更ボタンをクリック
		void OnButtonMigration()
		{
			// Ignored unless the title is idle, so taps during login, loading or an open migration
			// screen have no effect.
			if (CurrentTitleScene == TitleScene.Title) {
				_MaintenancePattern = 3;

				StartCoroutine(CoCheckMigrationExecuted(() => {
					CurrentTitleScene = TitleScene.Title;
				}, () => {
					StartMigration();
				}, false));
			}
		}
		
		// [Google Playログインボタンをクリック]
		void OnButtonGooglePlayLogin()
		{
			// Does nothing until the Google Play controller reports that it has started. After
			// that it toggles between logout and login.
			if (GooglePlayServiceController.instance.isStart) {
				if (GooglePlayServiceController.instance.isLogin) {
					GooglePlayServiceController.instance.Logout();
				} else {
					GooglePlayServiceController.instance.Login(null);
				}
			}
		}
		
		// [Google Play実績ボタンをクリック]
		void OnButtonGooglePlayAchievement()
		{
			GooglePlayServiceController.instance.ShowAchievement();
		}

		// 更新情報ボタンをクリック
		void OnButtonUpdateInfo()
		{
			Application.OpenURL("http://www.game-updates.example/update.html");
		}
		#endregion

		#region Agreement Methods
		private bool MatchAgreeVersionToClientVersion()
		{
			// Any stored value other than the current client version, including a missing one,
			// fails the match. The agreement therefore reappears after every client version
			// change.
			string agreement_version = PlayerPrefsManager.GetString(AGREEMENT_CLIENT_VERSION);
			return GameSetting.ClientVersion.Equals(agreement_version);
		}

		private IEnumerator ShowAgreement()
		{
			// The two frame yields let the wait panel appear before MasterDB.Initialize begins its
			// loading.
			WebUtil.SetWaitPanel(true);
			yield return 0;
			yield return 0;
			MasterDB.Initialize();
			yield return StartCoroutine(MasterDB.coWaitLoadEnd());
			WebUtil.SetWaitPanel (false);
			
			GameObject agreement = Util.FindActive("UI Root (2D)");
			GameObject panel = Util.Find(agreement, "Panel(Agreement)");
			GameObject table = Util.Find(panel, "ScrollAgreement/UItable");
			string message = string.Empty, agreement_message_code;

			// The platform picks the message-code prefix. Any platform other than iPhone uses the
			// Android texts.
			agreement_message_code = (Application.platform == RuntimePlatform.IPhonePlayer) ? "iOS" : "Android";

			GameObject prototype = Util.Find(table, "objBase");
			// The template row stays hidden. Only its clones are shown.
			prototype.SetActive(false);

			// Reads codes prefix+1, prefix+2, and so on, until the first empty message. Example:
			// with "Android1" and "Android2" defined and "Android3" empty, two rows are made, so a
			// gap in the numbering hides every later row.
			for (int i = 1; ; ++i) {
				message = MasterMessage.GetMessage(MasterMessage.Situation.Agreement, agreement_message_code + i);
				if (message == string.Empty) {
					break;
				}

				GameObject clone = Instantiate(prototype) as GameObject;

				clone.transform.parent = prototype.transform.parent;
				clone.transform.localPosition = prototype.transform.localPosition;
				clone.transform.localScale = prototype.transform.localScale;

				// Two-digit names keep the rows in order: i = 3 gives "obj03" and i = 12 gives
				// "obj12".
				clone.name = string.Format("obj{0:00}", i);

				main.SetLabelText("text", message, clone);
				clone.SetActive(true);
			}

			panel.SetActive(true);
			// Waits one frame after activation so Reposition lays out the now-active clones.
			yield return 0;
			UITable table_reposition = table.GetComponent<UITable>();
			table_reposition.Reposition();
			panel.SetActive(true);
		}
		#endregion

		#region Scene Base Methods
		private void StartScenePreLoad()
		{
			// Only allowed from None, which Start sets. A second call only logs.
			if (CurrentTitleScene == TitleScene.None) {
				CurrentTitleScene = TitleScene.PreLoad;
				StartCoroutine(PreLoad());
			} else {
				DebugTool.Log("StartScenePreLoad は初期状態でしか呼べません");
			}
		}

		private IEnumerator PreLoad()
		{
			yield return 0;
			if (CurrentTitleScene == TitleScene.PreLoad) {
				// Waits for any web sync already running before sending the game-status request,
				// then waits for that reply.
				while (WebUtil.WebSync != null && WebUtil.WaitCheck()) {
					yield return 0;
				}
				GameStatus.Request();

				while (WebUtil.WaitCheck()) {
					yield return 0;
				}

				int code = WebUtil.ResponseData(GameStatus.GetGameStatus);

				// When retired, the migration button is taken out of the group before it is
				// destroyed, so SetTitleButtons never touches the destroyed object.
				if(GameStatus.IsRetire()) {
				    _ObjectListTitleButtons.Remove(_ObjectBtnMigration);
				    UnityEngine.Object.Destroy(_ObjectBtnMigration);				    
				}

				if (!GameStatus.IsShowTitleUpdateScheduleButton()) {	
					GameObject btn = Util.Find ("UI Root (2D)", "Anchor_Title02/PanelTitleEnd/MainTitle/ButtonUpdatesInfo");
					_ObjectListTitleButtons.Remove (btn);
					btn.SetActive(false);
				}

				// バナー取得
				Sollavo.Lib.Etc.TimeTester testerBanner = Sollavo.Lib.Etc.TimeTester.CreateTester("GlobalBanner");
				// The banner fetch is awaited, so the movie does not start until banner data is
				// available.
				yield return StartCoroutine(_TitleBanner.GetBannerInfo());
				testerBanner.TestEnd();

				// Started without waiting on it. ShowAgreement and coStartMigration later wait or
				// poll until MasterDB has finished loading.
				StartCoroutine(LoadMasterDB());

				CurrentTitleScene = TitleScene.PreLoadEnd;
				StartSceneMovie();
			} else {
				DebugTool.Log(string.Format("CurrentTitleScene の状態を確認してください．{0}", CurrentTitleScene));
			}
		}

		private IEnumerator LoadMasterDB()
		{
			Sollavo.Lib.Etc.TimeTester testerFirstDB = Sollavo.Lib.Etc.TimeTester.CreateTester("FirstDB");
			// Clears previously loaded data before loading again.
			MasterDB.DeleteLoadData();
			MasterDB.Initialize();
			yield return StartCoroutine(MasterDB.coWaitLoadEnd());
			testerFirstDB.TestEnd();
		}

		private void StartSceneMovie()
		{
			// Accepts only PreLoadEnd. Activating Anchor_Title02 shows the title UI, and Movie
			// makes Update start watching playback.
			if (CurrentTitleScene == TitleScene.PreLoadEnd) {
				Util.Find (_ObjectTitleRoot, "UI Root (2D)/Camera/Anchor_Title02").SetActive (true);
				CurrentTitleScene = TitleScene.Movie;
				BackButtonController.Reset();
				// During the movie and the title screen, the back button opens the quit dialog.
				BackButtonController.SetTarget(gameObject, "OpenApplicationQuitDialog");
			} else {
				DebugTool.Log("StartMovieScene は初期状態でしか呼べません");
			}
		}

		private void StartSceneTitle()
		{
			// Ignored unless the movie has just ended. It stops sound effects over half a second
			// before the title BGM starts.
			if (CurrentTitleScene == TitleScene.MovieEnd) {
				AudioToolkitRequest.StopSE(0.5f);
				AudioToolkitRequest.PlayBGM("mm_01", false);
			    CurrentTitleScene = TitleScene.Title;
				SetTitleButtons(true);
			}
		}

		private void BackSceneTitle()
		{
			// Resets only from the listed scenes. From None, PreLoad, Movie, MovieEnd or MoveMain
			// the call does nothing, and the buttons stay as they are.
			switch (CurrentTitleScene) {
			case TitleScene.Title:
			case TitleScene.Migration:
			case TitleScene.UserCreate:
			case TitleScene.Login:
			case TitleScene.LoadAssetBundle:
			case TitleScene.Tutorial:
			    AudioToolkitRequest.PlayBGM("mm_01", false);
				CurrentTitleScene = TitleScene.Title;
				SetTitleButtons(true);
				break;
			}
		}
		#endregion

		#region Scene Title Methods
		private void SetTitleButtons(bool value)
		{
			// Every element is dereferenced, so anything left in the list must still exist.
			foreach (GameObject obj in _ObjectListTitleButtons) {
				obj.SetActive(value);
			}
		}

		// Login_id がなければ初起動/失敗 とする
		private bool IsFirstAppRun()
		{
			// A missing or empty login_id counts as a first run.
			string loginId = PlayerPrefsManager.GetString("login_id", string.Empty);
			return loginId == string.Empty;
		}

		// タイトル画面でのログイン処理
		private IEnumerator LoginWait()
		{
			// code starts at 0, so when _IsLogined is already true the branches below treat the
			// call as a success without sending a request.
			string id = WebUtil.getLoginId();
			int code = 0;

			if (!_IsLogined) {
				WebFunc.LoginA(id);
				while (WebUtil.WaitCheck()) {
					yield return 0;
				}

				code = WebUtil.ResponseData(WebUtil.GetLoginData);
			}

			DebugTool.Log("Login code :" + code);

			// Success marks the session as logged in and sets pattern 2, so a retry resumes at the
			// user-data fetch.
			if (code == 0) {
				_IsLogined = true;
				CurrentTitleScene = TitleScene.Login;
				_MaintenancePattern = 2;

				StartCoroutine(UserDateWait());
			} else if (code == 150 || code == 151 || code == 152) {
				// メンテ中；そのまま処理を終了させる(タイトル画面はそのまま)
				// 本来はSceneMain へ行くつもり → SceneMainが生きていないので戻す処理はしなくていい(演習なし)
				// 機種変コードの渡し忘れとかで発生する
				WebUtil.SetWaitPanel(false);
			} else if (code == 205) {
				// 凍結(凍結解除ボタンあり)
				WebUtil.SetWaitPanel(false);
				accountRestrictionsInitialize (UserData.AccountLevel.Level2);
				// Polls each frame until AccountRestrictions reports its content has loaded, then
				// binds only the URL button.
				while (!(checkAccountRestrictionsLoad())) {
					yield return 0;
				}
				setAccountRestrictionsUrl();
			} else if (code == 206) {
				// 永久凍結(お問い合わせボタンのみ)
				WebUtil.SetWaitPanel(false);
				accountRestrictionsInitialize (UserData.AccountLevel.BAN);
				while (!(checkAccountRestrictionsLoad())) {
					yield return 0;
				}
				setAccountRestrictionsUrl();
			} else if (code == 302) {
				_MaintenancePattern = 1;
				StartCoroutine (CreateUserWait());
			} else {
				// Any other code hides the wait panel and returns to the idle title.
				WebUtil.SetWaitPanel(false);
				BackSceneTitle();
				DebugTool.LogError("想定外のエラーがログイン処理で起こっています．");
			}
		}

		private IEnumerator CreateUserWait()
		{
			// Runs only from the idle title. Example: pattern 1 retry works because a maintenance
			// stop during the wait puts the scene back to Title.
			if (CurrentTitleScene != TitleScene.Title) {
				yield break;
			}

			CurrentTitleScene = TitleScene.UserCreate;

			WebUtil.SetWaitPanel(true);

			string id = WebUtil.getLoginId ();
			int platorm_id = 0;
			platorm_id = 2;
			WebFunc.UserCreateA(id, DEFAULT_USER_NAME, DEFAULT_ZIP_ID, platorm_id);

			while (WebUtil.WaitCheck(true)) {
				if (MaintenanceManager.isMaintenance) {
					CurrentTitleScene = TitleScene.Title;
					yield break;
				}

				yield return 0;
			}
			
			int ret = WebUtil.ResponseData(WebUtil.GetUserCreateData);
			if (ret != 0) {
				WebUtil.SetWaitPanel(false);
				
				// A failed creation shows a one-button dialog whose text comes from the MasterDB
				// entry for the returned code. The coroutine stays suspended until a button is
				// chosen.
				GameObject obj = Util.Find("UI Root (2D)", "Anchor");
				DialogPanel1 dialog = DialogPanel1.ShowDialogBox(obj);
				MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(ret);
				dialog.messageText = error.dialog_message;
				dialog.SetButtonText(error.button1);
				Vector3 pos = dialog.transform.localPosition;
				// Moves the dialog to z -250 before it is displayed.
				pos.z = -250.0f;
				dialog.transform.localPosition = pos;
				while (dialog.selectedButton == DialogPanel1.Button.NONE) {
					yield return 0;
				}
				UnityEngine.Object.Destroy(dialog.gameObject);
				
				// スタート時へ戻る
				BackSceneTitle();
				yield break;
			}

			// Resets the local tutorial progress only after a successful creation.
			PlayerPrefsManager.TutorialInit();

			// Logs in with the newly created account. _IsLogined is still false here, so a real
			// request is sent.
			StartCoroutine(LoginWait());
		}

		private IEnumerator UserDateWait()
		{
			// Moves Login to LoadAssetBundle. Any other scene makes the call return without doing
			// anything.
			if (CurrentTitleScene == TitleScene.Login) {
				CurrentTitleScene = TitleScene.LoadAssetBundle;
				
			} else {
				yield break;
			}

			yield return 0;
			
			Request.GetUserData(Sollavo.Lib.Web.Api.User.Data.Type.Basic);

			while (WebUtil.WaitCheck(true)) {
				// メンテナンス中断
				if (MaintenanceManager.isMaintenance) {
					// Maintenance puts the scene back to Login, which is what the next retry
					// (pattern 2) needs for this method to pass its check.
					CurrentTitleScene = TitleScene.Login;
					yield break;
				}
				
				yield return 0;
			}

			if (WebUtil.ResponseData(Response.GetUserData) != 0) {
				WebUtil.SetWaitPanel(false);
				BackSceneTitle();
				yield break;
			}

			DebugTool.Log("UserData.userData.info.account_level:" + UserData.userData.info.account_level);
			// Any account level above Level1 stops here with the restrictions panel. Both the lift
			// button and the URL button are bound, and the flow goes no further until one of them
			// is used.
			if (UserData.userData.info.account_level > (int)UserData.AccountLevel.Level1) {
				// 凍結されている(凍結解除ボタンあり)
				accountRestrictionsInitialize(UserData.AccountLevel.Level1);
				while (!(checkAccountRestrictionsLoad())) {
					yield return 0;
				}
				setAccountRestrictionsButton();
				setAccountRestrictionsUrl();
				WebUtil.SetWaitPanel(false);
				yield break;
			}

			string url = string.Empty;
			string param = string.Empty;

			// Fills url and param from a stored maintenance command. If one exists, it is resent
			// once and then cleared, both in memory and in storage.
			MaintenanceManager.loadCommand(ref url, ref param);
			
			if (url != string.Empty) {
				WebFunc.MaintenanceAgainA(url, param);
				while (WebUtil.WaitCheck(true)) {
					yield return 0;
				}
				WebUtil.ResponseData(WebUtil.GetComData);
				MaintenanceManager.saveCommand(string.Empty, string.Empty, true);
				MaintenanceManager.writeCommand(true);
			}
			
			// Keeps the screen awake during the long asset-bundle download, then restores the
			// system setting before the audio bundles load.
			Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
			Sollavo.Lib.Etc.TimeTester testerTotal = Sollavo.Lib.Etc.TimeTester.CreateTester("AssetBundleTotal");
			Sollavo.Lib.Etc.TimeTester testerMain = Sollavo.Lib.Etc.TimeTester.CreateTester("AssetBundleMain");
			yield return StartCoroutine(AssetBundleLoader.Caching());
			testerMain.TestEnd();
			Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
			Sollavo.Lib.Etc.TimeTester testerAudio = Sollavo.Lib.Etc.TimeTester.CreateTester("AssetBundleAudio");
			yield return StartCoroutine(AudioToolkitRequest.SfsLoadBundleController());
			testerAudio.TestEnd();
			testerTotal.TestEnd();

			_TesterMoveMain = Sollavo.Lib.Etc.TimeTester.CreateTester("MoveMain");

			WeldarenPushFunc.RegisterDevice ();
			StartSceneTutorial();
		}

		private void StartSceneTutorial()
		{
			// Only LoadAssetBundle may enter the tutorial step.
			if (CurrentTitleScene == TitleScene.LoadAssetBundle) {
				CurrentTitleScene = TitleScene.Tutorial;
				StartCoroutine(SetupTutorial());
			}
		}

		private IEnumerator SetupTutorial()
		{
			int gameStep = 0;
			// The server is asked for the step only while the local tutorial flag is set and the
			// server has not marked the tutorial ended. Otherwise the step is treated as 99 and
			// the game goes straight to main.
			if (PlayerPrefsManager.IsTutorial() && !UserData.userData.info.tutorial_end) {
				// チュートリアル状態を確認する
				Sollavo.Lib.Web.Api.User.TutorialStep.Request();
				while (Sollavo.Lib.Web.Api.Base.WaitCheck(true)) {
					yield return 0;
				}
				Sollavo.Lib.Web.Api.User.TutorialStep.Response res = Sollavo.Lib.Web.Api.User.TutorialStep.Receive();
				if (res.code == 0) {
					gameStep = res.gameStep;
				} else {
					BackSceneTitle();
					yield break;
				}
				// A server step of 99 or more clears the local tutorial flag, so later launches
				// skip this request.
				if (gameStep >= 99) {
					PlayerPrefsManager.TutorialClear();
				}
			} else {
				gameStep = 99;
			}
			
			if (gameStep >= 99) {
				AudioToolkitRequest.StopAll(3f);
				StartSceneMoveMain();
			} else {
				// Step 0 reports step 1 to the server and starts at P01_00. Any other step is cast
				// straight to a phase, so step 5 starts at phase 5. Audio stops only when the step
				// is above 1.
				if (gameStep == 0) {
					WebFunc.UserStep(1);
					_TutorialSetupper.StartPhase = SollaVan.Playing.TutorialMain.PHASE.P01_00;
				} else {
					_TutorialSetupper.StartPhase = (SollaVan.Playing.TutorialMain.PHASE)gameStep;
				}
				if (gameStep > 1) {
					AudioToolkitRequest.StopAll(3f);
				}
				DebugTool.Log(string.Format("ゲームステップは {0} です．", gameStep));
				SetNowLodingPanel(true);
				SetWaitPanel(false);
				// The first delegate hides the title UI root when the tutorial takes over. The end
				// callback shows it again.
				_TutorialSetupper.Run(delegate {
					_ObjectUIRoot2D.SetActive(false);
				}, TutorialEndCallback);
			}
		}

		private void TutorialEndCallback()
		{
			// The scene is still Tutorial at this point, which lets StartSceneMoveMain go ahead
			// after the setupper has been destroyed.
			_ObjectUIRoot2D.SetActive(true);
			_TutorialSetupper.MyDestroy(delegate {
				StartSceneMoveMain();
			});
		}
		#endregion

		#region AccountRestrictions Method 凍結された場合の処理
		private void accountRestrictionsInitialize(UserData.AccountLevel level)
		{
			// Reuses the existing AccountRestrictions component if present. The level passed
			// decides what the panel offers: Level2 for code 205, BAN for code 206, and Level1
			// from the user-data check.
			WebUtil.SetWaitPanel(false);
			_AccountRestrictions = Util.AddComponentIfNotExist<AccountRestrictions>(gameObject);
			_AccountRestrictions.AccountRestrictionsStart(level);
		}
		
		private bool checkAccountRestrictionsLoad()
		{
			// Callers poll this value every frame and bind buttons only after it turns true.
			return _AccountRestrictions.LoadFlag;
		}
		
		private void setAccountRestrictionsButton()
		{
			_AccountRestrictions.setButtonMessage("OnLiftButtonClick");
		}
		
		private void setAccountRestrictionsUrl()
		{
			_AccountRestrictions.setUrlMessage("OnUrlButtonClick");
		}

		private IEnumerator liftUserAccount()
		{
			DebugTool.Log ("liftUserAccount user_id:" + UserData.userData.info.user_id );
			// Sends the warning check for the current user. On success, the restriction panel is
			// destroyed and login runs again. On any other result the panel stays open.
			WebFunc.UserWarningCheckA (UserData.userData.info.user_id);

			while(WebUtil.WaitCheck(true)){
				yield return 0;
			}
			
			WebUtil.SetWaitPanel(false);
			int res = WebUtil.ResponseData (WebUtil.GetComData);
			if (res == 0) {
				GameObject root = Util.Find ("UI Root (2D)", "Anchor");
				GameObject panel = Util.Find (root, "Panel(AccountRestrictions)");
				panel.SetActive(false);
				GameObject.Destroy(panel);
				// _IsLogined is already true on the user-data path, so this login skips the
				// request and goes straight back to UserDateWait.
				StartCoroutine(LoginWait());
			}
		}
		#endregion

		#region Scene Main Methods
		private void StartSceneMoveMain()
		{
			// Only the Tutorial scene can start loading main, so the skip path and the
			// tutorial-end path cannot both load it.
			if (CurrentTitleScene == TitleScene.Tutorial) {
			    CurrentTitleScene = TitleScene.MoveMain; 
				StartCoroutine(coLoadMain());
			}
		}

		private IEnumerator coLoadMain()
		{
			SetNowLodingPanel(true);
			SetWaitPanel(false);
			yield return 0;
			// "main" is added on top of the current scene rather than replacing it. Control
			// resumes once loading completes.
			AsyncOperation async = Application.LoadLevelAdditiveAsync("main");
			yield return async;
			
			// The main scene's own loading panel is shown before this scene's panel is hidden, so
			// one of them is always on screen during the switch.
			main.SetNowLodingPanel(true);
			yield return 0;
			// TitleRoot で gameObject.SetActive(false) したままだと通信ができなかったから
			Util.Find(GameObject.Find("MainRoot"), "MainObject").GetComponent<main>().Init();
			// main's Init runs before TitleRoot is destroyed.
			DestroyObject(GameObject.Find("TitleRoot"));
			SetNowLodingPanel(false);

			_TesterMoveMain.TestEnd();
		}
		#endregion

		#region original functions
		
		#region ApplicationQuit ダイアログ init処理
		// アプリケーションを終了
		public void OpenApplicationQuitDialog()
		{
			// While the dialog is open, the back button answers "no". The yes path resets the back
			// button and quits.
			BackButtonController.SetTarget(this.gameObject, "OnButtonApplicationQuitNo");
			
			string title = string.Empty;
			// A key missing from the CSV leaves the out string null instead of the empty default.
			_MessageDict.TryGetValue("APPLICATION_QUIT_TITLE", out title);
			string message = string.Empty;
			_MessageDict.TryGetValue("APPLICATION_QUIT_BODY", out message);
			string yes = string.Empty;
			_MessageDict.TryGetValue("APPLICATION_QUIT_YES", out yes);
			string no = string.Empty;
			_MessageDict.TryGetValue("APPLICATION_QUIT_NO", out no);
			
			GeneralDialog2(title, message, yes, no, delegate(){
				BackButtonController.Reset();
				Application.Quit();
			}, delegate(){
				BackButtonController.Remove();
				GameObject obj = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
				obj.SetActive(false);
			});
		}
		
		/// <summary>
		/// Back-button handler. It does the same as the dialog's "no" delegate.
		/// </summary>
		public void OnButtonApplicationQuitNo()
		{
			BackButtonController.Remove();
			GameObject obj = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
			obj.SetActive(false);
		}
		#endregion
		
		#region General Dialog Methods
		public void GeneralDialog1(string title, string message, string ok, Action done = null)
		{
			// Single-button dialog. The button sends GeneralDialogDone, which runs the callback
			// stored here.
			GameObject menu = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
			GameObject btnBack = Util.Find(menu, "Button_Back");
			main.SetLabelText("atitle", title, menu);
			main.SetLabelText("message", message, menu);
			main.SetLabelText("label", ok, btnBack);
			main.SetButtonMessage(btnBack, "GeneralDialogDone", gameObject);
			menu.SetActive(true);
			gen_dialog_done = done;
		}
		
		public void GeneralDialogDone()
		{
			// The panel is hidden before the callback runs, so the callback can open another
			// dialog without it being hidden straight away.
			GameObject menu = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
			menu.SetActive(false);
			if (gen_dialog_done != null) {
				gen_dialog_done();
			}
		}
		
		public void GeneralDialog2(string title, string message, string yes, string no, Action doneYes = null, Action doneNo = null)
		{
			// Two-button dialog. The messages are bound to each button's Background child, not to
			// the button itself.
			GameObject menu = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
			GameObject btnYes = Util.Find(menu, "Button_Yes");
			GameObject btnNo = Util.Find(menu, "Button_Back");
			main.SetLabelText("atitle", title, menu);
			main.SetLabelText("message", message, menu);
			main.SetLabelText("label", yes, btnYes);
			main.SetLabelText("label", no, btnNo);
			main.SetButtonMessage(btnYes.transform.FindChild("Background").gameObject, "GeneralDialogYes", gameObject);
			main.SetButtonMessage(btnNo.transform.FindChild("Background").gameObject, "GeneralDialogNo", gameObject);
			menu.SetActive(true);
			gen_dialog_yes = doneYes;
			gen_dialog_no = doneNo;
		}

		public void GeneralDialogYes()
		{
			// Hides the two-button panel, then runs the stored "yes" callback if there is one.
			GameObject menu = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
			menu.SetActive(false);
			if (gen_dialog_yes != null) {
				gen_dialog_yes();
			}
		}

		public void GeneralDialogNo()
		{
			// Hides the two-button panel, then runs the stored "no" callback if there is one.
			GameObject menu = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
			menu.SetActive(false);
			if (gen_dialog_no != null) {
				gen_dialog_no();
			}
		}
		#endregion

		#region Show/Hide Loadnow Panel
		public void SetNowLodingPanel(bool value)
		{
			// Both panel fields are set in coInitialize, so calling these before initialization
			// throws.
			_ObjectNowLoadingPanel.SetActive(value);
		}

		public void SetWaitPanel(bool value)
		{
			_ObjectWaitPanel.SetActive(value);
		}
		#endregion

		#region Migration Methods
		private IEnumerator CoCheckMigrationExecuted(Action callbackExecuted, Action callbackNotExecuted, bool isThrough)
		{
			// With no login_id, the not-executed callback runs at once without a request. A failed
			// response also counts as not executed. If maintenance starts during the wait, neither
			// callback runs.
			string loginId = PlayerPrefsManager.GetString("login_id", string.Empty);
			if (loginId == string.Empty) {
				callbackNotExecuted();
				yield break;
			}

			WebFunc.MigrationExecutedA(loginId, isThrough);
			while (WebUtil.WaitCheck(true)) {
				if (MaintenanceManager.isMaintenance) {
					yield break;
				}

				yield return 0;
			}

			int code = WebUtil.ResponseData(WebUtil.GetMigrationExecutedData);
			if (code != 0) {
				WebUtil.SetWaitPanel(false);
				callbackNotExecuted();
				yield break;
			}

			WebUtil.SetWaitPanel(false);

			// 機種変更が終了していた場合
			if (WebUtil.isMigrationExecuted) {
				// Waits until the movie has reached its TITLE scene before showing the migration
				// dialog.
				SceneTest s = FindObjectOfType(typeof(SceneTest)) as SceneTest;
				while (s.now_scene < (int)SceneTest.SCENE.TITLE) {
					yield return 0;
				}
				
				string message = string.Empty;
				_MessageDict.TryGetValue("MIGRATION_EXECUTED_MESSAGE", out message);
				string button = string.Empty;
				_MessageDict.TryGetValue("MIGRATION_EXECUTED_BUTTON", out button);

				// login_id is deleted and saved only when the dialog is confirmed. The migration
				// flag below is cleared as soon as the dialog is shown.
				GeneralDialog1(string.Empty, message, button, delegate() {
					PlayerPrefsManager.DeleteKey("login_id");
					PlayerPrefsManager.Save();
					callbackExecuted();
				});
				WebUtil.isMigrationExecuted = false;

			// 機種変更経験が無い場合
			} else {
				callbackNotExecuted();
			}
		}
		
		private void StartMigration()
		{
			// Only the idle title can enter migration, which stops a second migration screen from
			// opening.
			if (CurrentTitleScene == TitleScene.Title) {
				CurrentTitleScene = TitleScene.Migration;
				
				StartCoroutine(coStartMigration());
			}
		}
		
		private IEnumerator coStartMigration()
		{
			SetNowLodingPanel(true);
			// Keeps the loading panel up until MasterDB, started by PreLoad, has finished.
			while (!MasterDB.IsLoadEnd) {
				yield return 0;
			}
			SetNowLodingPanel(false);
			
			SetNowLodingPanel(true);
			// The migration input component is created and initialized only once. Later visits
			// just show it again.
			MigrationInput script = Util.GetComponent<MigrationInput>(gameObject, false);
			if (!script) {
				script = Util.AddComponentIfNotExist<MigrationInput>(gameObject);
				script.Init();
			}
			script.Show();
			Util.Find("UI Root (2D)", "Anchor_Title02").SetActive(false);
			
			RunMigration();

			SetNowLodingPanel(false);
		}
		
		private void RunMigration()
		{
			// EndMigration() が最終的に実行されるメソッド
		}

		public void EndMigration()
		{
			// Hides the input, shows the title anchor again and returns to the idle Title scene so
			// the title buttons respond.
			SetNowLodingPanel(true);
			MigrationInput script = Util.GetComponent<MigrationInput>(gameObject, true);
			script.Hide();
			Util.Find("UI Root (2D)", "Anchor_Title02").SetActive(true);
			CurrentTitleScene = TitleScene.Title;
			SetNowLodingPanel(false);
		}
		#endregion

		private void InitDebug()
		{
		}
		
		#region OriginalMethod
		/// <summary>
		/// Set by ShowRetireDialog and run by OnTouchRetireRedirect, which the redirect button
		/// calls by name.
		/// </summary>
		private Action _OnTouchRetireRedirect;
		private void OnTouchRetireRedirect() {
			if (_OnTouchRetireRedirect != null) {
				_OnTouchRetireRedirect();
			}
		}

		private void ShowRetireDialog() {

			// Everything below is looked up under Panel(ServiceEnd), found beneath DialogCamera.
			GameObject go = Util.Find ("UI Root (2D)", "DialogCamera").transform.FindChild("Panel(ServiceEnd)").gameObject;
		
			
			// A retire user id above 0 is shown. Otherwise both the id and its heading are hidden.
			if(0 <  GameStatus.gameStatus.gameRetireUserId) {
				go.transform.FindChild("offsetPanel_typeA/IDNum").GetComponent<UILabel>().text = GameStatus.gameStatus.gameRetireUserId.ToString();
			}else{
				go.transform.FindChild("offsetPanel_typeA/messageTitle3").gameObject.SetActive(false);
				go.transform.FindChild("offsetPanel_typeA/IDNum").gameObject.SetActive(false);
			}

			GameObject  obWindow1TextPanelLabel = go.transform.FindChild("offsetPanel_typeA/Window1textPanel/Label").gameObject;
			obWindow1TextPanelLabel.GetComponent<UILabel>().text = GameStatus.gameStatus.gameRetireMessage;

			// The redirect button is configured and shown only when both its text and its URL are
			// non-empty.
			if( 0 < GameStatus.gameStatus.gameRetireRedirectMessage.Length && 0 < GameStatus.gameStatus.gameRetireRedirectUrl.Length){
				go.transform.FindChild("offsetPanel_typeA/Button_more/Label").GetComponent<UILabel>().text = GameStatus.gameStatus.gameRetireRedirectMessage;
				main.SetButtonMessage(go.transform.FindChild("offsetPanel_typeA/Button_more/Background").gameObject , "OnTouchRetireRedirect", gameObject);
				_OnTouchRetireRedirect = delegate() {
					string url = GameStatus.gameStatus.gameRetireRedirectUrl;
					Application.OpenURL(url);
				};

				go.transform.FindChild("offsetPanel_typeA/Button_more").gameObject.SetActive(true);
			}

			// The panel's back button opens the quit dialog, so a retired game can only be left
			// through it.
			main.SetButtonMessage(go.transform.FindChild("offsetPanel_typeA/ButtonPanel/Button_Back/Background").gameObject, "OpenApplicationQuitDialog", gameObject);
			go.SetActive(true);
			Util.AddBoxCollider(obWindow1TextPanelLabel);
		}
		#endregion
		#endregion
	}
}
