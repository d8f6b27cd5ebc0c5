/*
 * Runs the home screen of the game as a Unity MonoBehaviour. Init fits a 3:2 area to the screen
 * and caches every menu panel and bottom-tab reference in static fields through MenuInit. It logs
 * in when no user data exists, then starts the MainStart coroutine, which runs server requests,
 * login bonus, notices and quest or versus restore one after another. Navigation uses the static
 * int state plus street_state, deck_state and shop_state: handlers set them and call MenuReset,
 * which toggles a panel only when the wanted visibility differs from its cached flag_ field.
 * Static helpers for labels, dialogs, error codes and the SP/BP bar reach the scene through
 * mainObj and the cached objects, so Init must have run first; error dialogs may set
 * ErrorDialogState, which waiting coroutines poll each frame.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using SfsRanking;
using Weldaren;
using Sollavo.Lib.Web.Api.Challenge;
using UnityEngine;

public class main : MonoBehaviour
{
  /// <summary>
  /// Seconds StartDecraseSP spends sliding the SP gauge down; the margin constant after it is how
  /// long the final value stays on screen with taps still blocked.
  /// </summary>
  private const float ANIMATION_TIME_SP = 0.6f;
  private const float ANIMATION_MARGIN_TIME_SP = 0.4f;
  /// <summary>
  /// Same pair of timings for StartDecraseBP, kept separate so the BP tween can be tuned on its
  /// own.
  /// </summary>
  private const float ANIMATION_TIME_BP = 0.6f;
  private const float ANIMATION_MARGIN_TIME_BP = 0.4f;
  /// <summary>
  /// These start as the 3:2 aspect ratio and are multiplied in Init by an integer scale, so after
  /// Init they hold the pixel size of the fitted area.
  /// </summary>
  private int screen_w = 3;
  private int screen_h = 2;
  /// <summary>
  /// Offsets that centre the fitted area on the real screen; Init computes them from the scaled
  /// screen_w and screen_h.
  /// </summary>
  private int off_x;
  private int off_y;
  /// <summary>
  /// Current screen as an int value of MAINSTATE. It is static so that other code and the static
  /// helpers can read and set it; MenuReset derives all panel visibility from it.
  /// </summary>
  public static int state;
  public static int back_state;
  /// <summary>
  /// Sub-screen inside QUEST as read by MenuReset: 0 shows the quest select panels and enables the
  /// street and tower buttons, 1 the street panel, 2 the area panel, and 3 hides Panel(Menu00Menu).
  /// </summary>
  public static int street_state;
  /// <summary>
  /// Sub-screen inside DECK: MenuReset shows the deck menu panel and deck background only for 0;
  /// coButtonTraining sets it to 1.
  /// </summary>
  public static int deck_state;
  /// <summary>
  /// Sub-screen inside SHOP: 1 shows Panel(Menu30Shop2), 2 shows the gacha panel and picks the
  /// gacha BGM; any value other than 2 shows the shop background.
  /// </summary>
  public static int shop_state;
  public static int gacha_state;
  /// <summary>
  /// Set to 1 by OnButtonCOGCAPIPE just before the Weldaren menu scene is loaded.
  /// </summary>
  public static int weldaren_state;
  /// <summary>
  /// The instance that ran Init last; static methods such as SetErrorDialog, GeneralDialog1 and
  /// MoveTitle call through it.
  /// </summary>
  public static main mainObj;
  /// <summary>
  /// Built once in MainStart when null and cleared in OnDestroy, so a fresh load of this scene
  /// creates a new WeldarenApi.
  /// </summary>
  public static Weldaren.WeldarenApi weldaren;
  private static bool weldaren_flag;
  /// <summary>
  /// Reset to false at the start of MainStart and by moveTitle; set true only when MainStart
  /// reaches its end or the first-quest tutorial shortcut, so an error exit leaves it false.
  /// </summary>
  public static bool MainStartComplete = false;
  /// <summary>
  /// Raised by MenuReset when the challenge panel opens; the next coShowInformation sends the
  /// confirm-all challenge request once and clears it.
  /// </summary>
  private bool isCheckChallenge = false;
  /// <summary>
  /// Static so the component found or added in maintenanceManagerInitialize is shared across
  /// instances.
  /// </summary>
  private static MaintenanceManager maintenanceManager = null;
  //キャッシュ
  private static bool asset_load = false;
  /// <summary>
  /// The numeric values are stored in state as ints. MenuReset also uses values 0 to 7 as indexes
  /// into its bottom-tab array, so renumbering these changes which tab is checked.
  /// </summary>
  public enum MAINSTATE
  {
    MAIN = 0,			//メインメニュー
    QUEST = 1,			//クエスト
    DECK = 2,			//デッキ
    SHOP = 3,			//ショップ
    GACHA = 4,			//ガチャ
    FRIEND = 5,			//フレンド
    OTHER = 6,			//その他
    RAID = 7,			//レイドボス
    PVP = 8,			//PVP
    RANKING = 9,		//大会ランキング
    PROFILE = 10,		//プロフィール
    CHALLENGE = 11,		//チャレンジ
    WELDAREN = 12,		//COGCA
    BATTLEROAD = 13,	//育成
    QUESTEVENT = 14,	//QUESTイベント
    MARATHON = 15,		//マラソン選択
    TOWER = 16,			//キャンペーンタワー
    TAG = 17,			//タッグバトル
    RANKINGLOG = 18,	//ランキング履歴
  }

  /// <summary>
  /// Scroll position and message index for the marquee text; x is the local x of the InfoText label
  /// and no indexes WebUtil.marqueeInfoData.
  /// </summary>
  private class InfoMarqueePos
  {
    public int x;
    public int no;
  }

  /// <summary>
  /// Stays null until InitInfoMarquee runs; UpdateInfoMarquee returns at once while it is null.
  /// </summary>
  private InfoMarqueePos infoMarqueePos;
  private int banner_size = 0;          // バナー数
  /// <summary>
  /// Starts as DateTime.MinValue, so the first coGetBanner call is never treated as cached.
  /// </summary>
  private DateTime banner_last_time;    // Last banner aquire time

  private GameObject ADV_new = null;
  private GameObject arrowDown = null;
  private GameObject arrowUp = null;

  /// <summary>
  /// The flag_back_*, flag_menu_* and flag_button_* fields record the visibility last applied by
  /// MenuReset. A panel is touched only when the wanted value differs, so these must match the
  /// scene's real state at start; true here means the main background is assumed visible.
  /// </summary>
  public bool flag_back_main = true;
  public bool flag_back_qselect;
  public bool flag_back_street;
  public bool flag_back_deck;
  public bool flag_back_shop;

  /// <summary>
  /// True at start to match the top menus being visible in the scene; the second one is also
  /// reapplied whenever the main state is wanted.
  /// </summary>
  public bool flag_menu_00 = true;
  public bool flag_menu_01 = true;
  public bool flag_menu_quest;
  public bool flag_menu_street;
  public bool flag_menu_area;
  public bool flag_menu_areamain;
  public bool flag_menu_shop;
  public bool flag_menu_shop_sub;
  public bool flag_menu_gacha;
  public bool flag_menu_friend;
  public bool flag_menu_other;
  public bool flag_menu_pvp;
  public bool flag_menu_ranking;
  public bool flag_menu_profile;
  public bool flag_menu_challenge;
  public bool flag_menu_weldaren;
  // ランキング履歴用のプレハブ。
  public GameObject RankingLogPageTopPrefab;
  // ランキング履歴のパネル。
  private SfsRanking.Log.PanelRankingLog _PanelRankingLog;

  /// <summary>
  /// True means the matching tab is not the current state; MenuReset unchecks a tab checkbox when
  /// its value flips back to true.
  /// </summary>
  private bool flag_button_quest = true;
  private bool flag_button_deck = true;
  private bool flag_button_shop = true;
  private bool flag_button_gacha = true;
  private bool flag_button_friend = true;
  private bool flag_button_other = true;
  private bool flag_button_ranking = true;

  private bool flag_button_street = true;
  private bool flag_button_tower = true;
  private bool flag_button_pvp = true;

  /// <summary>
  /// Cached states for the deck, marathon, tower, tag and ranking-log screens; MenuReset only
  /// reacts on a change of each.
  /// </summary>
  public bool flag_menu_deck;
  public bool flag_menu_deck_sub;
  public bool flag_menu_marathon;
  public bool flag_menu_tower;
  public bool flag_menu_tag;
  public bool flag_menu_ranking_log;

  private int update_time = 60;

  public static bool retire_button = false;

  /// <summary>
  /// All of these static references are filled in MenuInit by searching the MainRoot hierarchy by
  /// name; the static helpers assume they are set.
  /// </summary>
  public static GameObject objectMainObject;
  public static GameObject objectUIRoot2D;
  public static GameObject objectUIBack;
  //InstantiateUIから
  public static GameObject objectAnchorMenu;
  public static GameObject objectDialogCamera;
  public static GameObject objectLoadingCamera;
  public static GameObject objectTouchEffectCamera;
  //背景
  public static GameObject objectPanelBack00Main;
  public static GameObject objectPanelBack10Quest;
  public static GameObject objectPanelBack10QuestSelect;
  public static GameObject objectPanelBack11Street;
  public static GameObject objectPanelBack12Area;
  public static GameObject objectPanelBack20Deck;
  public static GameObject objectPanelBack30Shop;
  public static GameObject objectPanelBack60Other;
  //メニュー
  public static GameObject objectPanelMenu00Common;
  public static GameObject objectPanelMenu00Menu;
  public static GameObject objectPanelMenu01Menu;
  public static GameObject objectPanelMenu10Quest;
  public static GameObject objectPanelMenu11Street;
  public static GameObject objectPanelMenu12Area;
  public static GameObject objectPanelMenu13AreaMain;
  public static GameObject objectPanelPopupStageInfo;
  public static GameObject objectPanelMenu20Deck;
  public static GameObject objectPanelMenu30Shop2;
  public static GameObject objectPanelMenu31RecoverSPBP;
  public static GameObject objectPanelMenu40Gacha;
  public static GameObject objectPanelMenu60Other;
  public static GameObject objectPanelMenu84PvPResult;
  public static GameObject objectPanelMenu90Challenge;
  public static GameObject objectPanelModal;
  public static GameObject objectPanelWait;
  public static GameObject objectPanelTimeout;
  public static GameObject objectPanelDeckSelecter;
  /// <summary>
  /// Exposed through the DeckSelecter property; MenuInit reuses the component on Panel(DeckSelect)
  /// or adds one, then calls Init.
  /// </summary>
  private static DeckSelecter _deckSelecter;
  public static UICheckbox uiButtonTop;
  public static UICheckbox uiButtonQuest;
  public static UICheckbox uiButtonFighter;
  public static UICheckbox uiButtonTeam;
  public static UICheckbox uiButtonShop;
  public static UICheckbox uiButtonOther;
  public static UIButton uiButtonGacha;
  public static UIButton uiButtonStreet;
  public static UIButton uiButtonTower;
  public static UIButton uiButtonPvP;
  public static GameObject objectPanelGemPoint;

  public static bool NEW_UI = false;
  public static GameObject objectPanelMenu50RankingTop;
  public static GameObject objectBackProfile;
  public static GameObject objectPanelProfile;

  /// <summary>
  /// The card whose open animation OpenDeckCard last saw as open, or null; CloseDeckCard rewinds it
  /// and clears this field.
  /// </summary>
  private ActiveAnimation openCard;

  /// <summary>
  /// Filled by OnButtonTagModeWaiting before the tag battle scene is loaded with the
  /// InitAndSeekWaiting message.
  /// </summary>
  public PelveTor.Data.TagBattleUserMinimumInfo TagMinimumInfo;

  /// <summary>
  /// State saved by OnButtonProfile so OnButtonProfileBack can return to the screen the profile was
  /// opened from.
  /// </summary>
  private int buf_state;

  /// <summary>
  /// Raised by ErrorDialog and by some SetErrorDialog codes and cleared by their close handlers;
  /// many coroutines spin on it after showing an error and then stop.
  /// </summary>
  public static bool ErrorDialogState;

  /// <summary>
  /// Init runs here only when no TitleRoot object exists; with a TitleRoot present Awake does
  /// nothing and Init is not run here.
  /// </summary>
  void Awake()
  {
    if (GameObject.Find("TitleRoot") == null)
    {
      DebugTool.Log("Awake");
      Init();
    }
  }

  /// <summary>
  /// Clearing the static API object makes the next MainStart build and register a new one.
  /// </summary>
  void OnDestroy()
  {
    weldaren = null;
  }

  /// <summary>
  /// Sets mainObj before anything else so the static helpers used during MenuInit and MainStart can
  /// reach this instance.
  /// </summary>
  public void Init()
  {
    DebugTool.Log("Init");
    mainObj = this;

    GameObject title_obj = GameObject.Find("TitleRoot");
    GameObject main_obj = GameObject.Find("MainRoot");

    // With MainRoot present, the loading panel is shown and the AudioListener under MainObject is
    // turned on before any work starts.
    if (main_obj != null)
    {
      SetNowLodingPanel(true);
      Util.Find(main_obj, "MainObject", true).GetComponent<AudioListener>().enabled = true;
    }

    DebugTool.Log("screen " + Screen.width + "x" + Screen.height);
    DebugTool.Log(SystemInfo.operatingSystem);
    DebugTool.Log(SystemInfo.deviceType);

    // Fits the 3:2 area by the tighter axis. For a 1920x1080 screen: realH = 640, realV = 540, so
    // the scale is 540, screen_w = 1620, screen_h = 1080, off_x = 150 and off_y = 0.
    int realH = Screen.width / screen_w;
    int realV = Screen.height / screen_h;

    if (realH > realV) {
      screen_w = screen_w * realV;
      screen_h = screen_h * realV;
    } else {
      screen_w = screen_w * realH;
      screen_h = screen_h * realH;
    }

    off_x = (Screen.width - screen_w) / 2;
    off_y = (Screen.height - screen_h) / 2;

    //ここでメニューを設定
    MenuInit();

    // Without user data the master data is initialised and a login runs: the login id gives a key
    // that GetLoginData then uses.
    if (UserData.userData == null)
    {
      MasterUtil.Initialize();
      string loginId = WebUtil.getLoginId();
      string pbKey = WebFunc.Login(loginId);
      WebUtil.GetLoginData(pbKey);
    }

    // Everything after this point runs asynchronously; MainStartComplete tells other code when it
    // is done.
    StartCoroutine(MainStart());
  }

  /// <summary>
  /// Each step waits for the previous coroutine to finish, because later steps read data the
  /// earlier ones fetched, such as the disable list read for the hint button.
  /// </summary>
  IEnumerator MainStart()
  {
    DebugTool.Log("MainStart()");
    var tester = Sollavo.Lib.Etc.TimeTester.CreateTester("MainStart");

    // フラグの初期化
    MainStartComplete = false;
    // Cleared here so a challenge flag left from before a reload does not trigger a confirm
    // request during startup.
    isCheckChallenge = false;

    SetNowLodingPanel(true);

    // No BGM change and isMainStart true, so this reset does not start coShowInformation while
    // startup is still fetching data itself.
    MenuReset(false, true);

    //メンテナンスの待ち
    maintenanceManagerInitialize();
    // The maintenance manager is started before any request so it is in place for the calls that
    // follow.
    TutorialPanel.Initialize2();

    yield return StartCoroutine(TutorialPanel.coGetTutorialHistory());

    // ユーザデータを取得
    yield return StartCoroutine(WebUtil.UpdateUserDataWait(true));

    // バナーを取得
    yield return StartCoroutine(this.coGetBanner());

    // 課金アイテムリストを作成する
    yield return StartCoroutine(mainObj.GetComponent<ShopMenu>().GetPaymentList());

    // クエスト・イベントの各状態を取得する。
    yield return StartCoroutine(BraleTor.PlayStatusManager.Init());

    // クエストキャンペーン情報
    yield return StartCoroutine(BraleTor.CampaignManager.CallApi());

    yield return StartCoroutine(NotifyHelper.Instance.CoGetUserNotify());
    // Must finish before DisableData.GetEnabled is read below to decide whether the hint button is
    // shown.
    yield return StartCoroutine(coGetDisableList());

    // 課金アイテムデータを作成する
    PaymentData.Init();

    // Needs the deck from the user data fetched above to fill the leader card and mascot.
    SetMyCharacter();

    yield return StartCoroutine(WebUtil.UserStep(WebUtil.USERSTEP.DATA_DOWNLOAD));

    BraleTor.Loader.QuestListFrameManager questList_FrameManager =
      BraleTor.Loader.QuestListFrameManager.GetInstanse();
    yield return StartCoroutine(questList_FrameManager.Loader.Loading(true));

    SfsCharacterStrongCampaign.CharacterStrongCampaignManager characterStrongCampaigneManeger =
      SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
    yield return StartCoroutine(characterStrongCampaigneManeger.Initialize(false));

    //デッキセレクター
    DeckSelecter.SetUp(0, 0, -1, 0, 0, String.Empty,
                       null, null, null, null);

    //バトルフレームワークは、メインシーン起動時に必要になる場合があるので、初期化だけしておく
    this.GetComponent<BattleExternalLoader>().enabled = true;

    // ユーザーサポートの表示設定
    GameObject UserSupportButton = Util.Find(objectPanelMenu01Menu, "Button_Hint");
    // The hint button sends OnButtonPlayHint to this object and is hidden when the tutorial entry
    // is disabled.
    SetButtonMessage(UserSupportButton, "OnButtonPlayHint", gameObject);
    UserSupportButton.SetActive(DisableData.GetEnabled(DisableData.DisableID.Tutorial));

    // A non-empty TutorialFlag preference fetches the information list here; with an empty value
    // this step is skipped.
    string tutorialFlag = PlayerPrefsManager.GetString("TutorialFlag", string.Empty);

    if (tutorialFlag.Length > 0)
    {
      yield return StartCoroutine(Information.coGetInformation(10, 0));
    }

    GameObject menu_bg = Util.Find(objectPanelBack00Main, "Sprite (MainMenu)_Bg01");

    DebugTool.Log("main.SetNowLodingPanel(false)");
    // Both the loading panel and the wait panel are closed here so the tutorial check below sees a
    // clear screen.
    SetNowLodingPanel(false);
    SetWaitPanel(false); // ここで必ず閉じる。

    tester.TestEnd();

    // Polls each frame while the tutorial anchor is active; the rest of startup waits until the
    // tutorial closes it.
    GameObject tutorial = Util.Find("UI Root (2D)", "Anchor_Help_Tutorial");
    while (tutorial.activeSelf == true)
    {
      yield return 0;
    }

    // ログインボーナス受取の対応を追加
    InvalidTap(true);

    // Taps are blocked by InvalidTap(true) above until the login bonus flow and the data refresh
    // are over.
    yield return StartCoroutine(LoginBonus.GetRewardLoginReceive());
    while (LoginBonus.state)
    {
      yield return 0;
    }

    // With no login bonus received (zero or less), cards, currencies, presents, challenges and
    // battle road bonuses are fetched again; otherwise this refresh is skipped.
    if (WebUtil.rewardLoginReceive.login_received <= 0)
    {
      Sollavo.Lib.Web.Api.User.Request.GetUserData(
        new Sollavo.Lib.Web.Api.User.Data.Type[]{
            Sollavo.Lib.Web.Api.User.Data.Type.CardList,
            Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
            Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
            Sollavo.Lib.Web.Api.User.Data.Type.ChallengeList,
            Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
          }
      );
      while (WebUtil.WaitCheck(true))
      {
        yield return 0;
      }
      // A non-zero code opens the forced return-to-title dialog and ends startup here, leaving
      // MainStartComplete false.
      int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);

      if (code != 0)
      {
        WebUtil.SetWaitPanel(false);
        SetForseMoveToTitleDialog();

        while (ErrorDialogState)
        {
          yield return 0;
        }
        yield break;
      }

      StatusUpdate(true);
      SetWaitPanel(false); // ここで必ず閉じる。
    }
    // Drops the tap blocker created above; InvalidTap(false) destroys the clone.
    InvalidTap(false);

    // お知らせ
    yield return StartCoroutine(NotifyHelper.Instance.CoShowUserNotifies(NotifyScene.HOME));

    // COGCA
    if (weldaren == null)
    {
      // Only runs when no API object exists, so reloading while it is kept does not register the
      // device again.
      weldaren = new Weldaren.WeldarenApi(WeldarenFunc.GetPlatformId());

      weldaren.SetContentId("APP_SFBATTLE");
      weldaren.SetVersion("0.0.0", "0.0.0");
      weldaren.SetEndpoint(WeldarenFunc.GetEndPointURL(), 80, 443, true);
      WeldarenFunc.InitFunc(weldaren);

      WeldarenPushFunc.InitFunc();
      WeldarenPushFunc.RegisterDevice();
    }

    // チュートリアルクリア後の最初のクエストスチャートチェック
    if (BraleTor.PlayStatusManager.IsNewArea(1, 1) == true &&
        PlayerPrefsManager.IsTutorialAfter() == true)
    {
      // After the tutorial, if the first area is still new the first quest starts directly,
      // skipping the quest and versus restore checks.
      GoToFirstQuestPlay();
      MainStartComplete = true;
      yield break;
    }

    // クエスト復元
    var quest = this.gameObject.GetComponent<BraleTor.Quest2>();
    // A non-null result means a saved quest exists; the dialog's two callbacks either discard it
    // and reset the menu or restart it with QuestReStart.
    BraleTor.QuestInfo info = quest.QuestInfoRestore();
    if (info != null)
    {
      DialogPanel2.ShowConfirmDialog(this, MasterDB.GetMessageQuestByCode("RESTORE"),
                                     () => { quest.QuestInfoReset(); MenuReset(); },
                                     () => { StartCoroutine(quest.QuestReStart(info)); });
    }
    else
    {
      // バトル　復元
      Sollavo.Lib.Web.Api.Versus.Status.Request();
      // Waits each frame until the versus status request completes.
      while (Sollavo.Lib.Web.Api.Base.WaitCheck(true))
      {
        yield return 0;
      }
      SetWaitPanel(false);
      Sollavo.Lib.Web.Api.Versus.Status.ResponseJson response = null;
      var code = Sollavo.Lib.Web.Api.Versus.Status.Receive(ref response);
      // Status 1 (binary 01) and 3 (binary 11) both have bit 0 set; 0 and 2 go to the plain
      // MenuReset below.
      if (response.status == 1 || response.status == 3) // bit0:プレイ中
      {
        // One callback retires the stored match and resets the menu, the other restores it from
        // the same response object.
        DialogPanel2.ShowConfirmDialog(this, MasterDB.GetMessageVersusByCode("RESTORE"),
                                       () => {
                                         var vs = this.gameObject.GetComponent<EvleRex.Vs>();
                                         StartCoroutine(vs.Retire());
                                         MenuReset();
                                       },
                                       () => {
                                         var vs = this.gameObject.GetComponent<EvleRex.Vs>();
                                         StartCoroutine(vs.Restore(response));
                                       });
      }
      else
      {
        MenuReset();
      }
    }
    // Reached after either restore dialog has been opened; its callbacks run later.
    MainStartComplete = true;
  }

  //メンテナンス待ちManagerの作成
  private void maintenanceManagerInitialize()
  {
    // Reuses a MaintenanceManager on this object if there is one, so repeated startups do not
    // stack components.
    maintenanceManager = GetComponent<MaintenanceManager>();
    if (maintenanceManager == null)
    {

      maintenanceManager = this.gameObject.AddComponent<MaintenanceManager>();
    }

    // The manager is told it runs on the main place and is given the name of the handler method.
    maintenanceManager.startManager(MaintenanceManager.Place.Main, "OnButtonMaintenanceMain");

  }

  //INFO
  IEnumerator coGetQuestSpecialList()
  {
    yield return 0;
  }

  void InitInfoMarquee()
  {
    // Starts at half the screen width; with an empty message list nothing else changes.
    infoMarqueePos = new InfoMarqueePos();
    infoMarqueePos.x = Screen.width / 2;
    infoMarqueePos.no = 0;

    if (infoMarqueePos.no < WebUtil.marqueeInfoData.Count)
    {
      WebUtil.MarqueeInfo data = WebUtil.marqueeInfoData[infoMarqueePos.no];
      SetLabelText("InfoText", data.marquee_message, objectPanelMenu00Common);
      GameObject obj = Util.Find(objectPanelMenu00Common, "InfoText");
      int w = (int)(WidgetBounds(obj).size.x);
      Vector3 localPos = obj.transform.localPosition;
      // With a message available the label starts at local x 512 instead.
      infoMarqueePos.x = 512;
      obj.transform.localPosition = new Vector3(infoMarqueePos.x, localPos.y, localPos.z);
    }
  }

  Bounds WidgetBounds(GameObject obj)
  {
    // Bounds are relative to the UI root, so the width read from them is in the same space as the
    // label's local position.
    Bounds b = NGUIMath.CalculateRelativeWidgetBounds(objectUIRoot2D.transform, obj.transform, false);

    return b;
  }

  void UpdateInfoMarquee()
  {
    // Does nothing until InitInfoMarquee has created the position record.
    if (infoMarqueePos == null) return;
    // Moves the label one unit left on each call.
    --infoMarqueePos.x;

    GameObject obj = Util.Find(objectPanelMenu00Common, "InfoText");
    int w = (int)(WidgetBounds(obj).size.x);
    Vector3 localPos = obj.transform.localPosition;
    obj.transform.localPosition = new Vector3(infoMarqueePos.x, localPos.y, localPos.z);
    // Wraps once the label is fully past the left edge. With a label 300 wide it wraps below -812,
    // that is 1325 calls after starting at 512; then it restarts at 512 with the next message.
    if (infoMarqueePos.x < -w - 512)
    {
      infoMarqueePos.x = Screen.width / 2;
      ++infoMarqueePos.no;
      // Past the last message the index goes back to 0; with an empty list it stays 0, the check
      // below fails and x stays at half the screen width.
      if (infoMarqueePos.no >= WebUtil.marqueeInfoData.Count)
        infoMarqueePos.no = 0;

      if (infoMarqueePos.no < WebUtil.marqueeInfoData.Count)
      {
        WebUtil.MarqueeInfo data = WebUtil.marqueeInfoData[infoMarqueePos.no];
        infoMarqueePos.x = 512;
        SetLabelText("InfoText", data.marquee_message, objectPanelMenu00Common);
      }
    }
  }

  IEnumerator coGetBanner()
  {
    // キャッシュチェック
    if ((DateTime.Now - banner_last_time).TotalSeconds < 300)
      yield break;

    // A fixed platform value is sent with the banner request.
    int platform = 0;
    platform = 2;
    WebFunc.InfoBannerA(platform);

    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }

    int ret = WebUtil.ResponseData(WebUtil.GetInfoBannerData);
    // On error the dialog is shown and the timestamp is not updated, so the next call retries.
    if (ret != 0)
    {
      WebUtil.SetWaitPanel(false);
      SetErrorDialog(ret);

      while (ErrorDialogState)
      {
        yield return 0;
      }
      yield break;
    }
    banner_last_time = DateTime.Now;
    GameObject BannerObject = Util.Find(objectPanelMenu01Menu, "Banner");
    // Banner images are set up before the topic list, and the wait panel is closed only after
    // both.
    yield return StartCoroutine(BannerObject.GetComponent<Banner>().SetBannerList(WebUtil.infoBannerData, 1));

    PanelMenu01Menu.Instance.SetTopic(WebUtil.infoBannerData);

    WebUtil.SetWaitPanel(false);

  }

  void OnButtonBannerURL(GameObject obj)
  {
    int n = 0;
    // Reads the two characters after the first six of the button name; "Banner03" gives 3 and
    // banner data index 2. The name must be at least eight characters long, and a parse failure
    // leaves 0, which does nothing.
    Int32.TryParse(obj.name.Substring(6, 2), out n);
    if (n > 0)
    {
      WebUtil.BannerInfo data = WebUtil.infoBannerData[n - 1];
      Uri _ref = null;
      // An absolute URI opens outside the app; any other link is matched without case against the
      // keywords below, and unknown ones are ignored.
      if (Uri.TryCreate(data.banner_link, UriKind.Absolute, out _ref))
      {
        Application.OpenURL(data.banner_link);
      }
      else
      {
        switch (data.banner_link.ToLower())
        {
          case "gacha":
            // Gacha is reached as the shop sub-state 2, then MenuReset applies it.
            state = (int)MAINSTATE.SHOP;
            shop_state = 2; // ガチャ
            MenuReset();
            break;
          case "special":
            this.gameObject.GetComponent<BraleTor.Quest2>().OnShowSpecialSelect();
            break;
          default:
            break;
        }
      }
    }
  }

  IEnumerator coGetDisableList()
  {
    // Resets the disable data before the request so stale entries do not survive a failed fetch.
    DisableData.Init();
    WebFunc.GetDisableListA();
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    // On error the dialog is shown and the coroutine waits while ErrorDialogState is set; it ends
    // either way.
    int code = WebUtil.ResponseData(WebUtil.GetDisableList);
    if (code != 0)
    {
      WebUtil.SetWaitPanel(false);
      SetErrorDialog(code);

      while (ErrorDialogState)
      {
        yield return 0;
      }
    }
  }

  /// <summary>
  /// 名前変更。
  /// </summary>
  /// <param name="name">Name.</param>
  void NameSet(string name)
  {
    // Searches the whole scene for NameText and changes nothing when it is missing.
    GameObject text_name = GameObject.Find("NameText");
    if (text_name)
    {
      UILabel label = text_name.GetComponent<UILabel>();
      label.text = name;
    }
  }

  void Update()
  {
  }

  //ボタンのイネーブル制御
  public static void ButtonEnable(string name, bool flag, string parent = "UI Root (2D)")
  {
    // Silently does nothing when the object or its UIButton is missing.
    GameObject obj = Util.Find(parent, name);

    if (obj)
    {
      UIButton uIButton = obj.GetComponent<UIButton>();
      if (uIButton)
      {
        uIButton.isEnabled = flag;
      }
    }
  }

  /// <summary>
  /// Same as the overload above but searches under a given object instead of a named root.
  /// </summary>
  public static void ButtonEnable(string name, bool flag, GameObject parent)
  {
    GameObject obj = Util.Find(parent, name);

    if (obj)
    {
      UIButton uIButton = obj.GetComponent<UIButton>();
      if (uIButton)
      {
        uIButton.isEnabled = flag;
      }
    }
  }

  //ボタンのイネーブル制御
  bool getButtonEnable(string name)
  {
    // Returns false both when the button is disabled and when it cannot be found.
    bool flag = false;

    GameObject obj = Util.Find("UI Root (2D)", name);

    if (obj)
    {
      UIButton uIButton = obj.GetComponent<UIButton>();
      if (uIButton)
      {
        flag = uIButton.isEnabled;
      }
    }

    return flag;
  }

  /// <summary>
  /// Reads activeSelf, so a child of an inactive parent can still report true.
  /// </summary>
  bool getObjectActive(string name)
  {
    bool flag = false;

    GameObject obj = Util.Find("UI Root (2D)", name);

    if (obj)
    {
      flag = obj.activeSelf;
    }

    return flag;
  }

  //メニューのアクティブ設定
  void MenuEnable(string name, bool flag)
  {
    // Missing objects are ignored.
    GameObject obj = Util.Find("UI Root (2D)", name);

    if (obj) {
      obj.SetActive(flag);
    }
  }

  public static DeckSelecter DeckSelecter {
    get { return _deckSelecter; }
  }

  /// <summary>
  /// Returns null when the named root does not exist, because the overload below checks for a null
  /// parent.
  /// </summary>
  public static GameObject Find(string name, string parent = "UI Root (2D)")
  {
    GameObject obj = GameObject.Find(parent);

    return Find(obj, name);
  }

  public static GameObject Find(GameObject obj, string name)
  {
    // アクティブ状態にかかわらず取得。
    GameObject findObj = null;
    if (obj != null)
    {
      // Includes inactive children and the root itself; the first name match in the order Unity
      // returns them wins.
      Transform[] alist = obj.GetComponentsInChildren<Transform>(true);
      foreach (Transform t in alist)
      {
        if (t.gameObject.name == name)
        {
          findObj = t.gameObject;
          break;
        }
      }
    }

    return findObj;
  }

  public void disableMutiTouch()
  {
    // FindObjectsOfType only returns active cameras, which is why this is repeated after each
    // additive scene load.
    UICamera[] camList = FindObjectsOfType(typeof(UICamera)) as UICamera[];
    foreach (UICamera cam in camList)
      cam.allowMultiTouch = false;
  }

  //==================================================================
  //
  void MenuInit()
  {
    // Caches the scene references and wires the bottom tabs and main menu buttons. Panels must be
    // found before buttons under them are wired, and the deck selecter and Quest2 are set up last.
    disableMutiTouch();
    // The object this script sits on is kept so other code can reach it as MainObject.
    objectMainObject = this.gameObject;
    //
    GameObject main_obj = GameObject.Find("MainRoot");
    // Cameras and roots are looked up under MainRoot by name; TouchEffectCamera is searched across
    // the whole scene.
    objectUIRoot2D = Util.Find(main_obj, "UI Root (2D)");
    objectDialogCamera = Util.Find(main_obj, "DialogCamera");
    objectLoadingCamera = Util.Find(main_obj, "LoadingCamera");
    objectTouchEffectCamera = GameObject.Find("TouchEffectCamera");

    //
    GameObject obj = Util.Find(main_obj, "Anchor");
    // Background panels live under Anchor, menu panels under Anchor(Menu) below.
    objectUIBack = obj;

    objectPanelBack00Main = Util.Find(obj, "Panel(Back00Main)", false);
    objectPanelBack10Quest = Util.Find(obj, "Panel(Back10Quest)", false);
    objectPanelBack10QuestSelect = Util.Find(obj, "Panel(Back10QuestSelect)", false);
    objectPanelBack11Street = Util.Find(obj, "Panel(Back11Street)", false);
    objectPanelBack12Area = Util.Find(obj, "Panel(Back12Area)", false);
    objectPanelBack20Deck = Util.Find(obj, "Panel(Back20Deck)", false);
    objectPanelBack30Shop = Util.Find(obj, "Panel(Back30Shop)", false);
    objectBackProfile = Util.Find(obj, "Panel(BackProfile)", false);

    //
    obj = Util.Find(main_obj, "Anchor(Menu)");
    objectAnchorMenu = obj;

    // Menu panels are searched under Anchor(Menu); the wait and dialog panels are searched under
    // MainRoot.
    objectPanelMenu00Common = Util.Find(obj, "Panel(Menu00Common)", false);
    objectPanelMenu00Menu = Util.Find(obj, "Panel(Menu00Menu)", false);
    objectPanelMenu01Menu = Util.Find(obj, "Panel(Menu01Menu)", false);
    objectPanelMenu10Quest = Util.Find(obj, "Panel(Menu10Quest)", false);
    objectPanelMenu11Street = Util.Find(obj, "Panel(Menu11Street)", false);
    objectPanelMenu12Area = Util.Find(obj, "Panel(Menu12Area_new)", false);
    objectPanelPopupStageInfo = Util.Find(obj, "Panel(StageInfo)", false);

    objectPanelMenu13AreaMain = Util.Find(obj, "Panel(Menu13AreaMain)", false);
    objectPanelMenu20Deck = Util.Find(obj, "Panel(Menu20Deck)", false);
    objectPanelMenu30Shop2 = Util.Find(obj, "Panel(Menu30Shop2)", false);
    objectPanelMenu31RecoverSPBP = Util.Find(obj, "Panel(Menu31RecoverSPBP)", false);
    objectPanelMenu40Gacha = Util.Find(obj, "Panel(Menu40Gacha)", false);
    objectPanelModal = Util.Find(obj, "Panel(Modal)", false);
    // Panel(Dialog) is stored as the timeout panel.
    objectPanelWait = Util.Find(main_obj, "Panel(Wait)", false);
    objectPanelTimeout = Util.Find(main_obj, "Panel(Dialog)", false);
    // Adds the versus component when missing so restore and retire calls in MainStart can find it.
    if (this.gameObject.GetComponent<EvleRex.Vs>() == null) this.gameObject.AddComponent<EvleRex.Vs>();
    objectPanelMenu84PvPResult = Util.Find(obj, "Panel(Menu84PvPResult)", false);
    objectPanelMenu90Challenge = Util.Find(obj, "Panel(Menu90Challenge)", false);
    objectPanelProfile = Util.Find(obj, "Panel(Profile)", false);

    //
    objectPanelMenu50RankingTop = Util.Find(main_obj, "Panel(Menu50RankingTOP)");

    // The gem point panel sits under the 2D UI root and is shown by the SP and BP recovery
    // screens.
    objectPanelGemPoint = Util.Find(objectUIRoot2D, "Panel(GemPoint)");

    //メニュー処理オブジェクト
    GameObject target;

    //ボトムメニュー処理
    target = Util.Find(obj, "Button0_top");
    // Each bottom tab's UICheckbox is stored so MenuReset can check or uncheck it; pressing the
    // tab sends the named method to this object.
    uiButtonTop = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonTop", gameObject);

    target = Util.Find(obj, "Button1_street");
    uiButtonQuest = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonQuest", gameObject);

    target = Util.Find(obj, "Button2_Fighter");
    uiButtonFighter = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonBattleRoad", gameObject);

    target = Util.Find(obj, "Button3_Team");
    uiButtonTeam = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonDeck", gameObject);

    target = Util.Find(obj, "Button4_Shop");
    uiButtonShop = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonGacha", gameObject);

    target = Util.Find(obj, "Button5_other");
    uiButtonOther = target.GetComponent<UICheckbox>();
    SetButtonMessage(target, "OnButtonOther", gameObject);

    // Street, tower and PvP are plain buttons that MenuReset enables or disables instead of
    // checking.
    target = Util.Find(obj, "Button01Street");
    uiButtonStreet = target.GetComponent<UIButton>();

    target = Util.Find(obj, "Button02Tower");
    uiButtonTower = target.GetComponent<UIButton>();

    target = Util.Find(obj, "Button04PvP");
    uiButtonPvP = target.GetComponent<UIButton>();

    //メインメニュー処理
    target = Util.Find(objectPanelMenu01Menu, "Button_Profile");
    // Main menu buttons under Panel(Menu01Menu) are wired to handlers on this object.
    SetButtonMessage(target, "OnButtonProfile", gameObject);

    target = Util.Find(objectPanelMenu01Menu, "Button_challenge");
    SetButtonMessage(target, "OnButtonChallenge", gameObject);

    target = Util.Find(objectPanelMenu00Common, "Button_GemShop");
    SetButtonMessage(target, "OnButtonShopGem", gameObject);

    target = Util.Find(objectPanelMenu01Menu, "Button_Battle");
    SetButtonMessage(target, "OnButtonQuest", gameObject);

    target = Util.Find(objectPanelMenu01Menu, "Button_Mail");
    SetButtonMessage(target, "OnButtonInformation1", gameObject);

    target = Util.Find(objectPanelMenu01Menu, "Button_Present");
    SetButtonMessage(target, "OnButtonPresentBox", gameObject);

    target = Util.Find(objectPanelMenu01Menu, "Button_Friend");
    SetButtonMessage(target, "OnButtonFriend", gameObject);
    target.SetActive(true);

    target = Util.Find(objectPanelMenu01Menu, "Button_Ranking");
    SetButtonMessage(target, "OnButtonRanking", gameObject);

    //育成メニュー
    target = Util.Find(objectPanelMenu20Deck, "Button1Team");
    // Buttons of the deck panel open deck edit, training and card disposal.
    SetButtonMessage(target, "OnButtonDeckEdit", gameObject);

    target = Util.Find(objectPanelMenu20Deck, "Button2Training");
    SetButtonMessage(target, "OnButtonTraining", gameObject);

    target = Util.Find(objectPanelMenu20Deck, "Button3Dispose");
    SetButtonMessage(target, "OnButtonCardDispose", gameObject);

    // The deck panel titles come from the card training message table.
    SetLabelText("aLabel_MenuTitle", MasterDB.GetMessageCardTrainingByCode("TITLE_TOP_1"), objectPanelMenu20Deck);
    SetLabelText("aLabel_MenuTitle2", MasterDB.GetMessageCardTrainingByCode("TITLE_TOP_2"), objectPanelMenu20Deck);

    AudioSource[] alist = objectUIRoot2D.GetComponentsInChildren<AudioSource>(true);

    //バトルパネル処理
    // デッキセレクター用パネルへの参照。
    objectPanelDeckSelecter = Util.Find(objectDialogCamera, "Panel(DeckSelect)");
    // Reuses a DeckSelecter component if the panel has one, otherwise adds one, then initialises
    // it.
    _deckSelecter = objectPanelDeckSelecter.GetComponent<DeckSelecter>();
    if (_deckSelecter == null)
      _deckSelecter = objectPanelDeckSelecter.AddComponent<DeckSelecter>();
    _deckSelecter.Init();

    // クエスト情報。
    var q = this.gameObject.GetComponent<BraleTor.Quest2>();
    // Adds Quest2 when missing so startup's quest restore can use it.
    if (q == null) q = this.gameObject.AddComponent<BraleTor.Quest2>();
    q.Init();
  }

  //アクションを持つボタン一掃
  public void MenuReset(bool sound = true, bool isMainStart = false)
  {
    // Computes the wanted visibility of each panel from state and its sub-states, optionally
    // switches BGM, and then applies each value only where it differs from the cached flag. Main
    // background is wanted for MAIN, QUESTEVENT and QUEST with street_state 1 or 2.
    bool menu_main = state == (int)MAINSTATE.MAIN
                             || state == (int)MAINSTATE.QUESTEVENT
                             || (state == (int)MAINSTATE.QUEST && (street_state == 1 || street_state == 2));
    // Quest select background only on the quest top (street_state 0).
    bool qs_flag = (state == (int)MAINSTATE.QUEST && street_state == 0);
    bool q1 = state == (int)MAINSTATE.QUEST && (street_state == 1 || street_state == 2);
    bool deck_flag = state == (int)MAINSTATE.DECK && deck_state == 0;
    // The shop background shows in every shop sub-state except gacha (2).
    bool shop_flag = state == (int)MAINSTATE.SHOP && shop_state != 2;

    // TAG also uses the street background.
    q1 = state == (int)MAINSTATE.TAG ? true : q1;
    // Panel(Menu00Menu) is hidden only in QUEST with street_state 3.
    bool menu_00 = state != (int)MAINSTATE.QUEST || street_state != 3;

    // The main menu panel and its information refresh belong to MAIN only.
    bool menu_00Common = state == (int)MAINSTATE.MAIN;

    // Each button_* value is true when the user is not in that tab's state; the quest tab also
    // counts RAID as its own.
    bool button_quest = (state != (int)MAINSTATE.QUEST && state != (int)MAINSTATE.RAID);
    bool button_deck = state != (int)MAINSTATE.DECK;
    bool button_shop = state != (int)MAINSTATE.SHOP;
    bool button_gacha = state != (int)MAINSTATE.GACHA;
    bool button_friend = state != (int)MAINSTATE.FRIEND;
    bool button_other = state != (int)MAINSTATE.OTHER;
    bool button_ranking = state != (int)MAINSTATE.RANKING;

    bool menu11 = state == (int)MAINSTATE.QUEST && street_state == 0;
    bool menu12 = state == (int)MAINSTATE.QUEST && street_state == 1;
    bool menu13 = state == (int)MAINSTATE.QUEST && street_state == 2;
    bool menu16 = state == (int)MAINSTATE.QUEST && street_state == 3;

    // Street and tower buttons are enabled only on the quest top.
    bool button_street = state == (int)MAINSTATE.QUEST && street_state == 0;
    bool button_tower = state == (int)MAINSTATE.QUEST && street_state == 0;
    // The PvP button is disabled while already in PVP.
    bool button_pvp = state != (int)MAINSTATE.PVP;

    // Deck sub-state 0 shows the deck menu, 1 only updates its cached flag.
    bool menu20 = state == (int)MAINSTATE.DECK && deck_state == 0;
    bool menu21 = state == (int)MAINSTATE.DECK && deck_state == 1;

    // Shop sub-states map to the shop top, Panel(Menu30Shop2) and the gacha panel.
    bool menu30 = state == (int)MAINSTATE.SHOP && shop_state == 0;
    bool menu31 = state == (int)MAINSTATE.SHOP && shop_state == 1;
    bool menu40 = state == (int)MAINSTATE.SHOP && shop_state == 2;

    // One flag per screen that loads a scene or owns its own panels.
    bool friend = state == (int)MAINSTATE.FRIEND;
    bool other = state == (int)MAINSTATE.OTHER;
    bool pvp = state == (int)MAINSTATE.PVP;
    bool ranking = state == (int)MAINSTATE.RANKING;
    bool profile = state == (int)MAINSTATE.PROFILE;
    bool challenge = state == (int)MAINSTATE.CHALLENGE;
    bool weldaren = state == (int)MAINSTATE.WELDAREN;

    bool menu19Marathon = state == (int)MAINSTATE.MARATHON;
    bool menu19Tower = state == (int)MAINSTATE.TOWER;
    bool tag = state == (int)MAINSTATE.TAG;
    bool rankingLog = state == (int)MAINSTATE.RANKINGLOG;

    // BGM is changed only when sound is true; startup passes false.
    if (sound)
    {
      // Default track; states not listed, and MARATHON and TOWER, keep it.
      string bgm_playname = "mm_02";
      switch (state)
      {
        default:
          break;

        case (int)MAINSTATE.QUEST:
        case (int)MAINSTATE.QUESTEVENT:
          bgm_playname = "mm_05";
          break;

        case (int)MAINSTATE.DECK:
          bgm_playname = "mm_03";
          break;

        case (int)MAINSTATE.PVP:
        case (int)MAINSTATE.TAG:
        case (int)MAINSTATE.RANKINGLOG:
          bgm_playname = "mm_04";
          break;

        case (int)MAINSTATE.BATTLEROAD:
          bgm_playname = "mm_07";
          break;

        // Gacha (shop_state 2) has its own track; the rest of the shop uses the default one.
        case (int)MAINSTATE.SHOP:
          if (shop_state == 2)
          {
            bgm_playname = "mm_06";
          }
          else
          {
            bgm_playname = "mm_02";
          }
          break;

        case (int)MAINSTATE.MARATHON:
        case (int)MAINSTATE.TOWER:
          break;

      }

      // bgm_flag is true when the current track is one of the menu tracks, and is passed to
      // PlayBGM as its third argument.
      var bgm_info = AudioToolkitRequest.GetCurrentBgmInfo();
      bool bgm_flag = false;

      switch (bgm_info.ID)
      {
        case "mm_02":
        case "mm_03":
        case "mm_04":
        case "mm_05":
        case "mm_06":
          bgm_flag = true;
          break;
        default:
          break;
      }

      // The main menu fade flag is raised only for this one PlayBGM call.
      AudioToolkitRequest.SfsSetMainMenuBgmFade(true);
      AudioToolkitRequest.PlayBGM(bgm_playname, false, bgm_flag);
      AudioToolkitRequest.SfsSetMainMenuBgmFade(false);
    }

    // 状態遷移関連
    if (flag_back_main != menu_main)
    {
      // Entering main rebuilds the leader card and mascot; leaving closes any opened deck card
      // animation.
      if (menu_main)
      {
        SetMyCharacter();
      }
      else
      {
        CloseDeckCard();
      }
      // Each block below follows the same pattern: change the panel only when the wanted value
      // differs from the cached flag, then store it.
      objectPanelBack00Main.SetActive(menu_main);
      flag_back_main = menu_main;
    }
    if (flag_back_deck != deck_flag)
    {
      objectPanelBack20Deck.SetActive(deck_flag);
      flag_back_deck = deck_flag;
    }
    if (flag_back_shop != shop_flag)
    {
      objectPanelBack30Shop.SetActive(shop_flag);
      flag_back_shop = shop_flag;
    }

    if (flag_back_qselect != qs_flag)
    {
      objectPanelBack10QuestSelect.SetActive(qs_flag);
      flag_back_qselect = qs_flag;
    }
    if (flag_back_street != q1)
    {
      objectPanelBack11Street.SetActive(q1);
      flag_back_street = q1;
    }

    if (flag_menu_00 != menu_00)
    {
      objectPanelMenu00Menu.SetActive(menu_00);
      flag_menu_00 = menu_00;
    }

    // Reapplied every time main is wanted, even when unchanged, so coShowInformation runs on each
    // return to main; at startup isMainStart suppresses it.
    if ((flag_menu_01 != menu_00Common) || menu_00Common)
    {
      objectPanelMenu01Menu.SetActive(menu_00Common);
      flag_menu_01 = menu_00Common;
      if (!isMainStart && menu_00Common)
      {
        StartCoroutine(coShowInformation());
      }
    }

    if (flag_button_quest != button_quest)
    {
      // optionCanBeNone is raised only long enough to allow unchecking a tab while no other tab is
      // selected, then restored.
      if (button_quest == true)
      {
        uiButtonQuest.optionCanBeNone = true;
        uiButtonQuest.isChecked = !button_quest;
        uiButtonQuest.optionCanBeNone = false;
      }
      flag_button_quest = button_quest;
    }

    if (flag_button_deck != button_deck)
    {
      if (button_deck == true)
      {
        uiButtonTeam.optionCanBeNone = true;
        uiButtonTeam.isChecked = !button_deck;
        uiButtonTeam.optionCanBeNone = false;
      }
      flag_button_deck = button_deck;
    }

    if (flag_button_shop != button_shop)
    {
      if (button_shop == true)
      {
        uiButtonFighter.optionCanBeNone = true;
        uiButtonFighter.isChecked = !button_shop;
        uiButtonFighter.optionCanBeNone = false;
      }
      flag_button_shop = button_shop;
    }

    // The gacha value is only cached; no object is changed for it.
    if (flag_button_gacha != button_gacha)
    {
      flag_button_gacha = button_gacha;
    }

    if (flag_button_friend != button_friend)
    {
      if (button_friend == true)
      {
        uiButtonShop.optionCanBeNone = true;
        uiButtonShop.isChecked = !button_friend;
        uiButtonShop.optionCanBeNone = false;
      }
      flag_button_friend = button_friend;
    }

    if (flag_button_other != button_other)
    {
      if (button_other == true)
      {
        uiButtonOther.optionCanBeNone = true;
        uiButtonOther.isChecked = !button_other;
        uiButtonOther.optionCanBeNone = false;
      }

      flag_button_other = button_other;
    }
    // Quest top, street and area panels follow street_state 0, 1 and 2.
    if (flag_menu_quest != menu11)
    {
      objectPanelMenu10Quest.SetActive(menu11);
      flag_menu_quest = menu11;
    }

    if (flag_menu_street != menu12)
    {
      objectPanelMenu11Street.SetActive(menu12);
      flag_menu_street = menu12;
    }
    if (flag_menu_area != menu13)
    {
      objectPanelMenu12Area.SetActive(menu13);
      flag_menu_area = menu13;
    }
    // street_state 3 is only recorded; no panel is toggled for it here.
    if (flag_menu_areamain != menu16)
    {
      flag_menu_areamain = menu16;
    }

    // These are UIButton enables, not visibility.
    if (flag_button_street != button_street)
    {
      uiButtonStreet.isEnabled = button_street;
      flag_button_street = button_street;
    }
    if (flag_button_tower != button_tower)
    {
      uiButtonTower.isEnabled = button_tower;
      flag_button_tower = button_tower;
    }
    if (flag_button_pvp != button_pvp)
    {
      uiButtonPvP.isEnabled = button_pvp;
      flag_button_pvp = button_pvp;
    }

    //育成メニュー
    if (flag_menu_deck != menu20)
    {
      // Deck menu panel follows deck_state 0.
      objectPanelMenu20Deck.SetActive(menu20);
      flag_menu_deck = menu20;
    }

    // The deck sub-screen value is only cached here.
    if (flag_menu_deck_sub != menu21)
    {
      flag_menu_deck_sub = menu21;
    }

    //ショップメニュー
    if (flag_menu_shop != menu30)
    {
      // The shop top value is only cached; no panel is toggled for it.
      flag_menu_shop = menu30;
    }

    // Shop sub-state 1 shows Panel(Menu30Shop2).
    if (flag_menu_shop_sub != menu31)
    {
      objectPanelMenu30Shop2.SetActive(menu31);
      flag_menu_shop_sub = menu31;
    }

    // Gacha panel follows shop sub-state 2.
    if (flag_menu_gacha != menu40)
    {
      objectPanelMenu40Gacha.SetActive(menu40);
      flag_menu_gacha = menu40;
    }

    // Loads the friend scene only when FriendObject is absent, so a load already started by
    // OnButtonFriend is not repeated; leaving sends EndMenu to that object.
    if (flag_menu_friend != friend)
    {
      if (friend)
      {
        GameObject friend_obj = GameObject.Find("FriendObject");
        if (friend_obj == null)
        {
          LoadMenuScene("Friend", "FriendMenu");
        }
      }
      else
      {
        DeleteMenuScene("FriendObject");
      }
      flag_menu_friend = friend;
    }

    // Same scene handling for the Weldaren menu, keyed by WeldarenObject.
    if (flag_menu_weldaren != weldaren)
    {
      if (weldaren)
      {
        GameObject capObj = GameObject.Find("WeldarenObject");
        if (capObj == null)
        {
          LoadMenuScene("Weldaren", "WeldarenMenu");
        }
      }
      else
      {
        DeleteMenuScene("WeldarenObject");
      }
      flag_menu_weldaren = weldaren;
    }

    // Same handling for the other menu, keyed by MenuObject.
    if (flag_menu_other != other)
    {
      if (other)
      {
        GameObject other_obj = GameObject.Find("MenuObject");
        if (other_obj == null)
        {
          LoadMenuScene("other", "MenuObject");
        }
      }
      else
      {
        DeleteMenuScene("MenuObject");
      }
      flag_menu_other = other;
    }

    if (flag_menu_pvp != pvp)
    {
      // Leaving PvP hides the versus top, background, shop and result panels.
      if (pvp != true)
      {
        EvleRex.VsTopPanel.GameObj.SetActive(false);
        EvleRex.VsTopBackPanel.GameObj.SetActive(false);
        EvleRex.VsShopPanel.Instance.Hide();
        EvleRex.VsShopExchangePanel.Instance.Hide();
        EvleRex.VsShopExchangeResultPanel.Instance.Hide();
        objectPanelMenu84PvPResult.SetActive(false);
      }

      // The versus panels are instantiated under the menu anchor on every change, and then the top
      // and background panels are shown or hidden to match pvp.
      EvleRex.VsTopPanel.Instantiate(objectAnchorMenu);
      EvleRex.VsShopPanel.Instantiate(objectAnchorMenu);
      EvleRex.VsShopExchangePanel.Instantiate(objectAnchorMenu);
      EvleRex.VsShopExchangeResultPanel.Instantiate(objectAnchorMenu);
      EvleRex.VsTopPanel.GameObj.SetActive(pvp);

      EvleRex.VsTopBackPanel.Instantiate(objectAnchorMenu);
      EvleRex.VsTopBackPanel.GameObj.SetActive(pvp);

      flag_menu_pvp = pvp;
    }

    // The ranking top panel follows the RANKING state.
    if (flag_menu_ranking != ranking)
    {
      objectPanelMenu50RankingTop.SetActive(ranking);
      flag_menu_ranking = ranking;
    }

    // Profile background and panel are switched together.
    if (flag_menu_profile != profile)
    {
      objectBackProfile.SetActive(profile);
      objectPanelProfile.SetActive(profile);
      flag_menu_profile = profile;
    }

    if (flag_menu_challenge != challenge)
    {
      objectPanelMenu90Challenge.SetActive(challenge);
      flag_menu_challenge = challenge;
      // Marks challenges to be confirmed on the next main-menu information refresh.
      if (challenge == true)
      {
        isCheckChallenge = true;
      }
    }

    // Marathon and tower screens are only hidden here when left; opening them is done by their
    // button handlers.
    if (flag_menu_marathon != menu19Marathon)
    {
      if (!menu19Marathon)
      {
        MarathonHelper.Hide();
      }
      flag_menu_marathon = menu19Marathon;
    }

    if (flag_menu_tower != menu19Tower)
    {
      if (!menu19Tower)
      {
        TowerHelper.Hide();
      }
      flag_menu_tower = menu19Tower;
    }

    if (flag_menu_tag != tag)
    {
      if (!tag)
      {
        // Leaving tag battle sends MyDestroy to the tag menu root before destroying it.
        GameObject obj = Util.Find(objectAnchorMenu, "TagBattleMenuTop");
        if (obj != null)
        {
          obj.SendMessage("MyDestroy");
          Util.Destroy(obj);
        }
      }
      flag_menu_tag = tag;
    }

    // ランキング履歴表示
    if (flag_menu_ranking_log != rankingLog)
    {
      // Ranking log changes are handed to MenuResetRankingTop, which also needs to know whether
      // PvP is active.
      MenuResetRankingTop(rankingLog, pvp);
      flag_menu_ranking_log = rankingLog;
    }

    //UI付きノーマル
    UICheckbox[] listUIButton = {
      uiButtonTop,
      uiButtonQuest,
      uiButtonFighter,
      uiButtonTeam,
      uiButtonShop,
      uiButtonOther,
      null,
      null,
    };
    
    // state indexes this array: 0 to 5 check the tab at that position, 6 and 7 hit null entries
    // and uncheck the top tab, and values 8 and above leave the tabs as they are.
    if (state >= 0 && state < listUIButton.Length)
    {
      UICheckbox button = listUIButton[state];
      if (button)
      {
        button.isChecked = true;
      }
      else
      {
        DebugTool.Log("Menu Off");
        // optionCanBeNone is raised briefly so the top tab can be left unchecked.
        uiButtonTop.optionCanBeNone = true;
        uiButtonTop.isChecked = false;
        uiButtonTop.optionCanBeNone = false;
      }
    }
  }

  /// <summary>
  /// Creates the ranking log panel once on show and destroys it on hide, then keeps the shared
  /// versus background in step.
  /// </summary>
  private void MenuResetRankingTop(bool f_menu_ranking_log, bool f_menu_pvp)
  {
    // Without the prefab an error is logged and nothing else happens, including the background
    // update below.
    if (RankingLogPageTopPrefab == null) {
      DebugTool.LogError("ランキング履歴のプレハブが設定されていません。Inspecter から main.cs の RankingLogPageTopPrefab を確認してください。");
      return;
    }

    if (f_menu_ranking_log) {
      // The panel is instantiated only once and parented to the menu anchor with the prefab's
      // local position and scale.
      if (_PanelRankingLog == null) {
        var obj = Util.Instantiate<GameObject>(RankingLogPageTopPrefab);
        obj.transform.parent = objectAnchorMenu.transform;
        obj.transform.localPosition = RankingLogPageTopPrefab.transform.localPosition;
        obj.transform.localScale = RankingLogPageTopPrefab.transform.localScale;

        _PanelRankingLog = Util.GetComponent<SfsRanking.Log.PanelRankingLog>(obj);
      }

      // A prefab without the ranking log component logs an error instead of showing anything.
      if (_PanelRankingLog == null) {
        DebugTool.LogError("ランキング履歴用のコンポーネントがプレハブにアタッチされていません。");
      }
      else {
        _PanelRankingLog.Show();
      }
    }
    else {
      // Hiding when nothing is shown only logs a warning.
      if (_PanelRankingLog == null) {
        DebugTool.LogWarning("ランキング履歴は表示していないのに、履歴を閉じる処理が行われようとしました。");
      }
      else {
        // After Hide the panel's object is destroyed and the field cleared, so the next show
        // builds a new one.
        _PanelRankingLog.Hide();
        Util.Destroy(_PanelRankingLog.gameObject);
        _PanelRankingLog = null;
      }
    }

    // While PvP is active its own logic controls the background; otherwise the background follows
    // the ranking log.
    EvleRex.VsTopBackPanel.Instantiate(objectAnchorMenu);
    if (!f_menu_pvp) {
      // 大会側の背景パネルに処理を乗っ取られているので、乗っ取る。
      EvleRex.VsTopBackPanel.GameObj.SetActive(f_menu_ranking_log);
    }
  }



  //INFO
  IEnumerator coShowInformation()
  {
    // Sends the confirm-all challenge request once after the challenge screen has been opened,
    // then clears the flag.
    if (isCheckChallenge)
    {
      Sollavo.Lib.Web.Api.Challenge.Request.ChallengeChallengeConfirmAll();
      while (WebUtil.WaitCheck(true))
      {
        yield return 0;
      }
      int code = WebUtil.ResponseData(WebUtil.GetComData);


      isCheckChallenge = false;
    }

    // Banner and information lists come first, then the login bonus, then the user data refresh
    // and notices.
    yield return StartCoroutine(GetInformation());

    // ログインボーナス受取の対応を追加
    yield return StartCoroutine(LoginBonus.GetRewardLoginReceive());
    // Waits while the login bonus flow is running.
    while (LoginBonus.state)
    {
      yield return 0;
    }

    // Without a received login bonus the fuller refresh also fetches cards, currencies and battle
    // road bonuses; otherwise only self, friends, presents and challenges.
    if (WebUtil.rewardLoginReceive.login_received <= 0)
    {
      // The friend list status parameter is set before each of the two requests.
      Sollavo.Lib.Web.Api.User.Request.GetUserDataParams.friendListStatus = 2;
      Sollavo.Lib.Web.Api.User.Request.GetUserData(
        new Sollavo.Lib.Web.Api.User.Data.Type[]{
          Sollavo.Lib.Web.Api.User.Data.Type.Self,
          Sollavo.Lib.Web.Api.User.Data.Type.CardList,
          Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
          Sollavo.Lib.Web.Api.User.Data.Type.FriendList,
          Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
          Sollavo.Lib.Web.Api.User.Data.Type.ChallengeList,
          Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
        }
      );
    }
    else
    {
      Sollavo.Lib.Web.Api.User.Request.GetUserDataParams.friendListStatus = 2;
      Sollavo.Lib.Web.Api.User.Request.GetUserData(
        new Sollavo.Lib.Web.Api.User.Data.Type[]{
          Sollavo.Lib.Web.Api.User.Data.Type.Self,
          Sollavo.Lib.Web.Api.User.Data.Type.FriendList,
          Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
          Sollavo.Lib.Web.Api.User.Data.Type.ChallengeList
        }
      );
    }
    // Waits each frame until the user data request completes.
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    {
      int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
      if (code != 0)
      {
        WebUtil.SetWaitPanel(false);
        // Codes 205 and 206 go through SetErrorDialog, which for them returns to title on close;
        // any other non-zero code opens the forced return-to-title dialog.
        switch (code)
        {
          case 205:
          case 206:
            SetErrorDialog(code);
            break;

          default:
            SetForseMoveToTitleDialog();
            break;
        }

        // After an error the coroutine waits while ErrorDialogState is set and then stops without
        // updating the status bar.
        while (ErrorDialogState)
        {
          yield return 0;
        }
        yield break;
      }
    }

    // Redraws the whole status bar from the refreshed data before notices are fetched and shown.
    StatusUpdate(true);

    yield return StartCoroutine(NotifyHelper.Instance.CoGetUserNotify());
    yield return StartCoroutine(NotifyHelper.Instance.CoShowUserNotifies(NotifyScene.HOME));
  }

  /// <summary>
  /// Banners honour their 300 second cache, while the information list is fetched every time.
  /// </summary>
  IEnumerator GetInformation()
  {
    yield return StartCoroutine(this.coGetBanner());
    yield return StartCoroutine(Information.coGetInformation(10, 0));
  }

  /// <summary>
  /// A null info leaves the face untouched.
  /// </summary>
  public static void SetCardFaceDirect(GameObject cardFaceObj, CardInfo info, bool autoResourceControl = true, Action load_end = null)
  {
    if (info != null)
    {
      CardFace face = cardFaceObj.GetComponent<CardFace>();
      face.cardInfo = info;
      face.autoResourceControl = autoResourceControl;
      // The card is loaded right away when a callback is given or automatic resource control is
      // off; otherwise only the info and flag are set.
      if (load_end != null || !autoResourceControl)
      {
        face.LoadCard(load_end);
      }
      face.gameObject.SetActive(true);
      cardFaceObj = face.gameObject;
    }
  }

  /// <summary>
  /// Looks for a child named CardFace, searching inactive objects too, and returns it even when
  /// info is null.
  /// </summary>
  public static GameObject SetCardFace(GameObject cardbase, CardInfo info, bool autoResourceControl = true, Action load_end = null)
  {
    GameObject cardFaceObj = Find(cardbase, string.Format("CardFace"));

    SetCardFaceDirect(cardFaceObj, info, autoResourceControl, load_end);

    return cardFaceObj;
  }

  /// <summary>
  /// Reuses an existing TouchEvent or adds one; a null object is ignored.
  /// </summary>
  public static void SetSingleTouchEvent(GameObject touchObject, string functionName, GameObject target = null)
  {
    if (touchObject == null)
    {
      return;
    }
    TouchEvent ev = touchObject.GetComponent<TouchEvent>();
    if (ev == null)
    {
      ev = touchObject.AddComponent<TouchEvent>();
    }
    ev.SetActionSingleTouch(target, functionName);
  }

  /// <summary>
  /// Same as SetSingleTouchEvent but registers the long-touch action.
  /// </summary>
  public static void SetLongTouchEvent(GameObject touchObject, string functionName, GameObject target = null)
  {
    if (touchObject == null)
    {
      return;
    }
    TouchEvent ev = touchObject.GetComponent<TouchEvent>();
    if (ev == null)
    {
      ev = touchObject.AddComponent<TouchEvent>();
    }
    ev.SetActionLongTouch(target, functionName);
  }

  /// <summary>
  /// Instantiate keeps world values when reparented, so the local position, scale and rotation are
  /// copied back from the source afterwards.
  /// </summary>
  public GameObject CloneObject(GameObject obj)
  {
    GameObject newObj = Instantiate(obj) as GameObject;

    newObj.transform.parent = obj.transform.parent; //親は元と同じにしておいて

    Vector3 pos = obj.transform.localPosition;
    Vector3 scale = obj.transform.localScale;
    Quaternion rot = obj.transform.localRotation;

    newObj.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
    newObj.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
    newObj.transform.localRotation = new Quaternion(rot.x, rot.y, rot.z, rot.w);
    return newObj;
  }

  /// <summary>
  /// Called with the animation that just played: time 0 on its clip means it closed, anything else
  /// means it is now open.
  /// </summary>
  void OpenDeckCard(ActiveAnimation anim)
  {
    DebugTool.Log("OpenDeckCard:" + anim.name);
    UIButtonPlayAnimation button_anim = anim.GetComponent<UIButtonPlayAnimation>();
    if (button_anim != null)
    {
      DebugTool.Log("playDirection:" + button_anim.playDirection);
    }
    // Reads the state of the clip currently assigned to the animation.
    AnimationState animstate = anim.animation[anim.animation.clip.name];
    if (animstate.time == 0)
    {
      //閉じた
      DebugTool.Log("close");
      openCard = null;
    }
    else
    {
      //開いた
      DebugTool.Log("open");
      openCard = anim;
    }
  }

  /// <summary>
  /// Plays every UIButtonPlayAnimation target in toggle direction, then forces all of its states
  /// back to time 0 and freezes them there.
  /// </summary>
  void CloseDeckCard()
  {
    if (openCard != null)
    {
      DebugTool.Log("CloseDeckCard:" + openCard.animation.clip.name);

      UIButtonPlayAnimation[] list = openCard.GetComponents<UIButtonPlayAnimation>();

      foreach (UIButtonPlayAnimation obj in list)
      {
        ActiveAnimation.Play(obj.target, AnimationOrTween.Direction.Toggle);

        DebugTool.Log("---start");

        DebugTool.Log("Reset Anim:" + obj.name);
        // Each state is enabled at time 0 so Sample applies that pose.
        foreach (AnimationState astate in obj.target)
        {
          astate.time = 0;
          astate.enabled = true;
          DebugTool.Log(astate.name);
        }

        DebugTool.Log("---end");
        // 更新
        obj.target.Sample();
        // 止める
        foreach (AnimationState astate in obj.target)
        {
          // Disabling the states afterwards keeps the closed pose from advancing.
          astate.enabled = false;
        }
      }
      
      // 初期化終了。
      openCard = null;
    }
  }

  //自分のキャラクター設定
  void SetMyCharacter()
  {
    // Slots are named Card1 up to Card{PLAYER_DECK_SET_MAX}, and the main card list is read with
    // the same 1-based keys.
    Deck d = UserData.getUseDeck();
    Dictionary<int, CardInfo> list = d.GetMainCardInfoList();
    for (int i = 1; i <= Deck.PLAYER_DECK_SET_MAX; ++i)
    {

      GameObject card = Util.Find(main.objectPanelMenu01Menu, string.Format("Card{0}", i), false);
      if (card == null)
      {
        continue;
      }
      // A slot is shown only when its number is within the count of main cards; e.g. with 3 cards,
      // Card4 and up are hidden.
      card.SetActive(i <= list.Count);
      if (i > list.Count)
      {
        continue;
      }
      // A null entry leaves the slot shown but not updated.
      CardInfo info = list[i];
      if (info == null)
      {
        continue;
      }
      GameObject face = main.SetCardFace(card, info);
      // Long touching any card opens the leader detail through OnLeaderCardLongTouch.
      face.GetComponent<CardFace>().SetLongTouchEvent(gameObject, "OnLeaderCardLongTouch");
      UIPanel panel = face.GetComponent<UIPanel>();
      if (panel != null)
      {
        // 優先順位の問題により、表示がずれるので、パネルが存在しないように。
        GameObject.Destroy(panel);
      }
      // Only the first card is the leader: it sets the level label, mascot atlas and character
      // message.
      if (i == 1)
      {
        GameObject cardlv = Util.Find(main.objectPanelMenu01Menu, "CardLv");
        GameObject text = Util.Find(cardlv, "Label");
        text.GetComponent<UILabel>().text = info.level.ToString();
      }

      if (i == 1)
      {
        // キャラクター。
        GameObject CharaStand = Util.Find(main.objectPanelMenu01Menu, "CharaStand", false);
        // The mascot and message components are added when missing, so either object may be set up
        // for the first time here.
        if (CharaStand != null)
        {
          MascotCharaController mascot = CharaStand.GetComponent<MascotCharaController>();
          if (mascot == null)
          {
            mascot = CharaStand.AddComponent<MascotCharaController>();
          }
          mascot.SetAtlas(info);
        }
        // キャラクターのセリフ
        GameObject CharaMessage = Util.Find(main.objectPanelMenu01Menu, "CharaMessage", false);
        if (CharaMessage != null)
        {
          CharactorMessage message = CharaMessage.GetComponent<CharactorMessage>();
          if (message == null)
          {
            message = CharaMessage.AddComponent<CharactorMessage>();
          }
          message.SetCharactorId((int)info.characterID);
        }

        // Touching the mascot makes the message object react, and the message closes itself when
        // tapped.
        if (CharaStand != null && CharaMessage != null)
        {
          SetButtonMessage(CharaStand, "OnCharactorTouch", CharaMessage);
          SetButtonMessage(CharaMessage, "OnButtonClose", CharaMessage);
        }
      }
    }

    // CardManager.Init runs last, after all slots are filled.
    GameObject obj = Util.Find(main.objectPanelMenu01Menu, "Card");
    obj.GetComponent<CardManager>().Init();
  }



  /// <summary>
  /// Training opens through a coroutine so the loading panel can be drawn before the scene load
  /// starts.
  /// </summary>
  public void OnButtonTraining()
  {
    StartCoroutine(coButtonTraining());
  }

  IEnumerator coButtonTraining()
  {
    SetNowLodingPanel(true);
    // One frame wait lets the loading panel appear before the state change and load.
    yield return 0;

    // deck_state 1 hides the deck menu panel and background before the training scene is loaded.
    state = (int)MAINSTATE.DECK;
    deck_state = 1;

    MenuReset();

    LoadMenuScene("CardCompound", "Training");
  }

  /// <summary>
  /// Returns to deck_state 0, which shows the deck menu again.
  /// </summary>
  public void OnButtonTrainingBack()
  {
    state = (int)MAINSTATE.DECK;
    deck_state = 0;

    MenuReset();
  }

  void OnButtonTrainingSub(GameObject obj)
  {
    int no = 0;
    // Reads the number after the first six characters of the name; "Button3" gives 3. Values other
    // than 1 to 4, or text that fails to parse, load nothing.
    string str = obj.name.Substring(6);

    Int32.TryParse(str, out no);
    if (no > 0)
    {
      switch (no)
      {
        case 1:
          LoadMenuScene("ChooseCard", "TrainingCard");
          break;
        case 2:
          LoadMenuScene("ChooseCard", "TrainingCommandAttack");
          break;
        case 3:
          LoadMenuScene("ChooseCard", "TrainingCommandSpeed");
          break;
        case 4:
          LoadMenuScene("ChooseCard", "TrainingSkill");
          break;
      }
    }
  }

  //
  public void goHome()
  {
    // Same as pressing the top tab.
    OnButtonTop();
  }

  public void OnButtonTop()
  {
    // The back button stack is reset only when leaving another state.
    if (state != (int)MAINSTATE.MAIN)
      BackButtonController.Reset();
    state = (int)MAINSTATE.MAIN;
    MenuReset();
  }

  //
  public void OnButtonQuest()
  {
    // Pressing quest while already on the quest top does nothing.
    if (state == (int)MAINSTATE.QUEST
        && street_state == 0)
    {
      return;
    }
    // The switch runs in a coroutine so the top page links are updated before the menu changes.
    StartCoroutine(SeekModeSelect());
  }

  IEnumerator SeekModeSelect()
  {
    SetNowLodingPanel(true);
    yield return 0;

    // Quest event links are refreshed before the quest top is shown.
    yield return StartCoroutine(BraleTor.Event.TopPageLinker.LinkUpdateCoroutine());

    // Back from quest select returns to top via OnButtonQuestBack.
    BackButtonController.Reset();
    BackButtonController.SetTarget(gameObject, "OnButtonQuestBack");

    state = (int)MAINSTATE.QUEST;
    street_state = 0;

    MenuReset();

    SetNowLodingPanel(false);
    yield return 0;
  }

  public void OnButtonQuestBack()
  {
    street_state = 0;
    OnButtonTop();
  }

  //デッキ編集
  public void OnButtonDeck()
  {
    // Back from deck goes to OnButtonDeckBack, which only acts while still in DECK.
    BackButtonController.Reset();
    BackButtonController.SetTarget(gameObject, "OnButtonDeckBack");

    state = (int)MAINSTATE.DECK;
    deck_state = 0;

    MenuReset();
  }

  /// <summary>
  /// Shop sub-state 1 shows Panel(Menu30Shop2); back leads to the other menu.
  /// </summary>
  public void OnButtonSaikyo()
  {
    state = (int)MAINSTATE.SHOP;
    shop_state = 1;

    BackButtonController.SetTarget(gameObject, "OnButtonSaikyoBack");

    MenuReset();
  }

  /// <summary>
  /// Returns to the other menu state and drops the back target pushed by OnButtonSaikyo.
  /// </summary>
  void OnButtonSaikyoBack()
  {
    state = (int)MAINSTATE.OTHER;
    BackButtonController.Remove();

    MenuReset();
  }

  /// <summary>
  /// No back target is set here; MenuReset switches to the gacha panel and music.
  /// </summary>
  public void OnButtonGacha()
  {
    state = (int)MAINSTATE.SHOP;
    shop_state = 2;

    MenuReset();
  }

  public void OnButtonGachaBack()
  {
    OnButtonTop();
  }

  /// <summary>
  /// Repeated presses while friend is open return the friend menu to its top instead of reloading.
  /// </summary>
  public void OnButtonFriend()
  {
    //すでに同じメニューが開いてたら何もしない
    if (state == (int)MAINSTATE.FRIEND)
    {
      //メニューオブジェクトを検索
      GameObject menu_obj = GameObject.Find("FriendObject");
      menu_obj.GetComponent<FriendMenu>().FriendTop();
      return;
    }

    // The friend scene loads here; the MenuReset at the end of that load finds FriendObject
    // already present and does not load it again.
    state = (int)MAINSTATE.FRIEND;

    LoadMenuScene("Friend", "FriendMenu");
  }

  void OnButtonFriendBack()
  {
    state = (int)MAINSTATE.MAIN;
    BackButtonController.Remove();

    MenuReset();
  }

  /// <summary>
  /// Opening challenges raises isCheckChallenge via MenuReset.
  /// </summary>
  public void OnButtonChallenge()
  {
    state = (int)MAINSTATE.CHALLENGE;
    MenuReset();
  }

  public void OnButtonChallengeBack()
  {
    OnButtonTop();
  }

  /// <summary>
  /// Ignored while already in battle road; otherwise the LABO scene is loaded and BattleRoad is its
  /// root.
  /// </summary>
  public void OnButtonBattleRoad()
  {
    if (state == (int)MAINSTATE.BATTLEROAD)
    {
      return;
    }
    state = (int)MAINSTATE.BATTLEROAD;
    LoadMenuScene("LABO", "BattleRoad");
  }

  /// <summary>
  /// Repeated presses while the other menu is open send ViewTop instead of loading again.
  /// </summary>
  public void OnButtonOther()
  {
    //すでに同じメニューが開いてたら何もしない
    if (state == (int)MAINSTATE.OTHER)
    {
      //メニューオブジェクトを検索
      GameObject menu_obj = GameObject.Find("MenuObject");

      menu_obj.SendMessage("ViewTop");
      return;
    }

    // The other menu loads with MenuObject as its root name.
    state = (int)MAINSTATE.OTHER;

    LoadMenuScene("other", "MenuObject");
  }

  void OnButtonOtherBack()
  {
    state = (int)MAINSTATE.MAIN;
    BackButtonController.Reset();

    MenuReset();
  }

  //
  public void OnButtonSerialFromMain()
  {
    // Opens the other menu and then forwards the serial code action once it exists.
    StartCoroutine(coSerial());
  }

  IEnumerator coSerial()
  {
    OnButtonOther();
    GameObject other = GameObject.Find("MenuObject");
    // Polls each frame until the menu object exists, then waits one more frame before sending the
    // message.
    while (other == null)
    {
      yield return 0;
      other = GameObject.Find("MenuObject");
    }
    yield return 0;
    other.SendMessage("OnButtonSerialCode", gameObject);
  }

  //
  public void OnButtonInviteFromMain()
  {
    StartCoroutine(coInvite());
  }

  /// <summary>
  /// Same as coSerial, but one frame is waited before the first search instead of after the last.
  /// </summary>
  IEnumerator coInvite()
  {
    OnButtonOther();
    GameObject other = GameObject.Find("MenuObject");
    yield return 0;
    while (other == null)
    {
      other = GameObject.Find("MenuObject");
      yield return 0;
    }
    other.SendMessage("OnButtonInvitationCode", gameObject);
  }

  public void OnButtonTagMode()
  {
    if (state == (int)MAINSTATE.TAG)
    {
      return;
    }
    // The tag scene root UIRootTagBattle is loaded, its menu moved under the menu anchor, and
    // InitAndSeekTop sent to it.
    StartCoroutine(LoadAndMoveSceneMenu("TagBattle", "UIRootTagBattle", "TagBattleMenuTop", MAINSTATE.TAG, "InitAndSeekTop"));
  }

  public void OnButtonTagModeWaiting(int specialId, int questId, int areaId)
  {
    if (state == (int)MAINSTATE.TAG)
    {
      return;
    }
    // The current user's id, level and name, the given special, quest and area ids, and a card id
    // from the deck in use form the waiting info.
    TagMinimumInfo = new PelveTor.Data.TagBattleUserMinimumInfo(UserData.userData.info.user_id, UserData.userData.info.user_level, UserData.userData.info.user_name, specialId, questId, areaId, UserData.getUseDeck().GetCardInfo(1, 1, 1).cardID);
    StartCoroutine(LoadAndMoveSceneMenu("TagBattle", "UIRootTagBattle", "TagBattleMenuTop", MAINSTATE.TAG, "InitAndSeekWaiting"));
  }

  /// <summary>
  /// VS TOPへ遷移
  /// </summary>
  public void OnButtonTaikai()
  {
    // Does nothing while already in PvP.
    if (state != (int)MAINSTATE.PVP)
    {
      StartCoroutine(CoLoadVersusInfo(() => {
        // An empty event list shows a not-open dialog; otherwise the versus panels are built and
        // the top screen loaded.
        if (Sollavo.Lib.Web.Api.Versus.Info.Received.datas.Count <= 0) {
          GeneralDialog1(String.Empty, MasterDB.GetMessageVersusByCode("NOT_OPEN_DIALOG"), MasterDB.GetMessageButtonByCode("BACK"));
        } else {
          WebUtil.SetNowLodingPanel(true);
          EvleRex.VsTopPanel.Instantiate(objectAnchorMenu);
          EvleRex.VsShopPanel.Instantiate(objectAnchorMenu);
          EvleRex.VsShopExchangePanel.Instantiate(objectAnchorMenu);
          EvleRex.VsShopExchangeResultPanel.Instantiate(objectAnchorMenu);
          this.gameObject.GetComponent<EvleRex.Vs>().LoadTopScreen(EvleRex.VsTopPanel.GameObj
                                                                 , Sollavo.Lib.Web.Api.Versus.Info.Received.vsSeq);
          // state is set to PVP without MenuReset here, so the cached PvP flag is updated on a
          // later reset.
          state = (int)MAINSTATE.PVP;
        }
      }));
    }
  }

  /// <summary>
  /// 大会情報を取得し、成功したら callback を呼ぶ。
  /// </summary>
  /// <param name="callback"></param>
  IEnumerator CoLoadVersusInfo(Action callback)
  {
    // Waits for the info request, closes the wait panel and then decides between error and
    // callback.
    Sollavo.Lib.Web.Api.Versus.Info.Request();
    while (WebUtil.WaitCheck(true))
      yield return 0;

    int code = Sollavo.Lib.Web.Api.Versus.Info.Receive();
    WebUtil.SetWaitPanel(false);

    // Only positive codes are errors; zero or negative codes run the callback.
    if (0 < code)
    {
      SetErrorDialog(code);
      while (ErrorDialogState)
        yield return 0;
      yield break;
    }

    callback.Invoke();
  }

  /// <summary>
  /// TOPに戻す。
  /// </summary>
  void OnButtonTaikaiBack()
  {
    // Back from versus returns to the quest top.
    state = (int)MAINSTATE.QUEST;
    street_state = 0;

    MenuReset();
  }

  //
  void OnButtonRanking()
  {
    // The ranking panel is shown directly and MenuReset then records the state.
    state = (int)MAINSTATE.RANKING;
    objectPanelMenu50RankingTop.SetActive(true);
    MenuReset();
  }

  /// <summary>
  /// Back from ranking goes to the versus top through the same checks as OnButtonTaikai.
  /// </summary>
  public void OnButtonRankingBack()
  {
    OnButtonTaikai();
  }

  /// <summary>
  /// Ignored while already on the profile.
  /// </summary>
  void OnButtonProfile()
  {
    if (state == (int)MAINSTATE.PROFILE)
    {
      return;
    }
    // The previous state is saved before switching so back can return there.
    buf_state = state;
    state = (int)MAINSTATE.PROFILE;
    InitProfile();
    MenuReset();
  }

  void OnButtonProfileBack()
  {
    // Restores whatever state the profile was opened from.
    state = buf_state;

    BackButtonController.Remove();
    MenuReset();
  }

  void OnButtonInformation1(GameObject obj)
  {
    GameObject informationGameObject =
      Util.Find(objectUIRoot2D, "Panel(Information)");
    Information informationInfo = informationGameObject.GetComponent<Information>();
    // The Information component is added on first use.
    if (null == informationInfo)
    {
      informationInfo = informationGameObject.AddComponent<Information>();
    }
    if (null != informationInfo)
    {
      informationInfo.ShowAnnounceList1();
    }
  }

  void OnButtonPresentBox(GameObject obj)
  {
     GameObject presentBoxGameObject =
      Util.Find(objectUIRoot2D, "Panel(PresentBox)");
    // PresentBox is added on first use and the panel is shown.
    PresentBox presentBoxInfo = presentBoxGameObject.GetComponent<PresentBox>();
    if (null == presentBoxInfo)
    {
      presentBoxInfo = presentBoxGameObject.AddComponent<PresentBox>();
    }
    if (null != presentBoxInfo)
    {
      presentBoxGameObject.SetActive(true);
    }
  }

  /// <summary>
  /// プロフィール表示初期化
  /// </summary>
  void InitProfile()
  {
    // Rewires and refills the profile panel each time it is opened.
    GameObject panel = objectPanelProfile;
    //BackButton
    GameObject touch = Util.Find(panel, "Button00_Back");
    // The on-screen back button and the device back button both close the profile.
    SetButtonMessage(touch, "OnButtonProfileBack", gameObject);
    BackButtonController.SetTarget(gameObject, "OnButtonProfileBack");

    //titleeditbutton
    touch = Util.Find(panel, "UserProfile/Btn/BtnTitleEdit");
    SetButtonMessage(touch, "OnButtonTitleEdit", gameObject);

    //COGCA
    GameObject cap_on = Util.Find(panel, "button_WELDAREN");
    SetButtonMessage(cap_on, "OnButtonCOGCA", gameObject);
    GameObject cap_off = Util.Find(panel, "button_WELDAREN_Logof");
    SetButtonMessage(cap_off, "OnButtonCOGCA", gameObject);
    // Only one of the two Weldaren buttons is shown, depending on login.
    if (WeldarenFunc.IsLogin() == true)
    {
      cap_on.SetActive(true);
      cap_off.SetActive(false);
    }
    else
    {
      cap_on.SetActive(false);
      cap_off.SetActive(true);
    }

    //GemDetail
    touch = Util.Find(panel, "button_GemDetail");
    SetButtonMessage(touch, "OnButtonDetailGem", gameObject);

    //Leader
    Deck deck = UserData.getUseDeck();

    GameObject offsetCard = Util.Find(panel, "offsetCard");
    // The leader is main card 1 of the deck in use.
    CardInfo info = deck.GetMainCardInfo(1);
    GameObject face = SetCardFace(offsetCard, info);
    UIPanel pnl = face.GetComponent<UIPanel>();
    // The card face's own UIPanel is removed, as in SetMyCharacter.
    if (pnl != null) Destroy(pnl);
    SetLongTouchEvent(face, "OnLeaderCardLongTouch", gameObject);

    UserData.UserInfo userdata = UserData.userData.info;

    SetLabelText("aLabel_MenuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Profile, "TITLE1"), panel);
    SetLabelText("aLabel_MenuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Profile, "TITLE2"), panel);

    SetLabelText("UserProfile/Profile6UserEXPLabel", MasterMessage.GetMessage(MasterMessage.Situation.Profile, "EXP"), panel);

    // The location label shows the zip name looked up from the user's zip id.
    MasterDB.ZipData zipData = MasterDB.GetZipDataByID(userdata.zip_id);
    string location = zipData.zip_name;
    SetLabelText("Profile1Location", string.Format("{0}", location), panel);

    string name = userdata.user_name;
    SetLabelText("Profile2UserName", string.Format("{0}", name), panel);

    int level = userdata.user_level;
    SetLabelText("Profile3UserLv", string.Format("{0}", level), panel);

    int exp = userdata.user_exp;
    SetLabelText("Profile6UserEXP", string.Format("{0}", exp), panel);

    //称号
    GameObject TitlePart = Util.Find(panel, "Titles");
    TitlePart.SetActive(true);

    // Titles fill title01, title02 and so on; the counter advances even for missing objects, so
    // the nth title always goes to slot n.
    int i = 1;

    // 称号を表示する部分を調整
    foreach (Sollavo.Lib.Web.Api.RankingTitle.RankingTitle title in UserData.userData.ranking_titles)
    {
		GameObject titleObj = Util.Find(TitlePart, string.Format("title{0:00}", i++));

      if (titleObj == null) continue;

      // Empty titles hide their slot; others get the title image sprite.
      if (title.IsEmpty())
      {
         titleObj.SetActive(false);
      }
      else
      {
        UISprite spr = Util.GetComponent<UISprite>(titleObj);
        spr.spriteName = title.RankingTitleImage;
        titleObj.SetActive(true);
      }
    }

    //名前編集ボタン
    touch = Util.Find(panel, "Button_Rename");
    SetButtonMessage(touch, "OnButtonNameEdit", gameObject);
    SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Profile, "RENAME"), touch);


    // The panel is shown only after every label is filled.
    panel.SetActive(true);
  }

  //COGCA
  public void OnButtonCOGCA()
  {
    // The modal panel is shown and the flag set before the Weldaren menu is loaded.
    DebugTool.Log("OnButtonCOGCA");
    objectPanelModal.SetActive(true);
    weldaren_flag = true;
    OnButtonCOGCAPIPE();
  }
  /// <summary>
  /// Sets the Weldaren state and loads its scene; MenuReset at the end of the load records it.
  /// </summary>
  public void OnButtonCOGCAPIPE()
  {
    DebugTool.Log("OnButtonCOGCAPIPE-Start");
    weldaren_state = 1;
    state = (int)MAINSTATE.WELDAREN;
    LoadMenuScene("Weldaren", "WeldarenMenu");
    DebugTool.Log("OnButtonCOGCAPIPE-End");
  }

  /// <summary>
  /// Clears the back stack and goes to main.
  /// </summary>
  public void OnButtonCOGCABack()
  {
    DebugTool.Log("OnButtonCOGCABack");
    BackButtonController.Reset();
    state = (int)MAINSTATE.MAIN;

    MenuReset();
  }

  /// <summary>
  /// ジェムの内訳表示
  /// </summary>
  void OnButtonDetailGem()
  {
    // Fills the gem breakdown dialog texts and amounts and shows it.
    GameObject panel = Util.Find(objectUIRoot2D, "Panel(ProfileGemDialogue)");
    SetLabelText("MessageWindowType1/atitle", MasterDB.GetMessageSystemByCode("DIALOG_GEM_BREAKDOWN_TITLE"), panel);
    SetLabelText("MessageWindowType1/label1Free", MasterDB.GetMessageSystemByCode("DIALOG_GEM_BREAKDOWN_FREE"), panel);
    SetLabelText("MessageWindowType1/label2Charge", MasterDB.GetMessageSystemByCode("DIALOG_GEM_BREAKDOWN_BUY"), panel);
    SetLabelText("MessageWindowType1/message", MasterDB.GetMessageSystemByCode("DIALOG_GEM_BREAKDOWN_TEXT"), panel);

    GameObject touch = Util.Find(panel, "Button_A");
    SetButtonMessage(touch, "OnButtonDetailGemOK", gameObject);
    SetLabelText("label", MasterDB.GetMessageButtonByCode("BACK"), touch);
    // Both the dialog button and the device back button close it.
    BackButtonController.SetTarget(gameObject, "OnButtonDetailGemOK");

    UserData.UserInfo userdata = UserData.userData.info;
    // N0 formats with thousands separators of the current culture, e.g. 12345 as 12,345.
    SetLabelText("Num2Charge", String.Format("{0:N0}", userdata.normal_gem), panel);
    SetLabelText("Num1Free", String.Format("{0:N0}", userdata.bonus_gem), panel);

    panel.SetActive(true);
  }

  /// <summary>
  /// Closes the gem dialog and pops its back target.
  /// </summary>
  void OnButtonDetailGemOK()
  {
    GameObject panel = Util.Find(objectUIRoot2D, "Panel(ProfileGemDialogue)");
    panel.SetActive(false);

    BackButtonController.Remove();
  }

  /// <summary>
  /// 称号編集
  /// </summary>
  void OnButtonTitleEdit()
  {
    // Only logs; no editing happens here.
    DebugTool.Log("TitleEdit");
  }

  void OnButtonCommentEdit()
  {
    DebugTool.Log("CommentEdit");
    ProfileCommentEdit.ShowProfileCommentEditDialog();
  }

  /// <summary>
  /// 名前編集ボタン押下
  /// </summary>
  void OnButtonNameEdit()
  {
    // Opens the rename dialog inside the profile panel.
    DebugTool.Log("NameEdit");
    GameObject panel = Util.Find(objectPanelProfile, "Rename");

    GameObject touch = Util.Find(panel, "Button_cancel");
    SetLabelText("Label", MasterDB.GetMessageButtonByCode("CANCEL"), touch);
    SetButtonMessage(touch, "OnButtonNameEditCancel", gameObject);

    // The input component is added if missing and reused otherwise.
    DialogNameInput component = Util.AddComponentIfNotExist<DialogNameInput>(panel);
    // Submitting the name starts coNameEdit through OnButtonNameEditOK.
    component.onSubmit = OnButtonNameEditOK;
    panel.SetActive(true);

    // Device back cancels the rename.
    BackButtonController.SetTarget(gameObject, "OnButtonNameEditCancel");
  }

  /// <summary>
  /// 名前変更ボタン押下
  /// </summary>
  /// <param name="name">変更後の名前</param>
  void OnButtonNameEditOK(string name)
  {
    StartCoroutine(coNameEdit(name));
  }

  /// <summary>
  /// Sends the new name with the current zip id, then refreshes user data; the label changes only
  /// when both requests succeed.
  /// </summary>
  IEnumerator coNameEdit(string name)
  {
    SetWaitPanel(true);
    WebFunc.UserModifyBG(name, UserData.userData.info.zip_id);
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }

    // 編集要求
    int ret = WebUtil.ResponseData(WebUtil.GetComData);
    // On failure an error dialog built from the master error message stays until a button is
    // chosen, then it is destroyed and the coroutine ends.
    if (ret != 0)
    {
      SetWaitPanel(false);

      DialogPanel1 dialog = DialogPanel1.ShowDialogBox(objectDialogCamera);
      MasterDB.ErrorMessage errorMessage = MasterDB.GetErrorMessageById(ret);
      dialog.messageText = errorMessage.dialog_message;
      dialog.SetButtonText(errorMessage.button1);

      // Waits each frame until the dialog reports a chosen button.
      while (dialog.selectedButton == DialogPanel1.Button.NONE)
      {
        yield return 0;
      }
      Destroy(dialog.gameObject);

      yield break;
    }

    // ユーザーデータを取得 (全部取得しない)
    Sollavo.Lib.Web.Api.User.Request.GetUserData(
      new Sollavo.Lib.Web.Api.User.Data.Type[]{
          Sollavo.Lib.Web.Api.User.Data.Type.NONE
      }
    );

    // A refresh with type NONE follows the rename, and its failure is shown the same way.
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }

    ret = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
    if (ret != 0)
    {
      SetWaitPanel(false);

      DialogPanel1 dialog = DialogPanel1.ShowDialogBox(objectDialogCamera);
      MasterDB.ErrorMessage errorMessage = MasterDB.GetErrorMessageById(ret);
      dialog.messageText = errorMessage.dialog_message;
      dialog.SetButtonText(errorMessage.button1);

      while (dialog.selectedButton == DialogPanel1.Button.NONE)
      {
        yield return 0;
      }
      Destroy(dialog.gameObject);

      yield break;
    }

    // The profile label is updated and the rename dialog closed before the wait panel goes away.
    SetLabelText("UserProfile/Profile2UserName", String.Format("{0}", name), objectPanelProfile);
    OnButtonNameEditCancel();
    SetWaitPanel(false);
  }

  /// <summary>
  /// Hides the rename dialog and pops its back target.
  /// </summary>
  void OnButtonNameEditCancel()
  {
    GameObject panel = Util.Find(objectPanelProfile, "Rename");
    panel.SetActive(false);

    BackButtonController.Remove();
  }

  public void OnButtonMarathon()
  {
    // Ignored when no marathon event is open; otherwise the first open marathon event is shown.
    if (!Sollavo.Game.GameEvent.Manager.ExistsOpenShowMarathonEvent()) return;
    state = (int)MAINSTATE.MARATHON;
    MenuReset();
    MarathonHelper.ShowTop(MasterDBGameEvent.GetOpenShowEventsByGameEventType(GameEventType.MARATHON)[0]);
  }

  /// <summary>
  /// Same as OnButtonMarathon for the tower event.
  /// </summary>
  public void OnButtonTower()
  {
    if (!Sollavo.Game.GameEvent.Manager.ExistsOpenShowTowerEvent()) return;
    state = (int)MAINSTATE.TOWER;
    MenuReset();
    TowerHelper.ShowTop(MasterDBGameEvent.GetOpenShowEventsByGameEventType(GameEventType.TOWER)[0]);
  }

  /// <summary>
  /// A yes/no message box over the modal panel asks before returning to title.
  /// </summary>
  void OnButtonTitle()
  {
    objectPanelModal.SetActive(true);
    DialogMessageBox dlg = DialogMessageBox.ShowDialogBox(objectPanelModal, MasterDB.GetMessageSystemByCode("TO_TITLE"), -20.0f);
    dlg.style = DialogMessageBox.Style.YESNO;
    dlg.onSelect = onSelect;
  }

  void onSelect(DialogMessageBox.Button button)
  {
    objectPanelModal.SetActive(false);
    // Only YES goes to title; either answer closes the modal panel.
    if (button == DialogMessageBox.Button.YES)
    {
      BackButtonController.Reset();
      moveTitle();
    }
  }

  IEnumerator coResetAccount()
  {
    // On success the local account is reset and the title scene loaded; on failure the error
    // dialog is shown and the coroutine ends.
    WebFunc.DevResetA();
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    int ret = WebUtil.ResponseData(WebUtil.GetComData);
    if (ret != 0)
    {
      WebUtil.SetWaitPanel(false);
      SetErrorDialog(ret);
      while (ErrorDialogState)
      {
        yield return 0;
      }
      yield break;
    }
    WebUtil.ResetAccount(true);
    moveTitle();
  }

  /// <summary>
  /// Static entry used by dialog callbacks; it goes through mainObj.
  /// </summary>
  public static void MoveTitle()
  {
    mainObj.moveTitle();
  }

  /// <summary>
  /// Clears cookies and drops user data, so the next Init logs in again.
  /// </summary>
  public static void LoginClear()
  {
    WebFunc.InitCookie();
    UserData.userData = null;
  }

  /// <summary>
  /// Returns to top first, then stops audio, clears caches and login, and loads the title scene.
  /// </summary>
  public void moveTitle()
  {
    OnButtonTop();
    AudioToolkitRequest.StopAll(0.1f);
    CardAtlas.ResourceClear();
    SfsCharacterEvent.CharacterEventLoader.Clear();
    AudioToolkitRequest.Clear();
    MasterDBUtil.Clear();
    AssetResource.Clear();

    SingletonMonoBehaviour<AudioController>.Instance.InvalidateCategories();

    LoginClear();
    MainStartComplete = false;
    // Loading the title scene replaces this one, so OnDestroy clears the Weldaren object.
    Application.LoadLevel("Title2");

  }

  /// <summary>
  /// Codes 501, 502 and 510 open their own screens; any other code uses the master error message
  /// with one or two buttons. The error sound plays in every case.
  /// </summary>
  public static void SetErrorDialog(int errno)
  {

    switch (errno)
    {
      case 501:
        mainObj.MessageNotEnoughSP();
        break;
      case 502:
        mainObj.MessageNotEnoughBP();
        break;
      case 510:
        ShopMenu.CardBoxError();
        break;
      default:
        MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(errno);
        // An empty first button text falls back to the BACK label.
        string button = error.button1 == ""
                      ? MasterDB.GetMessageButtonByCode("BACK")
                      : error.button1;
        string title = "";

        // One button when the master record has no second button text; the callback depends on the
        // code.
        if (error.button2 == "")
        {
          System.Action callback = null;

          switch (errno)
          {
            // Only this case and 200, 201, 205 and 206 set ErrorDialogState, so waiting coroutines
            // keep waiting until the dialog closes and the game returns to title.
            case 150:
            case 151:
            case 152:
              SetMenu99Dialog1PositionZ();
              ErrorDialogState = true;
              callback = delegate()
              {
                ErrorDialogState = false;
                MoveTitle();
              };
              break;
            case 200:
            case 201:
            case 205:
            case 206:
              SetMenu99Dialog1PositionZ();
              ErrorDialogState = true;
              callback = delegate()
              {
                ErrorDialogState = false;
                MoveTitle();
              };
              break;
            // Closing returns the versus screen to its top.
            case 621:														//イベント非開催/終了
              SetMenu99Dialog1PositionZ();
              callback = delegate()
              {
                mainObj.StartCoroutine(mainObj.GetComponent<EvleRex.Vs>().BackTopScreen());
              };
              break;
            // Closing hides the event screen and goes home.
            case 1800:	//marathon has finish
              callback = delegate() { MarathonHelper.Hide(); mainObj.goHome(); };
              break;
            case 1900:	// Tower has finish
              callback = delegate() { TowerHelper.Hide(); mainObj.goHome(); };
              break;
            // Closing goes to title but does not set ErrorDialogState, so waiting coroutines
            // continue at once.
            case 9999:														//強制的にタイトルへ
              SetMenu99Dialog1PositionZ();
              callback = delegate()
              {
                MoveTitle();
              };
              break;
          }

          // Codes not listed get a dialog whose close callback is null.
          GeneralDialog1(title, error.dialog_message, button, callback);
        }
        else
        {
          // Two-button case: only 431 and 433 get actions; other codes show the dialog with null
          // actions.
          System.Action yes = null;
          System.Action no = null;

          switch (errno)
          {
            // Refreshes the gem count label and routes device back to the no handler.
            case 431:
              GameObject gemPoint = Util.Find(objectUIRoot2D, "Panel(GemPoint)");
              GameObject CardBox = Util.Find(objectUIRoot2D, "Panel(CardBox)");
              SetLabelText("LabelGemPointNum", String.Format("{0}", UserData.userData.info.gem), gemPoint);

              yes = new System.Action(mainObj.OnButtonShortageGemDialogYes);
              no = new System.Action(mainObj.OnButtonShortageGemDialogNo);

              BackButtonController.SetTarget(mainObj.gameObject, "OnButtonShortageGemDialogNo");
              break;
            // Shows the friend point panel with the current count, and routes device back to the
            // no handler.
            case 433:
              GameObject gachapt = Util.Find(objectUIRoot2D, "Panel(GachaPt)");
              SetLabelText("LabelGachaPtNum", String.Format("{0}", UserData.userData.info.friend_point), gachapt);
              gachapt.SetActive(true);

              yes = new System.Action(mainObj.OnButtonShortageFpDialogYes);
              no = new System.Action(mainObj.OnButtonShortageFpDialogNo);

              BackButtonController.SetTarget(mainObj.gameObject, "OnButtonShortageFpDialogNo");
              break;
          }

          GeneralDialog2(title, error.dialog_message, button, error.button2, yes, no);
        }
        break;
    }

    // The error sound plays for every code, including the special screens.
    AudioToolkitRequest.PlaySE("se_game_error");
  }

  /// <summary>
  /// Moves the one-button dialog to local z 1400 by default; a missing panel is ignored.
  /// </summary>
  public static void SetMenu99Dialog1PositionZ(int z = 1400)
  {
    var go = Util.Find("DialogCamera", "Panel(Menu99Dialog1)", false);
    if (go == null) return;
    Vector3 v = go.transform.localPosition;
    v.z = z;
    go.transform.localPosition = v;
  }

  /// <summary>
  /// Code 200 returns to title after closing.
  /// </summary>
  public static void SetMoveTitleDialog()
  {
    SetErrorDialog(200);
  }

  // ジェム不足
  public static void SetShortageGemDialog()
  {
    SetErrorDialog(431);
  }

  /// <summary>
  /// Refreshes the gem count, opens the gem shop through SendMessage, and hides the gem and card
  /// box panels.
  /// </summary>
  public void OnButtonShortageGemDialogYes()
  {
    BackButtonController.Remove();

    GameObject gemPoint = Util.Find(objectUIRoot2D, "Panel(GemPoint)");
    GameObject CardBox = Util.Find(objectUIRoot2D, "Panel(CardBox)");
    SetLabelText("LabelGemPointNum", String.Format("{0}", UserData.userData.info.gem), gemPoint);

    mainObj.SendMessage("OnButtonShopGem");
    gemPoint.SetActive(false);
    CardBox.SetActive(false);
  }

  /// <summary>
  /// Hides the gem and card box panels and the two-button dialog.
  /// </summary>
  public void OnButtonShortageGemDialogNo()
  {
    BackButtonController.Remove();

    GameObject gemPoint = Util.Find(objectUIRoot2D, "Panel(GemPoint)");
    GameObject CardBox = Util.Find(objectUIRoot2D, "Panel(CardBox)");
    gemPoint.SetActive(false);
    CardBox.SetActive(false);
    GameObject Menu99Dialog2 = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    Menu99Dialog2.SetActive(false);
  }
  // ジェム不足

  // フレポ不足
  public static void SetShortageFpDialog()
  {
    SetErrorDialog(433);
  }

  /// <summary>
  /// Clears the back stack, hides the friend point panel and opens the arcade quest select.
  /// </summary>
  public void OnButtonShortageFpDialogYes()
  {
    BackButtonController.Reset();

    GameObject gachaPoint = Util.Find(objectUIRoot2D, "Panel(GachaPt)");
    gachaPoint.SetActive(false);

    GoToQuest();
  }

  /// <summary>
  /// Hides the friend point panel and the two-button dialog.
  /// </summary>
  public void OnButtonShortageFpDialogNo()
  {
    BackButtonController.Remove();

    GameObject gachaPoint = Util.Find(objectUIRoot2D, "Panel(GachaPt)");
    gachaPoint.SetActive(false);
    GameObject Menu99Dialog2 = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    Menu99Dialog2.SetActive(false);
  }

  // フレポ不足

  // カード売却保管ボックスの容量不足
  public static void SetCardBoxFullDialog()
  {
    SetErrorDialog(510);
  }

  /// <summary>
  /// Code 621 sends the versus screen back to its top when closed.
  /// </summary>
  public static void SetArenaEventNotOpenDialog()
  {
    SetErrorDialog(621);
  }

  //
  public static void SetMarathonEventNotOpenDialog()
  {
    SetErrorDialog(1800);
  }

  //
  public static void SetTowerEventNotOpenDialog()
  {
    SetErrorDialog(1900);
  }

  /// <summary>
  /// Code 9999 goes to title on close.
  /// </summary>
  public static void SetForseMoveToTitleDialog()
  {
    SetErrorDialog(9999);
  }

  /// <summary>
  /// Device back is routed to the no handler while the quit dialog is open.
  /// </summary>
  public static void OpenApplicationQuitDialog()
  {
    GeneralDialog2(MasterMessage.GetMessage(MasterMessage.Situation.System, "APPLICATION_QUIT_TITLE"), MasterMessage.GetMessage(MasterMessage.Situation.System, "APPLICATION_QUIT_BODY"), MasterMessage.GetMessage(MasterMessage.Situation.System, "APPLICATION_QUIT_YES"), MasterMessage.GetMessage(MasterMessage.Situation.System, "APPLICATION_QUIT_NO"), new System.Action(mainObj.OnButtonApplicationQuitYes), new System.Action(mainObj.OnButtonApplicationQuitNo));
    BackButtonController.SetTarget(mainObj.gameObject, "OnButtonApplicationQuitNo");
  }

  /// <summary>
  /// Clears the back stack before quitting.
  /// </summary>
  public void OnButtonApplicationQuitYes()
  {
    BackButtonController.Reset();
    Application.Quit();
  }

  public void OnButtonApplicationQuitNo()
  {
    BackButtonController.Remove();

    GameObject Menu99Dialog2 = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    Menu99Dialog2.SetActive(false);
  }

  /// <summary>
  /// Actions of the three-button dialog; GeneralDialog3 replaces all three each time it opens.
  /// </summary>
  System.Action onButtonDialog3Left = null;
  System.Action onButtonDialog3Center = null;
  System.Action onButtonDialog3Right = null;

  /// <summary>
  /// A null action makes the button do nothing.
  /// </summary>
  public void OnButtonDialog3Left()
  {
    if (onButtonDialog3Left == null) return;
    onButtonDialog3Left();
  }

  public void OnButtonDialog3Center()
  {
    if (onButtonDialog3Center == null) return;
    onButtonDialog3Center();
  }

  public void OnButtonDialog3Right()
  {
    if (onButtonDialog3Right == null) return;
    onButtonDialog3Right();
  }

  /// <summary>
  /// The buttons call the stored actions but do not close the dialog; GeneralDialogDone3 closes it.
  /// </summary>
  public static void GeneralDialog3(string title, string message, string sLeft, string sCenter, string sRight, System.Action aLeft, System.Action aCenter, System.Action aRight)
  {
    GameObject dialog = Util.Find(objectUIRoot2D, "Panel(Menu99Dialog3)");
    GameObject btnLeft = Util.Find(dialog, "Button_Left");
    GameObject btnCenter = Util.Find(dialog, "Button_Center");
    GameObject btnRight = Util.Find(dialog, "Button_Right");

    SetLabelText("atitle", title, dialog);
    SetLabelText("message", message, dialog);
    SetLabelText("label", sLeft, btnLeft);
    SetLabelText("label", sCenter, btnCenter);
    SetLabelText("label", sRight, btnRight);

    SetButtonMessage(btnLeft, "OnButtonDialog3Left", mainObj.gameObject);
    SetButtonMessage(btnCenter, "OnButtonDialog3Center", mainObj.gameObject);
    SetButtonMessage(btnRight, "OnButtonDialog3Right", mainObj.gameObject);

    // Stored on mainObj, so only one three-button dialog can be handled at a time.
    mainObj.onButtonDialog3Left = aLeft;
    mainObj.onButtonDialog3Center = aCenter;
    mainObj.onButtonDialog3Right = aRight;

    dialog.SetActive(true);
  }

  /// <summary>
  /// Hides the three-button dialog without touching its actions.
  /// </summary>
  public static void GeneralDialogDone3()
  {
    GameObject dialog = Util.Find(objectUIRoot2D, "Panel(Menu99Dialog3)");
    dialog.SetActive(false);
  }


  /// <summary>
  /// Reaches the instance through the MainObject name rather than mainObj.
  /// </summary>
  public static void SetErrorDialog(string msg)
  {
    GameObject main_obj = GameObject.Find("MainObject");
    main_obj.GetComponent<main>().ErrorDialog(msg);
  }

  void ErrorDialog(string msg)
  {
    // Raised before the box is shown so waiting coroutines block until OnErrorDialogButton clears
    // it.
    ErrorDialogState = true;

    objectPanelModal.SetActive(true);
    DialogMessageBox dlg = DialogMessageBox.ShowDialogBox(objectPanelModal, msg, -20.0f);
    dlg.style = DialogMessageBox.Style.OK;
    dlg.onSelect = OnErrorDialogButton;
  }

  /// <summary>
  /// Any button closes the modal panel and releases waiting coroutines.
  /// </summary>
  void OnErrorDialogButton(DialogMessageBox.Button button)
  {
    objectPanelModal.SetActive(false);
    ErrorDialogState = false;
  }

  /// <summary>
  /// Shared by GeneralDialog1, GeneralDialog1err and GeneralDialog2; a new dialog overwrites the
  /// stored actions.
  /// </summary>
  System.Action gen_dialog_done = null;
  System.Action gen_dialog_yes = null;
  System.Action gen_dialog_no = null;

  public static void GeneralDialog1(string title, string message, string ok, System.Action done = null)
  {
    GameObject dialog = null;
    GameObject btnOk = null;

    // While the tutorial prefab is active its own dialog is used, its button sends MoveTitle to
    // the tutorial object, and the done action is neither stored nor called.
    GameObject cameraParent = Util.FindActive("TutorialMain(Clone)", false);
    if (cameraParent != null)
    {
      dialog = Util.Find(cameraParent, "Panel(Menu99Dialog1)");
      btnOk = Util.Find(dialog, "Button_Back");

      SetLabelText("atitle", title, dialog);
      SetLabelText("message", message, dialog);
      SetLabelText("label", ok, btnOk);
      SetButtonMessage(btnOk, "MoveTitle", cameraParent);

      dialog.SetActive(true);
      return;
    }

    // The normal path uses the dialog under DialogCamera and routes both its button and device
    // back to GeneralDialogDone.
    dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
    btnOk = Util.Find(dialog, "Button_Back");

    SetLabelText("atitle", title, dialog);
    SetLabelText("message", message, dialog);
    SetLabelText("label", ok, btnOk);
    SetButtonMessage(btnOk, "GeneralDialogDone", mainObj.gameObject);
    BackButtonController.SetTarget(mainObj.gameObject, "GeneralDialogDone");

    dialog.SetActive(true);

    // The action is stored even when null, so a previous one is not kept.
    mainObj.gen_dialog_done = done;

    return;
  }

  /// <summary>
  /// Hides the dialog and pops the back target before calling the action.
  /// </summary>
  void GeneralDialogDone()
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1)");
    dialog.SetActive(false);
    BackButtonController.Remove();

    if (gen_dialog_done != null)
    {
      gen_dialog_done();
    }
  }

  /// <summary>
  /// Like GeneralDialog1 but uses Panel(Menu99Dialog1err) and sets no device back target.
  /// </summary>
  public static void GeneralDialog1err(string title, string message, string ok, System.Action done = null)
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1err)");
    GameObject btnOk = Util.Find(dialog, "Button_Back");

    SetLabelText("atitle", title, dialog);
    SetLabelText("message", message, dialog);
    SetLabelText("label", ok, btnOk);
    SetButtonMessage(btnOk, "GeneralDialogDone2", mainObj.gameObject);

    dialog.SetActive(true);

    mainObj.gen_dialog_done = done;

    return;
  }

  void GeneralDialogDone2()
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1err)");
    dialog.SetActive(false);

    if (gen_dialog_done != null)
    {
      gen_dialog_done();
    }
  }

  /// <summary>
  /// Labels and handlers are set before the dialog is shown; each button hides it before running
  /// its action.
  /// </summary>
  public static void GeneralDialog2(string title, string message, string yes, string no, System.Action yes_done, System.Action no_done)
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    GameObject btnNo = Util.Find(dialog, "Button_Back");
    GameObject btnYes = Util.Find(dialog, "Button_Yes");

    SetLabelText("atitle", title, dialog);
    SetLabelText("message", message, dialog);
    SetLabelText("label", no, btnNo);
    SetLabelText("label", yes, btnYes);
    SetButtonMessage(btnNo, "GeneralDialogNo", mainObj.gameObject);
    SetButtonMessage(btnYes, "GeneralDialogYes", mainObj.gameObject);

    dialog.SetActive(true);

    // A null action makes that button only close the dialog.
    mainObj.gen_dialog_yes = yes_done;
    mainObj.gen_dialog_no = no_done;

    return;
  }

  /// <summary>
  /// Hides the dialog, then runs the yes action if one is stored.
  /// </summary>
  void GeneralDialogYes()
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    dialog.SetActive(false);

    if (gen_dialog_yes != null)
    {
      gen_dialog_yes();
    }
  }

  /// <summary>
  /// Hides the dialog, then runs the no action if one is stored.
  /// </summary>
  void GeneralDialogNo()
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog2)");
    dialog.SetActive(false);

    if (gen_dialog_no != null)
    {
      gen_dialog_no();
    }
  }

  /// <summary>
  /// Silently ignores a missing object or button.
  /// </summary>
  public static void SetButtonEnable(string name, bool flag, string parent = "UI Root (2D)")
  {
    GameObject obj = Util.Find(parent, name);

    if (obj)
    {
      UIButton uIButton = obj.GetComponent<UIButton>();
      if (uIButton)
      {
        uIButton.isEnabled = flag;
      }
    }
  }

  public static void SetButtonEnable(string name, bool flag, GameObject parent)
  {
    GameObject obj = Util.Find(parent, name);

    if (obj)
    {
      UIButton uIButton = obj.GetComponent<UIButton>();
      if (uIButton)
      {
        uIButton.isEnabled = flag;
        // After changing isEnabled the object is turned off and on again, which reruns its
        // OnDisable and OnEnable handlers.
        obj.SetActive(false);
        obj.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Without a parent it searches UI Root (2D) under MainRoot, or under TitleRoot when MainRoot is
  /// absent, so it also works on the title scene.
  /// </summary>
  public static void ObjectEnable(string name, bool flag, GameObject parent = null)
  {
    if (parent == null)
    {
      parent = GameObject.Find("MainRoot");
      if (parent == null)
      {
        parent = GameObject.Find("TitleRoot");
      }
      parent = Util.Find(parent, "UI Root (2D)");
    }

    GameObject obj = Util.Find(parent, name);

    if (obj)
    {
      obj.SetActive(flag);
    }
  }

  /// <summary>
  /// This overload expects a UILabel on the found object; the GameObject overload below checks for
  /// one.
  /// </summary>
  public static void SetLabelText(string target, string text, string parent = "UI Root (2D)")
  {
    GameObject obj = Util.Find(parent, target);

    if (obj)
    {
      UILabel label = obj.GetComponent<UILabel>();
      label.text = text;
    }
  }

  /// <summary>
  /// Ignores a missing object or a missing label.
  /// </summary>
  public static void SetLabelText(string target, string text, GameObject parent)
  {
    GameObject obj = Util.Find(parent, target);

    if (obj)
    {
      UILabel label = obj.GetComponent<UILabel>();
      if (label != null)
      {
        label.text = text;
      }
    }
  }

  /// <summary>
  /// Sets sliderValue of the UISlider under the named root; a missing object is ignored.
  /// </summary>
  public static void SetSliderValue(string target, float val, string parent = "UI Root (2D)")
  {
    GameObject obj = Util.Find(parent, target);

    if (obj)
    {
      UISlider uiSlider = obj.GetComponent<UISlider>();
      uiSlider.sliderValue = val;
    }
  }

  /// <summary>
  /// Same as above but searches under the given object.
  /// </summary>
  public static void SetSliderValue(string target, float val, GameObject parent)
  {
    GameObject obj = Util.Find(parent, target);

    if (obj)
    {
      UISlider uiSlider = obj.GetComponent<UISlider>();
      uiSlider.sliderValue = val;
    }
  }

  /// <summary>
  /// ボタンが押された際に呼び出される関数を指定する
  /// </summary>
  /// <param name="obj">対象オブジェクト</param>
  /// <param name="functionName">押された際に呼び出される関数名</param>
  /// <param name="target">処理を行うオブジェクト。指定しない場合は main.cs を処理する。</param>
  public static void SetButtonMessage(GameObject obj, string functionName, GameObject target = null)
  {
    // When the object has no UIButton, its direct children are searched and the message goes on
    // the first child that has one; if none has one, it goes on the object itself.
    UIButton button = obj.GetComponent<UIButton>();
    if (button == null)
    {
      for (int i = 0; i < obj.transform.childCount; ++i)
      {
        Transform t = obj.transform.GetChild(i);
        button = t.GetComponent<UIButton>();
        if (button != null)
        {
          obj = button.gameObject;
          break;
        }
      }
    }

    // An existing UIButtonMessage is reused, so calling again replaces its target and function.
    UIButtonMessage uIButtonMessage = obj.GetComponent<UIButtonMessage>();
    if (uIButtonMessage == null)
    {
      uIButtonMessage = obj.AddComponent<UIButtonMessage>();
    }
    // A null target falls back to the object named MainObject.
    if (target == null)
    {
      uIButtonMessage.target = GameObject.Find("MainObject");
    }
    else
    {
      uIButtonMessage.target = target;
    }
    uIButtonMessage.functionName = functionName;
  }

  /// <summary>
  /// Table の再配置を実施させる。
  /// _Table の  Reposition 呼び出しより確実に再配置させる場合に使用する。
  /// </summary>
  /// <param name="obj"></param>
  public static void SetTableReposition(GameObject obj)
  {
    // Runs through WebUtil's coroutine starter because this method is static.
    WebUtil.StartCorutine(CoSetTableReposition(obj));
  }
  /// <summary>
  /// A missing UITable on the object causes an error on the first line.
  /// </summary>
  private static IEnumerator CoSetTableReposition(GameObject obj)
  {
    UITable table = obj.GetComponent<UITable>();
    table.repositionNow = true;
    yield return 0;
    // 子のポジションを合わせた上で数値を整理する実装になっているため
    // 初期化前のポジションの影響を受けた挙動を行わないように 0 フレーム後に再調整を行う実装に対応させる
    table.repositionNow = true;
  }

  /// <summary>
  /// フレームワーク側で、UserData を書き換えた際は、this を通して、ステータスの更新を行うこと。
  /// </summary>
  public static void StatusUpdate(bool all = true)
  {
    // Does nothing before login data or the common menu panel exist.
    if (UserData.userData == null) return;
    UserData.UserInfo userdata = UserData.userData.info;

    // ステータス表示の更新
    if (objectPanelMenu00Common == null)
    {
      return;
    }
    // All status labels and gauges sit under offset_UsertStatusNew2.
    GameObject statusObj = Find(objectPanelMenu00Common, "offset_UsertStatusNew2");

    // all true redraws level, EXP, currencies and shop data; false only advances and redraws SP
    // and BP, which is how OnGUI calls it.
    if (all)
    {
      SetLabelText("Num_Lv", string.Format("{0,3}", userdata.user_level), statusObj);

      // EXPゲージを調整して次のLvになる or 現在のLvで最大になるように調整

      int nextValue = userdata.next_exp - userdata.level_exp;
      // Fraction of the way through the current level. With level_exp 100, next_exp 300 and
      // user_exp 150: nextValue 200, rate 0.25. A non-positive span shows 0.
      float rate = (nextValue <= 0) ? 0.0f : (float)(userdata.user_exp - userdata.level_exp) / (float)nextValue;

      SetSliderValue("gauge_EXP", rate, statusObj);

      // 次のレベルになるまでの経験値表示

      int nextExp = (userdata.next_exp - userdata.user_exp);
      // Points left to the next level; with the numbers above 150. The label and its caption are
      // hidden when it is 0 or less.
      SetLabelText("Num_restExp", string.Format("{0}", nextExp), statusObj);

      Util.Find(statusObj, "label_restExp").SetActive(nextExp > 0);
      Util.Find(statusObj, "Num_restExp").SetActive(nextExp > 0);

      SetLabelText("offset_Gem/Num_Gem", string.Format("{0}", userdata.gem), statusObj);

      SetLabelText("offset_Zn/Num_Zn", string.Format("{0}", userdata.zenny), statusObj);

      int my_medal = 0;
      // TryGetValue leaves 0 when the key is missing, so the label shows 0.
      userdata.battleCoin.TryGetValue(5001, out my_medal);
      SetLabelText("offset_Medal/Num_Medal", string.Format("{0}", my_medal), statusObj);
    }


    long remainTimeSec = 0;
    // Seconds needed per recovered point, read from static fields.
    int sp_time = UserData.UserInfo.sp_recover_time;
    int bp_time = UserData.UserInfo.bp_recover_time;

    int sp = userdata.stamina_point;
    int bp = userdata.battle_point;

    int remainTimeSecSP = 0;
    int remainTimeSecBP = 0;

    // Regenerates only below the maximum: half of the unscaled frame time is added to sp_past per
    // call, and each full sp_time in it adds one point, capped at the maximum.
    if (userdata.max_stamina_point > userdata.stamina_point)
    {
      userdata.sp_past += Time.unscaledDeltaTime / 2;
      while (userdata.sp_past >= sp_time)
      {
        sp++;
        userdata.sp_past -= sp_time;
      }
      if (sp > userdata.max_stamina_point)
      {
        sp = userdata.max_stamina_point;
      }
      // Seconds until full. With max 50, sp 47, sp_time 180 and sp_past 30: 3 × 180 − 30 = 510.
      remainTimeSecSP = (userdata.max_stamina_point - sp) * sp_time - (int)userdata.sp_past;
      if (remainTimeSecSP < 0) remainTimeSecSP = 0;
      userdata.stamina_point = sp;
    }
    else
    {
      // At or above the maximum the partial time is dropped, so recovery restarts from zero after
      // SP is spent.
      userdata.sp_past = 0.0f;
    }

    if (remainTimeSecSP > 0)
    {
      // Turns the time to full into time to the next point: 510 % 180 = 150, shown as 02:30. An
      // exact multiple shows a full interval instead of 00:00.
      remainTimeSecSP %= sp_time;
      if (remainTimeSecSP == 0) remainTimeSecSP = sp_time;

      SetLabelText("Num_CountSP", string.Format("{0:00}:{1:00}", remainTimeSecSP / 60, remainTimeSecSP % 60), statusObj);
    }
    else
    {
      SetLabelText("Num_CountSP", string.Format(""), statusObj);
    }


    // SP labels and gauge are redrawn only on a full update or when the value changed since the
    // last draw; view_stamina_point records what is on screen.
    if (all || userdata.view_stamina_point != sp)
    {
      SetLabelText("Num_SP", string.Format("{0,3}", sp), statusObj);
      SetLabelText("Num_MaxSP", string.Format("/{0,3}", userdata.max_stamina_point), statusObj);
      userdata.view_stamina_point = sp;

      float rate = (float)sp / (float)userdata.max_stamina_point;
      SetSliderValue("gauge_SP", rate, statusObj);
    }


    // BP is advanced and drawn only while the versus top panel exists; otherwise bp_past does not
    // grow.
    if (EvleRex.VsTopPanel.GameObj)
    {
      GameObject vsTopPanel = EvleRex.VsTopPanel.GameObj;
      // Same recovery rules and worked numbers as SP, using bp_recover_time and the BP labels on
      // the versus panel.
      if (userdata.max_battle_point > userdata.battle_point)
      {
        userdata.bp_past += Time.unscaledDeltaTime / 2;
        while (userdata.bp_past >= bp_time)
        {
          bp++;
          userdata.bp_past -= bp_time;
        }
        if (bp > userdata.max_battle_point)
        {
          bp = userdata.max_battle_point;
        }
        remainTimeSecBP = (userdata.max_battle_point - bp) * bp_time - (int)userdata.bp_past;
        if (remainTimeSecBP < 0) remainTimeSecBP = 0;
        userdata.battle_point = bp;
      }
      else
      {
        userdata.bp_past = 0.0f;
      }

      if (remainTimeSecBP > 0)
      {
        remainTimeSecBP %= bp_time;
        if (remainTimeSecBP == 0) remainTimeSecBP = bp_time;

        SetLabelText("Num_CountBP", string.Format("{0:00}:{1:00}", remainTimeSecBP / 60, remainTimeSecBP % 60), vsTopPanel);
      }
      else
      {
        SetLabelText("Num_CountBP", string.Format(""), vsTopPanel);
      }


      if (all || userdata.view_battle_point != bp)
      {
        SetLabelText("Num_BP", string.Format("{0,3}", bp), vsTopPanel);
        SetLabelText("Num_MaxBP", string.Format("/{0,3}", userdata.max_battle_point), vsTopPanel);
        userdata.view_battle_point = bp;

        float rate = (float)bp / (float)userdata.max_battle_point;
        SetSliderValue("gauge_BP", rate, vsTopPanel);
      }
    }

    // Full updates also refresh the strongest card shop and the key count on the area panel.
    if (all)
    {
      // 最強カードのガシャ更新
      mainObj.GetComponent<ShopMenu>().InitSaikyoShop();

      // 鍵所持数
      var keyTarget = Util.Find(main.objectPanelMenu12Area, "KeyNumFrame", true);
      var value = 0;
      // A missing key leaves 0 on the label.
      UserData.userData.info.keyItem.TryGetValue(10001, out value);
      SetLabelText("KeyNum", value.ToString(), keyTarget);
    }

  }

  public static void SetNumberSprite(string parent, string name, string format, int num)
  {
    GameObject parentObject = Util.Find("UI Root (2D)", parent);
    // Digits are written right to left into sprites named name1, name10, name100 and so on. With
    // format "{0,3}" and 42 the text is " 42": '2' goes to name1, '4' to name10, and the space to
    // name100 as the space sprite.
    string text = string.Format(format, num);
    name = name + "1";
    for (int i = text.Length - 1; i >= 0; --i)
    {
      char c = text[i];
      GameObject obj = Util.Find(parentObject, name);
      if (obj)
      {
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite)
        {
          if (c == ' ')
          {
            sprite.spriteName = "ProNNum_Space";
          }
          else
          {
            sprite.spriteName = "ProNNum_" + c;
          }
        }
      }
      // One more 0 is appended per digit, matching the sprite naming.
      name = name + "0";
    }
  }

  public static UISprite[] GetUISprite(string parent, string name, int num)
  {
    // Uses the same name1, name10, name100 naming; slots whose object or sprite is missing stay
    // null.
    UISprite[] list = new UISprite[num];
    GameObject parentObject = Util.Find("UI Root (2D)", parent);
    name = name + "1";
    for (int i = 0; i < num; ++i)
    {
      GameObject obj = Util.Find(parentObject, name);
      if (obj)
      {
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite)
        {
          list[i] = sprite;
        }
      }
      name = name + "0";
    }

    return list;
  }

  /// <summary>
  /// Filled by InitUISpriteList in right-to-left digit order.
  /// </summary>
  public static UISprite[] countBP1;
  public static UISprite[] countBP2;
  public static UISprite[] countSP1;
  public static UISprite[] countSP2;

  /// <summary>
  /// When set, the next OnGUI hides the modal panel and clears it.
  /// </summary>
  public static bool waitFlag = false;

  /// <summary>
  /// SP2 and BP2 hold three digit slots, SP1 and BP1 two.
  /// </summary>
  void InitUISpriteList()
  {
    countSP2 = GetUISprite("offsetCountSP2", "status_cnt", 3);
    countSP1 = GetUISprite("offsetCountSP1", "status_cnt", 2);
    countBP2 = GetUISprite("offsetCountBP2", "status_cnt", 3);
    countBP1 = GetUISprite("offsetCountBP1", "status_cnt", 2);
  }

  public static void SetNumberSpriteUI(UISprite[] sprList, string format, int num)
  {
    string text = string.Format(format, num);
    for (int i = 0; i < text.Length; ++i)
    {
      // Index 0 takes the rightmost character, so the list must hold at least as many entries as
      // the formatted text; null entries are skipped.
      char c = text[text.Length - 1 - i];
      UISprite sprite = sprList[i];
      if (sprite)
      {
        if (c == ' ')
        {
          sprite.spriteName = "ProNNum_Space";
        }
        else
        {
          sprite.spriteName = "ProNNum_" + c;
        }
      }
    }
  }

  //カードの見た目からスクロールさせるコンポーネントを排除する
  public static void DestroyDicardsFromCardFace(GameObject cardface)
  {
    // Removes the clip adjuster and UIPanel so the card face no longer scrolls or clips on its
    // own.
    PanelClipAdjust clipScroll = cardface.GetComponent<PanelClipAdjust>();
    UIPanel clip = cardface.GetComponent<UIPanel>();
    if (clipScroll != null)
      Destroy(clipScroll);
    if (clip != null)
      Destroy(clip);
  }

  //=============================================================================================
  //
  void OnButtonDeckBack()
  {
    // Ignored unless the deck screen is current, then back goes to main with a cleared back stack.
    if (state != (int)MAINSTATE.DECK)
    {
      return;
    }
    BackButtonController.Reset();
    state = (int)MAINSTATE.MAIN;

    MenuReset();
  }

  //
  void OnButtonShopRecoverSP()
  {
    // Only acts in the shop: shows the recovery panel with only the recover SP message and the gem
    // count.
    if (state != (int)MAINSTATE.SHOP)
    {
      return;
    }
    GameObject recoverSPBPPanel = objectPanelMenu31RecoverSPBP;
    recoverSPBPPanel.SetActive(true);
    ObjectEnable("Message_enough", false, recoverSPBPPanel);
    ObjectEnable("Message_fullBP", false, recoverSPBPPanel);
    ObjectEnable("Message_fullSP", false, recoverSPBPPanel);
    ObjectEnable("Message_recoverBP", false, recoverSPBPPanel);
    // The recover SP and recover BP messages share one panel; only one of them is turned on.
    ObjectEnable("Message_recoverSP", true, recoverSPBPPanel);
    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    objectPanelGemPoint.SetActive(true);

    // Device back closes the recovery panel.
    BackButtonController.SetTarget(gameObject, "OnButtonShopRecoverBack");
  }

  void OnButtonShopRecoverSPConfirm()
  {
    if (state != (int)MAINSTATE.SHOP)
    {
      return;
    }
    GameObject panel = objectPanelMenu31RecoverSPBP;
    UserData.UserInfo userdata = UserData.userData.info;
    // Compares the displayed SP with the maximum; when full, the enough message replaces the
    // prompt and no request is sent.
    if (userdata.view_stamina_point == userdata.max_stamina_point)
    {
      ObjectEnable("Message_recoverSP", false, panel);
      ObjectEnable("Message_enough", true, panel);
    }
    else
    {
      StartCoroutine(coRecoverSPConfirm(objectPanelMenu31RecoverSPBP));
    }
  }

  /// <summary>
  /// Also used by the area recovery dialog, which passes its own panel. Messages are toggled by
  /// name under whichever panel was given.
  /// </summary>
  IEnumerator coRecoverSPConfirm(GameObject panel)
  {
    // Both panels are hidden while the requests run.
    panel.SetActive(false);
    objectPanelGemPoint.SetActive(false);

    // Argument 1 is the SP recovery; the BP version passes 2.
    WebFunc.ShopRecoveryA(1);
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    // The recovery result is kept while user data is refreshed regardless of it.
    int ret = WebUtil.ResponseData(WebUtil.GetComData);

    Sollavo.Lib.Web.Api.User.Request.GetUserData(
          new Sollavo.Lib.Web.Api.User.Data.Type[]{
            Sollavo.Lib.Web.Api.User.Data.Type.Self,
            Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList
          }
         );
        

    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }

    // A failed refresh opens the forced return-to-title dialog and ends here.
    int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);

    if (code != 0)
    {
      WebUtil.SetWaitPanel(false);
      SetForseMoveToTitleDialog();

      while (ErrorDialogState)
      {
        yield return 0;
      }

      yield break;
    }


    // The status bar is redrawn from the refreshed data before the result is shown.
    StatusUpdate(true);
    SetWaitPanel(false);

    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    // 0 shows the full SP message, 403 the enough message on the same panel, and any other code
    // the error dialog.
    if (ret == 0)
    {
      panel.SetActive(true);
      objectPanelGemPoint.SetActive(true);
      ObjectEnable("Message_recoverSP", false, panel);
      ObjectEnable("Message_fullSP", true, panel);
    }
    else if (ret == 403)
    {
      panel.SetActive(true);
      objectPanelGemPoint.SetActive(true);
      ObjectEnable("Message_recoverSP", false, panel);
      ObjectEnable("Message_enough", true, panel);
    }
    else
    {
      WebUtil.SetWaitPanel(false);
      SetErrorDialog(ret);

      while (ErrorDialogState)
      {
        yield return 0;
      }

      yield break;
    }
  }

  /// <summary>
  /// Mirror of OnButtonShopRecoverSP with only the recover BP message on.
  /// </summary>
  void OnButtonShopRecoverBP()
  {
    if (state != (int)MAINSTATE.SHOP)
    {
      return;
    }
    GameObject recoverSPBPPanel = objectPanelMenu31RecoverSPBP;
    recoverSPBPPanel.SetActive(true);
    ObjectEnable("Message_enough", false, recoverSPBPPanel);
    ObjectEnable("Message_fullBP", false, recoverSPBPPanel);
    ObjectEnable("Message_fullSP", false, recoverSPBPPanel);
    ObjectEnable("Message_recoverBP", true, recoverSPBPPanel);
    ObjectEnable("Message_recoverSP", false, recoverSPBPPanel);
    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    objectPanelGemPoint.SetActive(true);

    BackButtonController.SetTarget(gameObject, "OnButtonShopRecoverBack");
  }

  /// <summary>
  /// Same check as the SP confirm using the displayed BP.
  /// </summary>
  void OnButtonShopRecoverBPConfirm()
  {
    if (state != (int)MAINSTATE.SHOP)
    {
      return;
    }
    GameObject panel = objectPanelMenu31RecoverSPBP;
    UserData.UserInfo userdata = UserData.userData.info;
    if (userdata.view_battle_point == userdata.max_battle_point)
    {
      ObjectEnable("Message_recoverBP", false, panel);
      ObjectEnable("Message_enough", true, panel);
    }
    else
    {
      StartCoroutine(coRecoverBPConfirm(objectPanelMenu31RecoverSPBP));
    }
  }

  /// <summary>
  /// Mirror of coRecoverSPConfirm using recovery argument 2; the raid BP panel also calls it with
  /// its own panel.
  /// </summary>
  IEnumerator coRecoverBPConfirm(GameObject panel)
  {
    panel.SetActive(false);
    objectPanelGemPoint.SetActive(false);

    WebFunc.ShopRecoveryA(2);
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    int ret = WebUtil.ResponseData(WebUtil.GetComData);

    Sollavo.Lib.Web.Api.User.Request.GetUserData(
          new Sollavo.Lib.Web.Api.User.Data.Type[]{
            Sollavo.Lib.Web.Api.User.Data.Type.Self,
            Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList
          }
         );
        
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }

    int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);

    if (code != 0)
    {
      WebUtil.SetWaitPanel(false);
      SetForseMoveToTitleDialog();

      while (ErrorDialogState)
      {
        yield return 0;
      }

      yield break;
    }

    StatusUpdate(true);
    SetWaitPanel(false);

    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    if (ret == 0)
    {
      panel.SetActive(true);
      objectPanelGemPoint.SetActive(true);
      ObjectEnable("Message_recoverBP", false, panel);
      ObjectEnable("Message_fullBP", true, panel);
    }
    else if (ret == 403)
    {
      // For 403 the shop recovery panel is shown again, whatever panel was passed in.
      panel = objectPanelMenu31RecoverSPBP;
      panel.SetActive(true);
      objectPanelGemPoint.SetActive(true);
      ObjectEnable("Message_recoverBP", false, panel);
      ObjectEnable("Message_enough", true, panel);
    }
    else
    {
      // For other codes the back target is popped before the error dialog.
      BackButtonController.Remove();
      WebUtil.SetWaitPanel(false);
      SetErrorDialog(ret);

      while (ErrorDialogState)
      {
        yield return 0;
      }
      yield break;
    }
  }

  /// <summary>
  /// Pops the back target, hides the panel and gem count, and switches every message off so the
  /// next open starts clean.
  /// </summary>
  void OnButtonShopRecoverBack()
  {
    BackButtonController.Remove();
    GameObject recoverSPBPPanel = objectPanelMenu31RecoverSPBP;
    recoverSPBPPanel.SetActive(false);
    ObjectEnable("Message_enough", false, recoverSPBPPanel);
    ObjectEnable("Message_fullBP", false, recoverSPBPPanel);
    ObjectEnable("Message_fullSP", false, recoverSPBPPanel);
    ObjectEnable("Message_recoverBP", false, recoverSPBPPanel);
    ObjectEnable("Message_recoverSP", false, recoverSPBPPanel);
    objectPanelGemPoint.SetActive(false);
  }

  //
  void OnButtonShopBack(GameObject obj)
  {
    // Only acts in the shop, then returns to main.
    if (state != (int)MAINSTATE.SHOP)
    {
      return;
    }

    state = (int)MAINSTATE.MAIN;

    MenuReset();
  }

  /// <summary>
  /// Used for error 502: shows the raid BP recovery panel with the recover message and wires its
  /// buttons on every call.
  /// </summary>
  public void MessageNotEnoughBP()
  {
    GameObject panelRecoverBP = Util.Find(objectUIRoot2D, "Panel(Menu74RaidBossRecoverBP)");

    GameObject fullBP = Util.Find(panelRecoverBP, "Message_fullBP");
    GameObject recoverBP = Util.Find(panelRecoverBP, "Message_recoverBP");
    panelRecoverBP.SetActive(true);
    fullBP.SetActive(false);
    recoverBP.SetActive(true);
    SetButtonMessage(Util.Find(fullBP, "Button_Back"), "OnButttonFullBPBack", gameObject);
    SetButtonMessage(Util.Find(recoverBP, "Button_Yes"), "OnButttonRecoverBPYes", gameObject);
    SetButtonMessage(Util.Find(recoverBP, "Button_Back"), "OnButttonRecoverBPBack", gameObject);
    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    objectPanelGemPoint.SetActive(true);
  }

  /// <summary>
  /// Runs the shared BP recovery coroutine against the raid panel.
  /// </summary>
  void OnButttonRecoverBPYes()
  {
    GameObject panelRecoverBP = Util.Find(objectUIRoot2D, "Panel(Menu74RaidBossRecoverBP)");
    StartCoroutine(coRecoverBPConfirm(panelRecoverBP));
  }

  /// <summary>
  /// Closes the raid BP panel and the gem count without recovering.
  /// </summary>
  void OnButttonRecoverBPBack()
  {
    GameObject panelRecoverBP = Util.Find(objectUIRoot2D, "Panel(Menu74RaidBossRecoverBP)");
    panelRecoverBP.SetActive(false);
    objectPanelGemPoint.SetActive(false);
  }

  void OnButttonFullBPBack()
  {
    GameObject panelRecoverBP = Util.Find(objectUIRoot2D, "Panel(Menu74RaidBossRecoverBP)");
    panelRecoverBP.SetActive(false);
    objectPanelGemPoint.SetActive(false);
  }

  /// <summary>
  /// Used for error 501: same wiring as MessageNotEnoughBP for the area SP panel.
  /// </summary>
  public void MessageNotEnoughSP()
  {
    GameObject panelRecoverSP = Util.Find(objectUIRoot2D, "Panel(Menu13AreaRecoverSP)");
    GameObject fullSP = Util.Find(panelRecoverSP, "Message_fullSP");
    GameObject recoverSP = Util.Find(panelRecoverSP, "Message_recoverSP");
    panelRecoverSP.SetActive(true);
    fullSP.SetActive(false);
    recoverSP.SetActive(true);
    SetButtonMessage(Util.Find(fullSP, "Button_Back"), "OnButttonFullSPBack", gameObject);
    SetButtonMessage(Util.Find(recoverSP, "Button_Yes"), "OnButttonRecoverSPYes", gameObject);
    SetButtonMessage(Util.Find(recoverSP, "Button_Back"), "OnButttonRecoverSPBack", gameObject);
    SetLabelText("LabelGemPointNum", String.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
    objectPanelGemPoint.SetActive(true);
  }

  /// <summary>
  /// Runs the shared SP recovery coroutine against the area panel.
  /// </summary>
  void OnButttonRecoverSPYes()
  {
    GameObject panelRecoverSP = Util.Find(objectUIRoot2D, "Panel(Menu13AreaRecoverSP)");
    StartCoroutine(coRecoverSPConfirm(panelRecoverSP));
  }

  void OnButttonRecoverSPBack()
  {
    GameObject panelRecoverSP = Util.Find(objectUIRoot2D, "Panel(Menu13AreaRecoverSP)");
    panelRecoverSP.SetActive(false);
    objectPanelGemPoint.SetActive(false);
  }

  void OnButttonFullSPBack()
  {
    GameObject panelRecoverSP = Util.Find(objectUIRoot2D, "Panel(Menu13AreaRecoverSP)");
    panelRecoverSP.SetActive(false);
    objectPanelGemPoint.SetActive(false);
  }

  /// <summary>
  /// Ignored when already showing the ranking log; MenuReset creates the panel.
  /// </summary>
  void OnButtonRankingLogShow()
  {
    if (state == (int)MAINSTATE.RANKINGLOG) return;
    state = (int)MAINSTATE.RANKINGLOG;
    MenuReset();
  }

  /// <summary>
  /// OnGUI may run several times per frame; each run advances SP and BP recovery through
  /// StatusUpdate.
  /// </summary>
  void OnGUI()
  {
    StatusUpdate(false);
    if (waitFlag)
    {
      objectPanelModal.SetActive(false);
      waitFlag = false;
    }
  }

  /// <summary>
  /// MenuReset runs before the deck edit scene starts loading.
  /// </summary>
  void OnButtonDeckEdit()
  {
    state = (int)MAINSTATE.DECK;

    // Applies the deck state first; the load then calls MenuReset again when finished.
    MenuReset();
    LoadMenuScene("DeckEdit", "DeckEdit");
  }

  /// <summary>
  /// Same pattern as deck edit for the card sale scene, with Dispose as its root.
  /// </summary>
  void OnButtonCardDispose()
  {
    state = (int)MAINSTATE.DECK;

    MenuReset();
    LoadMenuScene("CardSale", "Dispose");
  }

  /// <summary>
  /// Runs the additive load as a coroutine of this object.
  /// </summary>
  void LoadMenuScene(string scene, string name)
  {
    StartCoroutine(coLoadMenuScene(scene, name));
  }

  /// <summary>
  /// TagBattle 遷移専用
  /// </summary>
  IEnumerator LoadAndMoveSceneMenu(string sceneName, string sceneTopObjectName, string moveTargetObjectName, MAINSTATE seekState, string sendMessage=null)
  {

    // Shows the loading panel and waits one frame so it is drawn before the load starts.
    SetNowLodingPanel(true);
    yield return 0;

    // Loads the tag scene on top of this one and waits for it.
    AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
    yield return async;

    // The new scene may bring new UI cameras, so multi-touch is turned off again.
    mainObj.disableMutiTouch();

    // On a missing root or target the loading panel is closed and an error logged, and state is
    // left unchanged.
    var sceneTopObject = GameObject.Find(sceneTopObjectName);
    if (sceneTopObject == null) {
      LoadFaild(string.Format("Not Found '{0}'", sceneTopObjectName));
      yield break;
    }
    var moveTargetObject = Util.Find(sceneTopObject, moveTargetObjectName);
    if (moveTargetObject == null) {
      LoadFaild(string.Format("Not Found '{0}' From '{1}'", moveTargetObjectName, sceneTopObjectName));
      yield break;
    }

    // The target is moved under the menu anchor with its local values kept, then the rest of the
    // loaded scene root is destroyed.
    Util.AddChildKeepLocalParam(objectAnchorMenu, moveTargetObject);
    Util.Destroy(sceneTopObject);
    // The optional message is sent after the move so the target starts up in its new place.
    if (sendMessage != null) {
      moveTargetObject.SendMessage(sendMessage);
    }

    yield return 0;

    SetNowLodingPanel(false);

    // ここで対象の状態初期化を行う
    state = (int)seekState;
    // The state is set only after the load succeeds, then MenuReset applies it.
    MenuReset();
  }

  /// <summary>
  /// Logs the failure and closes the loading panel.
  /// </summary>
  void LoadFaild(string message)
  {
    DebugTool.LogError(string.Format("Load Erro: {0}", message));
    SetNowLodingPanel(false);
  }

  /// <summary>
  /// Loads the scene additively, finds or creates its root object, sends it InitMenu, and finishes
  /// with MenuReset.
  /// </summary>
  IEnumerator coLoadMenuScene(string scene, string name)
  {
    SetNowLodingPanel(true);
    yield return 0;

    // Any open deck card animation is closed before loading.
    CloseDeckCard();
    DebugTool.Log("Load Scene:" + scene);
    AsyncOperation async = Application.LoadLevelAdditiveAsync(scene);
    yield return async;

    //シーン読み込み後に、すべてのUICameraのマルチタッチを無効にする。
    DebugTool.Log("Load End");
    mainObj.disableMutiTouch();

    // The root is found by name after the load; FriendMenu and WeldarenMenu roots are created as
    // FriendObject and WeldarenObject.
    GameObject obj = GameObject.Find(name);

    if (obj == null)
    {
      if (name == "FriendMenu")
      {
        obj = new GameObject("FriendObject");
        obj.AddComponent<FriendMenu>();
      } else if (name == "WeldarenMenu")
      {
        obj = new GameObject("WeldarenObject");
        obj.AddComponent<WeldarenMenu>();
      }
      else
      {
        // Other names create an object of that name and add a known component for DeckEdit,
        // Training, Dispose or BattleRoad; any other name gets a bare object.
        obj = new GameObject(name);
        switch (name)
        {
          case "DeckEdit":
            obj.AddComponent<DeckEdit>();
            break;
          case "Training":
            obj.AddComponent<Training>();
            break;
          case "Dispose":
            obj.AddComponent<Dispose>();
            break;
          case "BattleRoad":
            obj.AddComponent<BattleRoad>();
            break;
        }
      }
    }

    DebugTool.Log("InitMenu");
    // Every root gets InitMenu, whether it came from the scene or was created here.
    obj.SendMessage("InitMenu");
    DebugTool.Log("InitMenu End");

    AudioSource[] alist = objectUIRoot2D.GetComponentsInChildren<AudioSource>(true);
    foreach (AudioSource audio in alist)
    {
      DebugTool.Log("find audio:" + audio.name);
    }

    SetNowLodingPanel(false);

    // The final MenuReset applies whatever state was set before the load.
    MenuReset();
  }

  /// <summary>
  /// Sends EndMenu to the named root; the object must exist.
  /// </summary>
  void DeleteMenuScene(string name)
  {
    GameObject obj = GameObject.Find(name);
    obj.SendMessage("EndMenu");
  }

  /// <summary>
  /// Shows the loading panel at once and starts the same load.
  /// </summary>
  public void LoadScene(string scene, string name)
  {
    SetNowLodingPanel(true);
    StartCoroutine(coLoadMenuScene(scene, name));
  }

  /// <summary>
  /// Sends EndScene to the named object; it must exist.
  /// </summary>
  public void DeleteScene(string name)
  {
    GameObject obj = GameObject.Find(name);
    obj.SendMessage("EndScene");
  }

  /// <summary>
  /// Same effect as SetWaitPanel: modal panel plus the communication anchor.
  /// </summary>
  public static void SetNowLoadingPopup(bool flag)
  {
    objectPanelModal.SetActive(flag);
    ObjectEnable("Anchor_NowCommu", flag);

  }


  /// <summary>
  /// WebApi の要求時に使用する。
  /// (通信アニメーション or エラー)の消す前の処理に該当。
  /// </summary>
  public static void SetWaitPanel(bool flag)
  {
    // Shows or hides the modal panel and the communication animation together.
    objectPanelModal.SetActive(flag);
    ObjectEnable("Anchor_NowCommu", flag);
  }

  /// <summary>
  /// エラーが発生した際に使用する。
  /// </summary>
  /// <param name="flag"></param>
  public static void SetErrorPanel(bool flag)
  {
    // Shows or hides the modal panel and communication error anchor, and wires its retry button to
    // OnButtonRetry on MainObject.
    objectPanelModal.SetActive(flag);
    var go = Util.Find("UI Root (2D)", "Anchor_Communication", true);
    go.SetActive(flag);
    var retry = Util.Find(go, "Button_Retry", true);
    SetButtonMessage(retry, "OnButtonRetry");
  }

  public static void SetNowLodingPanel(bool flag)
  {
    DebugTool.Log("SetNowLodingPanel:" + flag);
    // Found by name through ObjectEnable, so it also works when MainRoot is absent.
    ObjectEnable("Panel(Modal)", flag);
    ObjectEnable("Anchor_Nowloading", flag);
  }

  void OnLeaderCardLongTouch()
  {
    // Shows details of main card 1 of the deck in use.
    int id = UserData.getUseDeck().GetMainCardId(1);
    CardDetailDialog.ShowDetail(id, null, gameObject);
  }


  public static void ChangePresentBoxNum()
  {
    var go = Util.Find(objectPanelMenu01Menu, "NewNumPresent", true);

    // The badge shows the present count and is hidden at 0; the plain button shows only at 0 or
    // below.
    int cnt_all = WebUtil.present_box_info.count_all;
    int buf_cnt_all = WebUtil.present_box_info.buf_count_all;

    SetLabelText("Label", string.Format("{0}", cnt_all), go);
    go.SetActive(cnt_all > 0);

    var go2 = Util.Find(objectPanelMenu01Menu, "Button_Present_off", true);
    go2.SetActive(cnt_all <= 0);

    // The effect plays only when the count grew since the previous value.
    WebUtil.StartCorutine(coShowPresentNewEffect(buf_cnt_all < cnt_all));
  }

  /// <summary>
  /// Plays the new-present effect once, skipping it while the loading panel is visible.
  /// </summary>
  static IEnumerator coShowPresentNewEffect(bool isShow)
  {
    var main = Util.Find(objectPanelMenu01Menu, "Button_Present/NewEff", true);
    if (!isShow)
    {
      main.SetActive(false);
      yield break;
    }
    GameObject nowLoading = GameObject.Find("Anchor_Nowloading");
    if (nowLoading != null && nowLoading.activeSelf)
    {
      yield break;
    }

    // The effect stays active until its particle system stops playing, then is hidden.
    AudioToolkitRequest.PlaySE("se_main_info");

    main.SetActive(true);
    ParticleSystem bomb = Util.Find(main, "Kira", true).GetComponent<ParticleSystem>();
    while (bomb.isPlaying)
    {
      yield return 0;
    }
    main.SetActive(false);
  }

  /// <summary>
  /// Does nothing before MenuInit has run.
  /// </summary>
  public static void ChangeGachaCount()
  {
    if (objectPanelMenu00Menu == null)
    {
      return;
    }
    var go = Util.Find(objectPanelMenu00Menu, "NewNumGacha", true);
    // Integer division: 450 points give 2. Values above 99 show "99+", and 0 hides the badge.
    int per = UserData.userData.info.friend_point / 200;
    string view = (per > 99) ? "99+" : per.ToString();
    SetLabelText("Label", string.Format("{0}", view), go);
    go.SetActive(per > 0);
  }

  /// <summary>
  /// The new mark follows the count of new challenges; the badge shows the clear count.
  /// </summary>
  public static void ChangeChallengeNum()
  {
    var go = Util.Find(objectPanelMenu01Menu, "NewArrivalsMark", true);
    go.SetActive(Sollavo.Lib.Web.Api.Challenge.Response.newChallengeNum > 0);

    go = Util.Find(objectPanelMenu01Menu, "NewNumChallenge", true);
    int cnt_all = Sollavo.Lib.Web.Api.Challenge.Response.clearChallengeNum;
    int buf_cnt_all = Sollavo.Lib.Web.Api.Challenge.Response.bufClearChallengeNum;
    SetLabelText("Label", string.Format("{0}", cnt_all), go);
    go.SetActive(cnt_all > 0);

    // The effect plays only when the clear count grew since the previous value.
    WebUtil.StartCorutine(coShowChallengeNewEffect(buf_cnt_all < cnt_all));
  }

  /// <summary>
  /// Same as coShowPresentNewEffect for the challenge button.
  /// </summary>
  static IEnumerator coShowChallengeNewEffect(bool isShow)
  {
    var main = Util.Find(objectPanelMenu01Menu, "Button_challenge/NewEff", true);
    if (!isShow)
    {
      main.SetActive(false);
      yield break;
    }
    GameObject nowLoading = GameObject.Find("Anchor_Nowloading");
    if (nowLoading != null && nowLoading.activeSelf)
    {
      yield break;
    }

    AudioToolkitRequest.PlaySE("se_main_info");

    main.SetActive(true);
    ParticleSystem bomb = Util.Find(main, "Kira", true).GetComponent<ParticleSystem>();
    while (bomb.isPlaying)
    {
      yield return 0;
    }
    main.SetActive(false);
  }

  /// <summary>
  /// Counts battle road bonus entries flagged as new and hides the badge at 0.
  /// </summary>
  public static void ChangeNewFighterNum()
  {
    if (objectPanelMenu00Menu == null)
    {
      return;
    }
    var go = Util.Find(objectPanelMenu00Menu, "NewNumFighter", true);
    int cnt = 0;
    foreach (var bonus in Sollavo.Lib.Web.Api.BattleRoad.Response.myCharaBonusList.Values)
    {
      if (bonus.is_new)
      {
        cnt++;
      }
    }
    SetLabelText("Label", string.Format("{0}", cnt), go);
    go.SetActive(cnt > 0);
  }

  /// <summary>
  /// Badge shows the size of the friend info list and hides at 0.
  /// </summary>
  public static void ChangeFriendRequestNum()
  {
    var go = Util.Find(objectPanelMenu01Menu, "NewNumFriend", true);
    int cnt_all = WebUtil.friendInfo.Count;
    SetLabelText("Label", string.Format("{0}", cnt_all), go);
    go.SetActive(cnt_all > 0);
  }

  /// <summary>
  /// プレハブ化されたマスクをタップ出来ないように。
  /// </summary>
  /// <param name="active"></param>
  static GameObject _invalidTapObject;
  /// <summary>
  /// Blocks taps with a clone of the communication background under the loading camera; false
  /// destroys the clone, so the next true makes a new one.
  /// </summary>
  public static void InvalidTap(bool active)
  {
    // Does nothing before MenuInit has found the loading camera.
    if (objectLoadingCamera == null)
    {
      return;
    }
    if (_invalidTapObject == null)
    {
      // A missing source sprite only logs and leaves taps unblocked.
      var main = objectLoadingCamera.transform.Find("Anchor_NowCommu/Sprite_Bg");
      if (main == null)
      {
        DebugTool.Log("Not Found Anchor_NowCommu/Sprite_Bg");
        return;
      }
      // The clone keeps the source scale and sits at the camera origin.
      _invalidTapObject = Instantiate(main.gameObject) as GameObject;
      Vector3 v = new Vector3(_invalidTapObject.transform.localScale.x,
                              _invalidTapObject.transform.localScale.y,
                              _invalidTapObject.transform.localScale.z);
      _invalidTapObject.transform.parent = objectLoadingCamera.transform;
      _invalidTapObject.transform.localScale = v;
      _invalidTapObject.transform.localPosition = Vector3.zero;
    }

    if (active)
    {
      _invalidTapObject.SetActive(true);
    }
    else
    {
      // Called with false and no clone, a clone is created here and then destroyed.
      _invalidTapObject.SetActive(false);
      Destroy(_invalidTapObject);
      _invalidTapObject = null;
    }
  }

  /// <summary>
  /// メニューの SP ゲージを 0.6 秒減少させて、 0.4 表示を維持する。
  /// </summary>
  /// <param name="useSp">消費する SP</param>
  public static IEnumerator StartDecraseSP(float useSp)
  {
    // Animates only the displayed SP; stored stamina is not changed here.
    UserData.UserInfo userdata = UserData.userData.info;
    if (userdata == null)
    {
      yield break;
    }
    // Starts from the value on screen; when it is below the cost, nothing happens.
    float baseSp = userdata.view_stamina_point;
    float keikaTime = 0.0f;
    if (baseSp < useSp)
    {
      yield break;
    }

    if (main.objectPanelMenu00Common == null)
    {
      yield break;
    }
    var panel = Find(main.objectPanelMenu00Common, "offset_UsertStatusNew2");
    if (panel == null)
    {
      yield break;
    }
    // Taps stay blocked for the tween and the hold time.
    InvalidTap(true);
    AudioToolkitRequest.PlaySE("se_map_st");
    while (keikaTime < ANIMATION_TIME_SP)
    {
      keikaTime += Time.deltaTime;
      // Clamping makes the last frame show exactly base minus cost.
      if (keikaTime > ANIMATION_TIME_SP)
      {
        keikaTime = ANIMATION_TIME_SP;
      }
      // Linear over 0.6 seconds: base 30 and cost 10 give 25 at 0.3 seconds and 20 at the end.
      float decraseSp = useSp * keikaTime / ANIMATION_TIME_SP;
      float totalSp = baseSp - decraseSp;
      float per = totalSp / userdata.max_stamina_point;
      SetLabelText("Num_SP", string.Format("{0,3}", (int)totalSp), panel);
      SetSliderValue("gauge_SP", per, panel);
      yield return 0;
    }
    // Holds the final value for the margin time before unblocking taps.
    keikaTime = 0.0f;
    while (keikaTime < ANIMATION_MARGIN_TIME_SP)
    {
      keikaTime += Time.deltaTime;
      yield return 0;
    }
    InvalidTap(false);
  }

  /// <summary>
  /// メニューの BP ゲージを 0.6 秒減少させて、 0.4 表示を維持する。
  /// </summary>
  /// <param name="useBp">消費する BP</param>
  /// <param name="panel">ゲージを操作するフレーム</param>
  public static IEnumerator StartDecraseBP(float useBp, GameObject panel)
  {
    // Same tween as StartDecraseSP, but the gauge and label are looked up under the given panel.
    UserData.UserInfo userdata = UserData.userData.info;
    if (userdata == null)
    {
      yield break;
    }
    float baseBp = userdata.view_battle_point;
    float keikaTime = 0.0f;
    if (baseBp < useBp)
    {
      yield break;
    }

    if (main.objectPanelMenu00Common == null)
    {
      yield break;
    }
    // Without a panel nothing is animated.
    if (panel == null)
    {
      yield break;
    }
    InvalidTap(true);
    AudioToolkitRequest.PlaySE("se_map_st");
    while (keikaTime < ANIMATION_TIME_BP)
    {
      keikaTime += Time.deltaTime;
      if (keikaTime > ANIMATION_TIME_BP)
      {
        keikaTime = ANIMATION_TIME_BP;
      }
      float decraseBp = useBp * keikaTime / ANIMATION_TIME_BP;
      float totalBp = baseBp - decraseBp;
      float per = totalBp / userdata.max_battle_point;
      SetLabelText("Num_BP", string.Format("{0,3}", (int)totalBp), panel);
      SetSliderValue("gauge_BP", per, panel);
      yield return 0;
    }
    keikaTime = 0.0f;
    while (keikaTime < ANIMATION_MARGIN_TIME_BP)
    {
      keikaTime += Time.deltaTime;
      yield return 0;
    }
    InvalidTap(false);
  }

  public static void GoToHome()
  {
    // Each GoTo helper sends a handler name to MainObject, found as a direct child of the UI
    // root's parent.
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("goHome");
  }

  public static void GoToProfile()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonProfile");
  }

  public static void GoToBattle()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonQuest");
  }

  /// <summary>
  /// Sends OnShowArcadeSelect to MainObject.
  /// </summary>
  public static void GoToQuest()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnShowArcadeSelect");
  }

  public static void GoToSpecialQuest()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnShowSpecialSelect");
  }

  public static void GoToGacha()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonGacha");
  }

  public static void GoToVs()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonTaikai");
  }

  public static void GoToTag()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonTagMode");
  }

  public static void GoToRanking()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonRanking");
  }

  public static void GoToTraining()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonTraining");
  }

  public static void GoToLabo()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonBattleRoad");
  }

  public static void GoToFriend()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonFriend");
  }

  public static void GoToDeck()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonDeckEdit");
  }

  public static void GoToChallenge()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonChallenge");
  }

  public static void GoToMarathon()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonMarathon");
  }

  public static void GoToTower()
  {
    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonTower");
  }

  /// <summary>
  /// Opens the other menu the same way as pressing its tab.
  /// </summary>
  public static void GoToOther()
  {

    objectUIRoot2D.transform.parent.FindChild("MainObject").SendMessage("OnButtonOther");
  }

  public static void GoToTutorialCharaType()
  {
    // Each tutorial helper runs TutorialInstantSetupper on mainObj's object in a different mode.
    TutorialInstantSetupper inst = Util.GetComponent<TutorialInstantSetupper>(mainObj.gameObject, true);
    inst.Run(TutorialInstantSetupper.Mode.ChallengeBattleCharaType);
  }

  public static void GoToTutorialCardType()
  {
    TutorialInstantSetupper inst = Util.GetComponent<TutorialInstantSetupper>(mainObj.gameObject, true);
    inst.Run(TutorialInstantSetupper.Mode.ChallengeBattleCardType);
  }

  /// <summary>
  /// MainStart uses this mode after the tutorial when the first area is still new.
  /// </summary>
  public static void GoToFirstQuestPlay()
  {
    TutorialInstantSetupper inst = Util.GetComponent<TutorialInstantSetupper>(mainObj.gameObject, true);
    inst.Run(TutorialInstantSetupper.Mode.FirstQuestPlay);
  }

  /// <summary>
  /// Starts loading the quest event top page as a coroutine of this object.
  /// </summary>
  public void SeakQuestEventTop()
  {
    var loader = new BraleTor.Event.TopPageLoader();
    StartCoroutine(loader.Load());
  }

  private void SetLabelVS(GameObject AnchorMenu)
  {
    // Sets the two versus title labels under Panel(Menu_VS_Top) from the versus message table.
    UILabel label = Util.FindAndGetComponent<UILabel>(AnchorMenu, "Panel(Menu_VS_Top)/Label_STREETSELECT");
    label.text = global::MasterDB.GetMessageVersusByCode("TITLE_ARENA");
    label = Util.FindAndGetComponent<UILabel>(AnchorMenu, "Panel(Menu_VS_Top)/Label_STREETSELECT2");
    label.text = global::MasterDB.GetMessageVersusByCode("TITLE_ARENA_SUB");
  }

  /// <summary>
  /// Replays the hint tutorial for the play hint situation.
  /// </summary>
  private void OnButtonPlayHint()
  {
    DebugTool.Log("OnButtonPlayHint");
    
    // チュートリアル再生の更新。
    TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.PlayHint);
  }
}
