/*
 * Builds the Weldaren menu by moving its panels out of a separate "UI Root (Weldaren)" to sit
 * under "Anchor(Menu)", setting which start visible and then destroying the emptied root. InitMenu
 * keeps that order: find each panel, reparent, show the background, call StartWeldarenTop, hide
 * the rest, set up trophies and the menu, and destroy the root. It then hides two main panels,
 * resets main.weldaren_state and registers for push. Update runs queued main-thread actions one at
 * a time behind m_DisplayingMessage. It also fires the CAPTALK list poll when m_DisplayingList is
 * raised, and rebuilds the CAPTALK table and scroll once per raised m_ScrollFirstMove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;
using LitJson;
using Weldaren;
using Weldaren.Data;
using UnityEngine;


/// <summary>
/// キャプリンク機能
/// </summary>
public partial class WeldarenMenu : MonoBehaviour
{
	/// <summary>
	/// Values for m_WeldarenTimerType, which starts as OTHER (0); in Update only CAPTALK_LIST (1)
	/// leads to a polling call.
	/// </summary>
	public const int WELDAREN_TIMER_TYPE_OTHER = 0;
	public const int WELDAREN_TIMER_TYPE_CAPTALK_LIST = 1;
	/// <summary>
	/// With the timer type at 2, Update's list-poll branch is skipped even while m_DisplayingList
	/// is true.
	/// </summary>
	public const int WELDAREN_TIMER_TYPE_CAPTALK = 2;
	public const int WELDAREN_NEW_DATA = 1;
	
	/// <summary>
	/// RUQ0043_キャプリンク仕様_クラフトバトル
	///  
	/// </summary>
	#region 変数(4_Weldaren)
	private bool _Backable = false;								    //『戻る』許可フラグ
																	//キャプトモリスト
	private int m_ContentListCnt = 0;
	/// <summary>
	/// With m_ContentListCnt above, these begin a counter set per list (total, completed, active,
	/// offset) that repeats below for download icons, monitored CAPTOMO, invitations and CAPTALK
	/// groups; every one starts at zero.
	/// </summary>
	private int m_ContentListCompleteCnt = 0;
	private int m_ActiveContentListCnt = 0;							//ダウンロードアイコンバー初期化が終了しているカウント（CallBack判定用）
	/// <summary>
	/// The list offsets start at 0 here and in the other groups, while m_CaptalkChatOffset further
	/// down starts at 1.
	/// </summary>
	private int m_ContentListOffset = 0;
	//ダウンロードアイコン
	private IDictionary<string, string> m_DownLoadIconList = new SortedDictionary<string, string>();
	/// <summary>
	/// The icon list above is a SortedDictionary behind an IDictionary reference, so enumerating it
	/// yields entries in ascending key order under the default string comparer; for example, key
	/// "10" comes before key "9".
	/// </summary>
	private int m_DownLoadIconCnt = 0;
	private int m_DownLoadIconCompleteCnt = 0;
	private int m_ActiveDownLoadIconCnt = 0;							//ダウンロードアイコンバー初期化が終了しているカウント（CallBack判定用）
	private int m_DownLoadIconOffset = 0;
	private Material m_SelectRecvRequestTexMaterial = null;
	//監視中CAPTOMOリスト
	private int m_CaptomoCnt = 0;
	private int m_CaptomoCompleteCnt = 0;
	private int m_ActiveCaptomoCnt = 0;									//監視中CAPTOMOリストバー初期化が終了しているカウント（CallBack判定用）
	private int m_CaptomoOffset = 0;
	private string m_SelectRecvRequestUniqueId = string.Empty;
	private string m_SelectRecvRequestName = string.Empty;
	/// <summary>
	/// ArrayList stores its elements as object, so each read from this and the other ArrayList
	/// fields needs a cast back to the element type.
	/// </summary>
	private ArrayList m_CaptomoList = new ArrayList();
	private Texture m_SelectCaptomoListTex = null;
	private string m_SelectCaptomoListUniqueId = string.Empty;
	private string m_SelectCaptomoListName = string.Empty;
	//フレンドプロフィール
	private LitJson.JsonData m_FriendProfileData = null;
	//招待
	private Material m_SelectInviteTexMaterial = null;
	private string m_SelectInviteUniqueId = string.Empty;
	private string m_SelectInviteName = string.Empty;
	private string m_SelectInviteMessage = string.Empty;
	private string m_SelectInviteTitle = string.Empty;
	private string m_SelectInviteContentId = string.Empty;
	private string m_SelectInviteCreatedat = string.Empty;
	private bool m_SelectInviteNew = false;
	private int m_InviteInfoCnt = 0;
	private int m_InviteInfoCompleteCnt = 0;
	private int m_ActiveInviteInfoCnt = 0;								//招待リストバー初期化が終了しているカウント（CallBack判定用）
	private int m_InviteInfoOffset = 0;
	private ArrayList m_InviteInfoList = new ArrayList();
	//キャプトーク
	private int m_CaptalkGroupCnt = 0;
	private int m_CaptalkGroupCompleteCnt = 0;
	private int m_ActiveCaptalkGroupCnt = 0;
	private int m_CaptalkGroupOffset = 0;
	private ArrayList m_CaptalkGroupList = new ArrayList();
	private ArrayList m_CaptalkList = new ArrayList();
	/// <summary>
	/// Has no initializer, so it holds DateTime.MinValue until some code assigns it; the long
	/// timestamp beside it likewise starts at 0.
	/// </summary>
	private DateTime m_CaptalkCurrentDate;									//キャプトーク最終時刻表示用
	private long m_CaptalkCurrentTimeStamp;									//キャプトーク最終時刻表示用
	private int m_CaptalkChatOffset = 1;									//キャプトークチャットオフセット
	private bool m_CaptalkScrollDown = false;								//ScrollBarレイアウト調整フラグ
	private int m_CaptalkLastMessageId = 0;									//キャプトーク最新チャットの取得
	/// <summary>
	/// Kept as a string and set to "0" at start rather than left empty.
	/// </summary>
	private string m_CaptalkId = "0";
	/// <summary>
	/// Keyed by string; reading a missing key through the Dictionary indexer throws
	/// KeyNotFoundException, while TryGetValue returns false instead.
	/// </summary>
	private Dictionary<string, Texture> m_CaptalkIcon = new Dictionary<string, Texture>();	//キャプトーク相手アイコン
	//-------------------------------------------------------------------------
	/// <summary>
	/// 画面遷移
	/// </summary>
	private bool m_ScrollFirstMove = false;			//スクロール位置戻し制御フラグ
	//-------------------------------------------------------------------------
	/// <summary>
	/// タイムスタンプ
	/// </summary>
	private long m_WeldarenGlobalTimeStamp = 1;		//通常のタイムスタンプ
	/// <summary>
	/// The global timestamp just above starts at 1 rather than 0; this interval starts at 30, with
	/// its unit set by whatever code reads it.
	/// </summary>
	private long m_WeldarenInterval = 30;			//ポーリング通信の間隔
	//-------------------------------------------------------------------------
	/// <summary>
	/// スクロール制御
	/// </summary>
	private Vector3 m_ScrollBasePositon = Vector3.zero;
	private Vector3 m_ScrollBaseTopPositon = Vector3.zero;
	//-------------------------------------------------------------------------
	/// <summary>
	/// ポーリング処理
	/// </summary>
	//UI制御
	private int m_WeldarenTimerType = WELDAREN_TIMER_TYPE_OTHER;
	private bool m_WaitPanelFlg = false;						//ポーリング処理中のwaitパネルの表示・非表示制御
	//[MultiThreadOff] Offの場合、MainThread上で実行する
	public readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();
	/// <summary>
	/// Gate for ExecuteOnMainThread. Update sets it to true right before running each queued action
	/// and loops only while it is false. Nothing in Update sets it back, so after one action runs,
	/// the rest of the queue waits until other code clears it.
	/// </summary>
	private bool m_DisplayingMessage = false; //Whether there is a Messagebox displayed
	/// <summary>
	/// One-shot trigger read by Update: when it is true and the timer type is CAPTALK_LIST, Update
	/// clears it and calls CallBackTimerWeldarenCaptalkList once. Under any other timer type it
	/// stays true, and it fires on the first frame after the type becomes CAPTALK_LIST.
	/// </summary>
	private bool m_DisplayingList = false;
	//-------------------------------------------------------------------------
	#endregion
	
	/// <summary>
	/// RUQ0068_キャプリンク仕様_トロフィー対応
	/// 
	/// </summary>
	#region 変数(キャプリンク)
	private GameObject
	// キャプリンク
	objectBackWeldaren = null,	// キャプリンク 背景
	objectMenu99WeldarenLogin = null,	// キャプリンク ログイン
	objectMenu99WeldarenHome = null,	// キャプリンク ホーム
	objectMenu99WeldarenIconSelect = null,	// キャプリンク ユーザーメニュー アイコン選択
	objectMenu99WeldarenCaptomoTop = null,	// キャプリンク CAPTOMO トップ
	objectWeldarenCP = null,	// キャプリンク CP確認
	objectWeldarenCPPopup = null,	// キャプリンク CP確認ポップアップ
	objectWeldarenHelp = null,	// キャプリンク ヘルプ
	objectCaptalkHelp = null,	// キャプリンク ヘルプ【CAPTALK】
	objectCaptomoHelp = null,	// キャプリンク ヘルプ【CAPTOMO】
	objectWeldarenLogout1 = null,	// キャプリンク ログアウト
	objectWeldarenLogout2 = null,	// キャプリンク ログアウト
	objectWeldarenLogonError = null,	// キャプリンク ログオンエラー
	objectWeldarenCaptomoList01 = null,	// キャプリンク CAPTOMO一覧
	objectWeldarenCaptomoList02 = null,	// キャプリンク
	objectWeldarenCaptomoFavorit01 = null,	// キャプリンク CAPTOMO お気に入り
	objectWeldarenCaptomoFavorit02 = null,	// キャプリンク
	objectWeldarenCaptomoFavorit03 = null,	// キャプリンク
	objectWeldarenCaptomoFavorit04 = null,	// キャプリンク
	objectWeldarenCaptomoRelease01 = null,	// キャプリンク CAPTOMO解除
	objectWeldarenCaptomoRelease02 = null,	// キャプリンク
	object00WeldarenWeldarenerror = null,	// キャプリンク キャプリンクエラー
	object01WeldarenWeldarenerror = null,	// キャプリンク
	object00WeldarenWeldarenSessionError = null,	// キャプリンク セッションエラー
	objectWeldarenMaintenance = null,	// キャプリンク メンテナンス
	objectMenu99WeldarenCaptomoList01 = null,	// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧
	objectMenu99WeldarenCaptomoRequest00 = null,	// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
	objectWeldarenCaptomoRequest02 = null,	// キャプリンク CAPTOMOリクエスト
	objectWeldarenCaptomoRequest03 = null,	// キャプリンク
	objectWeldarenCaptomoRequest04 = null,	// キャプリンク
	objectWeldarenCaptomoRequest05 = null,	// キャプリンク
	objectWeldarenCaptomoRequest06 = null,	// キャプリンク
	objectWeldarenCaptomoRequest07 = null,	// キャプリンク
	objectMenu99WeldarenCaptomoApproval = null,	// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
	objectWeldarenCaptomoApproval01 = null,	// キャプリンク CAPTOMO承認
	objectWeldarenCaptomoApproval02 = null,	// キャプリンク
	objectWeldarenCaptomoApproval03 = null,	// キャプリンク
	objectWeldarenCaptomoApproval04 = null,	// キャプリンク
	objectWeldarenCaptomoApproval05 = null,	// キャプリンク
	objectWeldarenCaptomoApproval06 = null,	// キャプリンク
	objectWeldarenCaptomoApproval07 = null,	// キャプリンク
	object00Menu99WeldarenInfo01 = null,	// キャプリンク ユーザーメニュー 情報一覧
	object00Menu99WeldarenInfo02 = null,	// キャプリンク
	objectMenu99WeldarenCaptomoInvitation = null,	// キャプリンク CAPTOMO お気に入り一覧から
	objectMenu99WeldarenCaptomoInvitation2 = null,	// キャプリンク CAPTOMO お気に入りから
	objectWeldarenCaptomoInvitation1 = null,	// キャプリンク CAPTOMO招待
	objectWeldarenCaptomoInvitation2 = null,	// キャプリンク
	objectWeldarenCaptomoInvitation3 = null,	// キャプリンク
	objectWeldarenCaptomoInvitationDelete1 = null,	// キャプリンク CAPTOMO招待取消
	objectWeldarenCaptomoInvitationDelete2 = null,	// キャプリンク
	object00Menu99WeldarenSetting = null,	// キャプリンク ユーザーメニュー 設定
	object00Menu99WeldarenCaptalkList01 = null,	// キャプリンク ユーザーメニュー CAPTALK一覧
	object00Menu99WeldarenCaptalk01 = null	// キャプリンク ユーザーメニュー CAPTALK
	;
	#endregion
	
	/// <summary>
	/// RUQ0073_キャプリンク仕様_広い緑の草原
	/// RUQ0074_キャプリンク仕様_思い出の草原
	/// RUQ0075_キャプリンク仕様_見上げる夜空
	/// RUQ0076_キャプリンク仕様_雲にそびえる塔
	/// RUQ0080_クエストシナリオA8　昔ばなしA1
	/// RUQ0087_クエストシナリオA5　グリモアを探して
	/// RUQ0096_クエストシナリオB1　学園祭に呼ばれる
	/// RUQ0101_クエストシナリオA6　運命は不平等
	/// RUQ0102_クエストシナリオB8　偉大なる魔王
	/// RUQ0112_クエストシナリオB7　昔ばなしB1
	/// RUQ0116_クエストシナリオA7　昔ばなしA2
	/// RUQ0117_クエストシナリオB4　学園祭と吸血鬼
	/// RUQ0131_クエストシナリオB5　人生は不平等
	/// RUQ0136_梨贄
	/// RUQ0143_常闇の孤城
	/// RUQ0145_シーン : 逢魔ケ刻
	/// RUQ0151_魔道具「常夜の燈」
	/// RUQ0153_シーン : 廃れた園
	/// RUQ0172_SF・SP報酬受取
	/// （旧RUQ0199_ライブラリ／SP・SF受け取り通知ポップアップ）
	#region トロフィー
	private GameObject objectCaptrophy = null;
	private GameObject objectAchieveConditions = null, objectCaptrophyHelp = null;
	private GameObject objectCaptrophyCaution = null, objectCaptrophyClear = null,
		objectCaptrophyDetail = null;
	//トロフィー初期化用
	private GameObject _ObjectCaptrophyListItemPrefab;
	/// <summary>
	/// Has no initializer, so it stays null until trophy setup assigns a list.
	/// </summary>
	private List<WeldarenTrophyListItem> _TrophyListItems;
	/// <summary>
	/// Composite format for item names: "{0:000}" pads to at least three digits, so 3 gives
	/// "003_Item", 12 gives "012_Item", and 1000 gives "1000_Item", since padding never truncates.
	/// </summary>
	private const string CaptrophyListItemName = "{0:000}_Item";
	/// <summary>
	/// Formatted with the name above, this start number gives "003_Item".
	/// </summary>
	private const int CaptrophyListItemStartNumberOther = 3;
	/// <summary>
	/// Formatted with the name above, this gives "103_Item". Items numbered one by one from 3 would
	/// only reach this name after 100 items (3 through 102).
	/// </summary>
	private const int CaptrophyListItemStartNumberMy = 103;
	
	// 報酬受け取りポップアップ
	private GameObject _ObjectRewardListItemPrefab;
	private GameObject _ObjectRewardListItemPrefabSFS;
	private List<WeldarenAchievementListItem> _RewardListItems;
	
	private int _ApiResponseTotal;
	private int _ApiResponseCount;
	private Dictionary<string, WeldarenContentInfo> _ContentDictionary;
	private bool _InisializeAchievement;    // 初期化中にどこかに遷移して戻ってきた場合の再取得フラグ
	private string _AchievementString;
	private bool _IsAchievementCheck;

	#endregion
	
	/// <summary>
	/// Left empty: panel lookup and reparenting happen in InitMenu, which neither Awake nor Start
	/// calls.
	/// </summary>
	private void Awake()
	{
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// The flag is checked before every dequeue, so the loop ends once an action leaves it
		// true. With three queued actions and the flag false, one runs this frame, and each of the
		// others waits until the flag is cleared again.
		while (ExecuteOnMainThread.Count > 0 && !this.m_DisplayingMessage)
		{
			// Set before the invoke, so the action, or something it calls, can clear it
			// synchronously and let the next queued action run in this same loop.
			this.m_DisplayingMessage = true;
			// Dequeue completes before Invoke, so the action has already left the queue even if
			// running it throws.
			ExecuteOnMainThread.Dequeue().Invoke();
		}

		//キャプトークリストポーリング画面
		if ((m_WeldarenTimerType == WELDAREN_TIMER_TYPE_CAPTALK_LIST) && m_DisplayingList) {
			// Cleared before the callback, so the poll runs once per raise. If the callback raises
			// m_DisplayingList again, the next frame polls again.
			m_DisplayingList = false;
			
			DebugTool.Log("WeldarenMenu-CaptalkList TimerInterval!!!!");
			CallBackTimerWeldarenCaptalkList();
		}

		// One-shot layout pass for the CAPTALK screen, cleared first so that it runs only once per
		// raise.
		if (m_ScrollFirstMove) {
			m_ScrollFirstMove = false;
			DebugTool.Log("WeldarenMenu-ScrollBar Rebuild");
			//TableのReposition
			GameObject objectUITable = Util.Find(object00Menu99WeldarenCaptalk01, "UITable" , true);
			// The objects found under object00Menu99WeldarenCaptalk01 ("UITable", "PanelComment",
			// "UIPanel (Scroll Bar)") are used here and below with no null check.
			UITable table = objectUITable.GetComponent<UITable>();
			// Setting repositionNow asks the table to reposition on its own update, while the
			// direct Reposition call lays the rows out right away, before the panel and scroll bar
			// below are adjusted.
			table.repositionNow = true;
			table.Reposition();
			//ScrollBar位置の調整
			//※参照パスに関するコード
			GameObject objectScrollBarParent = Util.Find(object00Menu99WeldarenCaptalk01, "PanelComment", true);
			UIDraggablePanel panel = objectScrollBarParent.GetComponent<UIDraggablePanel>();
			// Recomputes the draggable panel's position against the table that was just
			// repositioned.
			panel.ResetPosition();

			UIScrollBar scrollBar = Util.FindAndGetComponent<UIScrollBar>(object00Menu99WeldarenCaptalk01, "UIPanel (Scroll Bar)");
			// Set after ResetPosition, so this end-of-range value on the 0 to 1 scale is the one
			// that stays.
			scrollBar.scrollValue = 1;

			// The table is activated only after its layout and the scroll values are set.
			objectUITable.SetActive(true);
		}
	}

	// Initialize Menu
	private void InitMenu()
	{
		DebugTool.Log("WeldarenMenu#InitMenu");
		// Every reparenting line below dereferences objectMenuItem with no check, so this anchor
		// must be found before any panel is moved.
		GameObject objectMenuItem = main.Find("Anchor(Menu)", "UI Root (2D)");
		DebugTool.Log("WeldarenMenu#InitMenu-FindAfter=[" + objectMenuItem + "]");
		DebugTool.Log("WeldarenMenu#InitMenu-gameObject=[" + gameObject + "]");
		
		// キャプリンク初期化
		// 戻る有効フラグON
		_Backable = true;
		
		// アクティブなUIRootを取得
		GameObject objectWeldaren = Util.FindActive("UI Root (Weldaren)", true);
		DebugTool.Log("WeldarenMenu#InitMenu-FindAfterParent=[" + objectWeldaren + "]");
		
		// 親ノードずつUIRoot直下のPrefab格納先を検索
		// キャプリンク 背景
		objectBackWeldaren = Util.Find(objectWeldaren, "Panel(Back_Weldaren)", true);
		// キャプリンク ログイン
		objectMenu99WeldarenLogin = Util.Find(objectWeldaren, "Panel(Menu99WeldarenLogin)", true);
		DebugTool.Log("WeldarenMenu#InitMenu-objectMenu99WeldarenLogin=[" + objectMenu99WeldarenLogin + "]");
		// キャプリンク ホーム
		objectMenu99WeldarenHome = Util.Find(objectWeldaren, "Panel(Menu99WeldarenHome)", true);
		// Like the login and home panels, this CAPTOMO top panel is left out of the explicit hide
		// list below, so its state comes from StartWeldarenTop or from the panel itself.
		objectMenu99WeldarenCaptomoTop = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoTop)", true);
		// キャプリンク ユーザーメニュー アイコン選択
		objectMenu99WeldarenIconSelect = Util.Find(objectWeldaren, "Panel(Menu99WeldarenIconSelect)", true);
		// キャプリンク CP確認
		objectWeldarenCP = Util.Find(objectWeldaren, "Panel(WeldarenCP)", true);
		// キャプリンク CP確認ポップアップ
		objectWeldarenCPPopup = Util.Find(objectWeldaren, "Panel(WeldarenCPPopup)", true);
		// キャプリンク ヘルプ
		objectWeldarenHelp = Util.Find(objectWeldaren, "Panel(WeldarenWeldarenHelp)", true);
		// キャプリンク ヘルプ【CAPTALK】
		objectCaptalkHelp = Util.Find(objectWeldaren, "Panel(WeldarenCaptalkHelp)", true);
		// キャプリンク ヘルプ【CAPTOMO】
		objectCaptomoHelp = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoHelp)", true);
		// キャプリンク ログアウト
		objectWeldarenLogout1 = Util.Find(objectWeldaren, "Panel(WeldarenLogout1)", true);
		objectWeldarenLogout2 = Util.Find(objectWeldaren, "Panel(WeldarenLogout2)", true);
		// キャプリンク ログオンエラー
		objectWeldarenLogonError = Util.Find(objectWeldaren, "Panel(WeldarenLogonError)", true);
		// キャプリンク CAPTOMO一覧
		objectWeldarenCaptomoList01 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoList01)", true);
		objectWeldarenCaptomoList02 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoList02)", true);
		// キャプリンク CAPTOMO お気に入り
		objectWeldarenCaptomoFavorit01 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoFavorit01)", true);
		objectWeldarenCaptomoFavorit02 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoFavorit02)", true);
		objectWeldarenCaptomoFavorit03 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoFavorit03)", true);
		objectWeldarenCaptomoFavorit04 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoFavorit04)", true);
		// キャプリンク CAPTOMO解除
		objectWeldarenCaptomoRelease01 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRelease01)", true);
		objectWeldarenCaptomoRelease02 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRelease02)", true);
		// キャプリンク キャプリンクエラー
		object00WeldarenWeldarenerror = Util.Find(objectWeldaren, "Panel(00WeldarenWeldarenerror)", true);
		object01WeldarenWeldarenerror = Util.Find(objectWeldaren, "Panel(01WeldarenWeldarenerror)", true);
		// キャプリンク セッションエラー
		object00WeldarenWeldarenSessionError = Util.Find(objectWeldaren, "Panel(00WeldarenWeldarenSessionError)", true);
		// エラー ＷＥＢ・メンテナンス
		objectWeldarenMaintenance = Util.Find(objectWeldaren, "Panel(WeldarenMaintenance)", true);
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧
		objectMenu99WeldarenCaptomoList01 = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoList01)", true);
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
		objectMenu99WeldarenCaptomoRequest00 = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoRequest00)", true);
		// キャプリンク CAPTOMOリクエスト
		objectWeldarenCaptomoRequest02 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest02)", true);
		objectWeldarenCaptomoRequest03 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest03)", true);
		objectWeldarenCaptomoRequest04 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest04)", true);
		objectWeldarenCaptomoRequest05 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest05)", true);
		objectWeldarenCaptomoRequest06 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest06)", true);
		objectWeldarenCaptomoRequest07 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoRequest07)", true);
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
		objectMenu99WeldarenCaptomoApproval = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoApproval)", true);
		// キャプリンク CAPTOMO承認
		objectWeldarenCaptomoApproval01 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval01)", true);
		objectWeldarenCaptomoApproval02 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval02)", true);
		objectWeldarenCaptomoApproval03 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval03)", true);
		objectWeldarenCaptomoApproval04 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval04)", true);
		objectWeldarenCaptomoApproval05 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval05)", true);
		objectWeldarenCaptomoApproval06 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval06)", true);
		objectWeldarenCaptomoApproval07 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoApproval07)", true);
		// キャプリンク ユーザーメニュー 情報一覧
		object00Menu99WeldarenInfo01 = Util.Find(objectWeldaren, "Panel(00Menu99WeldarenInfo01)", true);
		object00Menu99WeldarenInfo02 = Util.Find(objectWeldaren, "Panel(00Menu99WeldarenInfo02)", true);
		// キャプリンク CAPTOMO お気に入り一覧から
		objectMenu99WeldarenCaptomoInvitation = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoInvitation)", true);
		objectMenu99WeldarenCaptomoInvitation2 = Util.Find(objectWeldaren, "Panel(Menu99WeldarenCaptomoInvitation2)", true);
		// キャプリンク CAPTOMO招待
		objectWeldarenCaptomoInvitation1 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoInvitation1)", true);
		objectWeldarenCaptomoInvitation2 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoInvitation2)", true);
		objectWeldarenCaptomoInvitation3 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoInvitation3)", true);
		// キャプリンク CAPTOMO招待取消
		objectWeldarenCaptomoInvitationDelete1 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoInvitationDelete1)", true);
		objectWeldarenCaptomoInvitationDelete2 = Util.Find(objectWeldaren, "Panel(WeldarenCaptomoInvitationDelete2)", true);
		// キャプリンク ユーザーメニュー 設定
		object00Menu99WeldarenSetting = Util.Find(objectWeldaren, "Panel(00Menu99WeldarenSetting)", true);
		// キャプリンク ユーザーメニュー CAPTALK一覧
		object00Menu99WeldarenCaptalkList01 = Util.Find(objectWeldaren, "Panel(00Menu99WeldarenCaptalkList01)", true);
		// キャプリンク ユーザーメニュー CAPTALK
		object00Menu99WeldarenCaptalk01 = Util.Find(objectWeldaren, "Panel(00Menu99WeldarenCaptalk01)", true);

		// キャプリンク
		// キャプリンク 背景
		objectBackWeldaren.transform.parent = objectMenuItem.transform;
		// キャプリンク ログイン
		objectMenu99WeldarenLogin.transform.parent = objectMenuItem.transform;
		// キャプリンク ホーム
		objectMenu99WeldarenHome.transform.parent = objectMenuItem.transform;
		// As with the lines around it, moving the panel under the menu anchor is what keeps it
		// alive when objectWeldaren is destroyed near the end, since destroying a GameObject also
		// destroys its children. Assigning transform.parent keeps each panel's world position,
		// rotation and scale and adjusts its local values instead.
		objectMenu99WeldarenCaptomoTop.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー アイコン選択
		objectMenu99WeldarenIconSelect.transform.parent = objectMenuItem.transform;
		// キャプリンク CP確認
		objectWeldarenCP.transform.parent = objectMenuItem.transform;
		// キャプリンク CP確認ポップアップ
		objectWeldarenCPPopup.transform.parent = objectMenuItem.transform;
		// キャプリンク ヘルプ
		objectWeldarenHelp.transform.parent = objectMenuItem.transform;
		// キャプリンク ヘルプ【CAPTALK】
		objectCaptalkHelp.transform.parent = objectMenuItem.transform;
		// キャプリンク ヘルプ【CAPTOMO】
		objectCaptomoHelp.transform.parent = objectMenuItem.transform;
		// キャプリンク ログアウト
		objectWeldarenLogout1.transform.parent = objectMenuItem.transform;
		objectWeldarenLogout2.transform.parent = objectMenuItem.transform;
		// キャプリンク ログオンエラー
		objectWeldarenLogonError.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO一覧
		objectWeldarenCaptomoList01.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoList02.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO お気に入り
		objectWeldarenCaptomoFavorit01.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoFavorit02.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoFavorit03.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoFavorit04.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO解除
		objectWeldarenCaptomoRelease01.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRelease02.transform.parent = objectMenuItem.transform;
		// キャプリンク キャプリンクエラー
		object00WeldarenWeldarenerror.transform.parent = objectMenuItem.transform;
		object01WeldarenWeldarenerror.transform.parent = objectMenuItem.transform;
		// キャプリンク セッションエラー
		object00WeldarenWeldarenSessionError.transform.parent = objectMenuItem.transform;
		// エラー ＷＥＢ・メンテナンス
		objectWeldarenMaintenance.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧
		objectMenu99WeldarenCaptomoList01.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
		objectMenu99WeldarenCaptomoRequest00.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMOリクエスト
		objectWeldarenCaptomoRequest02.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRequest03.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRequest04.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRequest05.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRequest06.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoRequest07.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー CAPTOMOリクエスト一覧から
		objectMenu99WeldarenCaptomoApproval.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO承認
		objectWeldarenCaptomoApproval01.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval02.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval03.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval04.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval05.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval06.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoApproval07.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー 情報一覧
		object00Menu99WeldarenInfo01.transform.parent = objectMenuItem.transform;
		object00Menu99WeldarenInfo02.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO お気に入り一覧から
		objectMenu99WeldarenCaptomoInvitation.transform.parent = objectMenuItem.transform;
		objectMenu99WeldarenCaptomoInvitation2.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO招待
		objectWeldarenCaptomoInvitation1.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoInvitation2.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoInvitation3.transform.parent = objectMenuItem.transform;
		// キャプリンク CAPTOMO招待取消
		objectWeldarenCaptomoInvitationDelete1.transform.parent = objectMenuItem.transform;
		objectWeldarenCaptomoInvitationDelete2.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー 設定
		object00Menu99WeldarenSetting.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー CAPTALK一覧
		object00Menu99WeldarenCaptalkList01.transform.parent = objectMenuItem.transform;
		// キャプリンク ユーザーメニュー CAPTALK
		object00Menu99WeldarenCaptalk01.transform.parent = objectMenuItem.transform;

		// 必要なPrefabを表示状態にする
		objectBackWeldaren.SetActive(true);
		// Runs after the background is shown and before the hide list, so any listed panel that
		// StartWeldarenTop activates is deactivated again by the lines that follow.
		StartWeldarenTop();

		// 必要なPrefabを非表示を明示的に行う
		objectMenu99WeldarenIconSelect.SetActive(false);
		objectWeldarenHelp.SetActive(false);
		objectCaptalkHelp.SetActive(false);
		objectCaptomoHelp.SetActive(false);
		objectWeldarenLogout1.SetActive(false);
		objectWeldarenLogout2.SetActive(false);
		objectWeldarenLogonError.SetActive(false);
		objectWeldarenCaptomoList01.SetActive(false);
		objectWeldarenCaptomoList02.SetActive(false);
		objectWeldarenCaptomoFavorit01.SetActive(false);
		objectWeldarenCaptomoFavorit02.SetActive(false);
		objectWeldarenCaptomoFavorit03.SetActive(false);
		objectWeldarenCaptomoFavorit04.SetActive(false);
		objectWeldarenCaptomoRelease01.SetActive(false);
		objectWeldarenCaptomoRelease02.SetActive(false);
		object00WeldarenWeldarenerror.SetActive(false);
		object01WeldarenWeldarenerror.SetActive(false);
		object00WeldarenWeldarenSessionError.SetActive(false);
		objectWeldarenMaintenance.SetActive(false);
		objectMenu99WeldarenCaptomoList01.SetActive(false);
		objectMenu99WeldarenCaptomoRequest00.SetActive(false);
		objectWeldarenCaptomoRequest02.SetActive(false);
		objectWeldarenCaptomoRequest03.SetActive(false);
		objectWeldarenCaptomoRequest04.SetActive(false);
		objectWeldarenCaptomoRequest05.SetActive(false);
		objectWeldarenCaptomoRequest06.SetActive(false);
		objectWeldarenCaptomoRequest07.SetActive(false);
		objectMenu99WeldarenCaptomoApproval.SetActive(false);
		objectWeldarenCaptomoApproval01.SetActive(false);
		objectWeldarenCaptomoApproval02.SetActive(false);
		objectWeldarenCaptomoApproval03.SetActive(false);
		objectWeldarenCaptomoApproval04.SetActive(false);
		objectWeldarenCaptomoApproval05.SetActive(false);
		objectWeldarenCaptomoApproval06.SetActive(false);
		objectWeldarenCaptomoApproval07.SetActive(false);
		object00Menu99WeldarenInfo01.SetActive(false);
		object00Menu99WeldarenInfo02.SetActive(false);
		objectMenu99WeldarenCaptomoInvitation.SetActive(false);
		objectMenu99WeldarenCaptomoInvitation2.SetActive(false);
		objectWeldarenCaptomoInvitation1.SetActive(false);
		objectWeldarenCaptomoInvitation2.SetActive(false);
		objectWeldarenCaptomoInvitation3.SetActive(false);
		objectWeldarenCaptomoInvitationDelete1.SetActive(false);
		objectWeldarenCaptomoInvitationDelete2.SetActive(false);
		object00Menu99WeldarenSetting.SetActive(false);
		object00Menu99WeldarenCaptalkList01.SetActive(false);
		// After this last hide, InitCaptrophy receives objectWeldaren while it still exists, so it
		// must stay ahead of the Destroy call. Object.Destroy is deferred until the end of the
		// current frame, so the root remains reachable for the rest of this method.
		object00Menu99WeldarenCaptalk01.SetActive(false);

		// トロフィー画面初期化
		InitCaptrophy(objectWeldaren, objectMenuItem);

		// 初期化
		InitWeldarenMenu();

		// 使わないUIRoot削除
		UnityEngine.Object.Destroy(objectWeldaren);

		// UIRootのPanel制御
		main.objectPanelBack00Main.SetActive(false);
		// Deactivates the main back and menu panels only after the Weldaren panels have been moved
		// and set up. The Weldaren state is then reset to 0, and push device registration comes
		// last, after all UI work.
		main.objectPanelMenu01Menu.SetActive(false);

		// キャプリンク状態を表す変数の初期化
		main.weldaren_state = 0;

		// プッシュシステムの準備(デバイス登録)
		WeldarenPushFunc.RegisterDevice();
	}
}
