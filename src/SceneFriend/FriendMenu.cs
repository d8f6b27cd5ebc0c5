/*
 * Drives the friend-management screens of an NGUI-based Unity scene: a top menu that leads to the
 * friend list, received requests, recommended players with the pending list of sent requests, and
 * player-ID search. InitMenu takes the panels out of their prefab root, wires buttons that name
 * methods of this component, and fills fixed labels from MasterDB. Each list screen sets
 * buf_status to 0 and starts the FriendList coroutine with its status code; that coroutine loads
 * friendList, then buildFriendList sorts it in place and clones one row per entry, naming rows by
 * index so a tap maps back to friendList. Confirm dialogs store the tapped entry in selectFriend,
 * and their Yes handlers start a coroutine that calls the server, waits on WebUtil.WaitCheck,
 * shows a result or error dialog and reloads the current list through rebuildFriendList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Lib.Web.Api.User;
using Sollavo.Lib.Web.Api.User.Data;

public class FriendMenu : MonoBehaviour
{
    /// <summary>
    /// Points shown per greeting: GREET_SP_FRIEND fills the sent-amount labels and GREET_SP_SELF
    /// the received amount, and AllFriendGreeting multiplies GREET_SP_SELF by the server's greet
    /// count, so 5 greetings show 10pt.
    /// </summary>
    private const int GREET_SP_FRIEND = 2;
    private const int GREET_SP_SELF = 2;

    /// <summary>
    /// Panel references found by name in InitMenu and reparented under the menu anchor; screen
    /// switches show and hide these directly. InitMenu uses each lookup result straight away, so
    /// every named panel must exist in the prefab.
    /// </summary>
    private GameObject objectBack00FriendTop;
    private GameObject objectBackFriend;
    private GameObject objectBackProfile;
    private GameObject objectMenu00FriendTop;
    private GameObject objectMenu10FriendList;
    private GameObject objectMenu11ConfirmDeleteFriend;
    private GameObject objectMenu11ConfirmDeleteFriend2;
    private GameObject objectMenu12Cheer;
    private GameObject objectMenu12CheerAll;
    private GameObject objectMenu20PermissionFriendRequest;
    private GameObject objectMenu21ConfirmFriendRequest;
    private GameObject objectMenu22CannotFriend;
    private GameObject objectMenu23RejectFriendRequest;
    private GameObject objectMenu30FriendRequest;
    private GameObject objectMenu30FriendPendingList;
    private GameObject objectMenu31ApplyFriendRequest;
    private GameObject objectMenu31ApplyFriendRequestCancel;
    private GameObject objectMenu32CannotApplyFriendRequest;
    private GameObject objectMenu40SeachFriendID;
    private GameObject objectMenu41FailureFind;
    /// <summary>
    /// Not looked up in the prefab: InitMenu creates it as a clone of the search-failure panel, and
    /// InitFriendDialog reuses it as the title-and-message dialog for request results and 700-range
    /// error messages.
    /// </summary>
    private GameObject objectMenu41FriendDialog;
    
    /// <summary>
    /// Rows cloned by buildFriendList; index i holds the row for friendList[i] after the sort, and
    /// SetGreetOrDelete relies on both lists having equal length. FriendListClear destroys and
    /// empties it, and it has to run before each build or rows pile up.
    /// </summary>
    private List<GameObject> FriendListObject = new List<GameObject>();
    
    /// <summary>
    /// Popup texts in SortParam order, so an entry's index equals the SortParam value stored under
    /// the FriendSort preference.
    /// </summary>
    private List<string> sortList = null;

    /// <summary>
    /// True for greet mode, where tapping a friend row sends a greeting; false for delete mode,
    /// where the tap opens the removal confirmation. InitFriendList resets it to true and
    /// ChangeGreetFlag toggles it.
    /// </summary>
    private bool isGreet = true;
    
    /// <summary>
    /// Status code of the list on screen: 1 friends, 2 received requests, 3 sent requests, 4
    /// recommended players. Each list entry method sets it to 0 before loading and FriendList
    /// stores the real code once data is in, so OnButtonSort during a load finds no panel for 0 and
    /// does nothing.
    /// </summary>
    private int buf_status = 0;
    /// <summary>
    /// Sort index used by the last buildFriendList call; FriendList passes it on, so reloads after
    /// an action keep the chosen order.
    /// </summary>
    private int buf_sort = 0;

    /// <summary>
    /// Count of received friend requests. Being static, it outlives this component; GetRequestNum
    /// and FriendList with status 2 set it from the server, and FriendResponse lowers it by one for
    /// each answered request.
    /// </summary>
    private static int request_num = 0;

    /// <summary>
    /// Working list for the current screen. buildFriendList sorts it in place, which keeps the
    /// FriendItemNN row names in step with its indexes; each successful load replaces its contents.
    /// </summary>
    private List<WebUtil.FriendInfo> friendList = new List<WebUtil.FriendInfo>();
    /// <summary>
    /// Entry the open dialog or running coroutine acts on. It is set when a row is tapped or a
    /// search finds a player and is read again by the Yes handlers and the result messages, so it
    /// has to stay unchanged until that coroutine ends.
    /// </summary>
    private WebUtil.FriendInfo selectFriend = null;


    /// <summary>
    /// The values double as indexes into sortList and as the stored FriendSort preference: Lv is 0,
    /// Login is 1.
    /// </summary>
    private enum SortParam
    {
        Lv,
        Login
    }

	private void Awake()
	{
		
	}
	
    void Start()
    {

    }

	void Update() 
    {
	    
	}

    /// <summary>
    /// Builds the friend screens: finds the panels, moves them out of their prefab root, makes a
    /// spare dialog, shows only the top menu, wires buttons and labels, then hides the main menu,
    /// starts loading the request count and points BackButtonController at the main object's
    /// OnButtonFriendBack.
    /// </summary>
    private void InitMenu()
    {
        GameObject objectAncer = main.Find("Anchor(Menu)", "UI Root (2D)");
        GameObject menuPanel = Util.FindActive("UI Root (Friend)");
        objectBack00FriendTop = Util.Find(menuPanel, "Panel(Back00FriendTop)");
        objectBackFriend = Util.Find(menuPanel, "Panel(Back_Friend)");
        objectBackProfile = Util.Find(menuPanel, "Panel(Back_Profile)");
        objectMenu00FriendTop = Util.Find(menuPanel, "Panel(Menu00FriendTop)");
        objectMenu10FriendList = Util.Find(menuPanel, "Panel(Menu10FriendList)");
        objectMenu11ConfirmDeleteFriend = Util.Find(menuPanel, "Panel(Menu11ConfirmDeleteFriend)");
        objectMenu11ConfirmDeleteFriend2 = Util.Find(menuPanel, "Panel(Menu11ConfirmDeleteFriend2)");
        objectMenu12Cheer = Util.Find(menuPanel, "Panel(Menu12Cheer)");
        objectMenu12CheerAll = Util.Find(menuPanel, "Panel(Menu12CheerAll)");
        objectMenu20PermissionFriendRequest = Util.Find(menuPanel, "Panel(Menu20PermissionFriendRequest)");
        objectMenu21ConfirmFriendRequest = Util.Find(menuPanel, "Panel(Menu21ConfirmFriendRequest)");
        objectMenu22CannotFriend = Util.Find(menuPanel, "Panel(Menu22CannotFriend)");
        objectMenu23RejectFriendRequest = Util.Find(menuPanel, "Panel(Menu23RejectFriendRequest)");
        objectMenu30FriendRequest = Util.Find(menuPanel, "Panel(Menu30FriendRequest)");
        objectMenu30FriendPendingList = Util.Find(menuPanel, "Panel(Menu30FriendPendingList)");
        objectMenu31ApplyFriendRequest = Util.Find(menuPanel, "Panel(Menu31ApplyFriendRequest)");
        objectMenu31ApplyFriendRequestCancel = Util.Find(menuPanel, "Panel(Menu31ApplyFriendRequestCancel)");
        objectMenu32CannotApplyFriendRequest = Util.Find(menuPanel, "Panel(Menu32CannotApplyFriendRequest)");
        objectMenu40SeachFriendID = Util.Find(menuPanel, "Panel(Menu40SeachFriendID)");
        objectMenu41FailureFind = Util.Find(menuPanel, "Panel(Menu41FailureFind)");

        // Reparenting under the anchor comes before Destroy(menuPanel) below; any panel still
        // parented to menuPanel at that point would be destroyed along with it.
        objectBack00FriendTop.transform.parent = objectAncer.transform;
        objectBackFriend.transform.parent = objectAncer.transform;
        objectBackProfile.transform.parent = objectAncer.transform;
        objectMenu00FriendTop.transform.parent = objectAncer.transform;
        objectMenu10FriendList.transform.parent = objectAncer.transform;
        objectMenu11ConfirmDeleteFriend.transform.parent = objectAncer.transform;
        objectMenu11ConfirmDeleteFriend2.transform.parent = objectAncer.transform;
        objectMenu12Cheer.transform.parent = objectAncer.transform;
        objectMenu12CheerAll.transform.parent = objectAncer.transform;
        objectMenu20PermissionFriendRequest.transform.parent = objectAncer.transform;
        objectMenu21ConfirmFriendRequest.transform.parent = objectAncer.transform;
        objectMenu22CannotFriend.transform.parent = objectAncer.transform;
        objectMenu23RejectFriendRequest.transform.parent = objectAncer.transform;
        objectMenu30FriendRequest.transform.parent = objectAncer.transform;
        objectMenu30FriendPendingList.transform.parent = objectAncer.transform;
        objectMenu31ApplyFriendRequest.transform.parent = objectAncer.transform;
        objectMenu31ApplyFriendRequestCancel.transform.parent = objectAncer.transform;
        objectMenu32CannotApplyFriendRequest.transform.parent = objectAncer.transform;
        objectMenu40SeachFriendID.transform.parent = objectAncer.transform;
        objectMenu41FailureFind.transform.parent = objectAncer.transform;

        // 検索失敗時のダイアログのみ複製
        // 複製
        var dialog_object = Instantiate(objectMenu41FailureFind) as GameObject;
        
        // パラメンタ設定
        var source_trant = objectMenu41FailureFind.transform;
        // Instantiate gives the clone no parent here, so parent, scale and position are copied
        // from the source to place it where the failure panel sits.
        dialog_object.transform.parent        = source_trant.parent;
        dialog_object.transform.localScale    = new Vector3( source_trant.localScale.x,    source_trant.localScale.y,    source_trant.localScale.z    );
        dialog_object.transform.localPosition = new Vector3( source_trant.localPosition.x, source_trant.localPosition.y, source_trant.localPosition.z );
        dialog_object.name = "Panel(Menu41FriendDialog)";
        // Hidden until InitFriendDialog opens it.
        dialog_object.SetActive(false);
        objectMenu41FriendDialog = dialog_object;


        // Start state: only the top backdrop and top menu are visible, and the lists and dialogs
        // start hidden.
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectBackProfile.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu10FriendList.SetActive(false);
        objectMenu11ConfirmDeleteFriend.SetActive(false);
        objectMenu11ConfirmDeleteFriend2.SetActive(false);
        objectMenu12Cheer.SetActive(false);
        objectMenu12CheerAll.SetActive(false);
        objectMenu20PermissionFriendRequest.SetActive(false);
        objectMenu21ConfirmFriendRequest.SetActive(false);
        objectMenu22CannotFriend.SetActive(false);
        objectMenu23RejectFriendRequest.SetActive(false);
        objectMenu30FriendRequest.SetActive(false);
        objectMenu30FriendPendingList.SetActive(false);
        objectMenu31ApplyFriendRequest.SetActive(false);
        objectMenu31ApplyFriendRequestCancel.SetActive(false);
        objectMenu32CannotApplyFriendRequest.SetActive(false);
        objectMenu40SeachFriendID.SetActive(false);
        objectMenu41FailureFind.SetActive(false);

        // Button wiring and label texts need the panel fields assigned above, so these calls come
        // after the lookups.
        InitFriendMenu();

        SetCommonLabel();

        Destroy(menuPanel);

        // The main screen's backdrop and menu panel stay hidden while the friend menu is open.
        main.objectPanelBack00Main.SetActive(false);
        main.objectPanelMenu01Menu.SetActive(false);

        // Loads the received-request count in the background so the badge on the top menu can show
        // it.
        StartCoroutine(GetRequestNum());

        BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonFriendBack");

        TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.Friend);
    }

    /// <summary>
    /// Connects the top menu: Back names OnButtonFriendBack with a null target, and the other four
    /// buttons name this component's screen entry methods.
    /// </summary>
    private void InitFriendMenu()
    {
        GameObject ButtonMenu;

        //==========================
        //前の画面へ
        ButtonMenu = Util.Find(objectMenu00FriendTop, "Button_Back");
        main.SetButtonMessage(ButtonMenu, "OnButtonFriendBack", null);

        //==========================
        //フレンド一覧
        ButtonMenu = Util.Find(objectMenu00FriendTop, "Button01FriendList");
        main.SetButtonMessage(ButtonMenu, "InitFriendList", gameObject);

        //==========================
        //フレンド申請許可
        ButtonMenu = Util.Find(objectMenu00FriendTop, "Button02PermissionFriendRequest");
        main.SetButtonMessage(ButtonMenu, "InitPermissionFriendRequest", gameObject);

        //==========================
        //フレンド申請
        ButtonMenu = Util.Find(objectMenu00FriendTop, "Button03FriendRequest");
        main.SetButtonMessage(ButtonMenu, "InitFriendRequest", gameObject);
        
        //==========================
        //ID検索
        ButtonMenu = Util.Find(objectMenu00FriendTop, "Button04SeachFriendID");
        main.SetButtonMessage(ButtonMenu, "InitSeachFriendID", gameObject);

        //==========================
        //フレンドリクエスト通知
        ButtonMenu = Util.Find(objectMenu00FriendTop, "NoticeFriendRequest");
        // The request badge starts with an empty count; SetRequestNum fills it once GetRequestNum
        // has a value.
        main.SetLabelText("NumRequest", string.Empty, ButtonMenu);
    }

    /// <summary>
    /// Fills the fixed texts of each panel from MasterDB message codes; changing parts such as
    /// names, counts and the greet-all received points are set later when the dialog opens.
    /// </summary>
    private void SetCommonLabel()
    {
        // フレンド管理
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_TOP_1"), objectMenu00FriendTop);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_TOP_2"), objectMenu00FriendTop);

        // フレンド一覧
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_TOP_1"), objectMenu10FriendList);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_TOP_2"), objectMenu10FriendList);
        main.SetLabelText("Button_FriendRelease/Label/LabelCheer", MasterDB.GetMessageButtonByCode("FRIEND_GREET"), objectMenu10FriendList);
        main.SetLabelText("Button_FriendRelease/Label/LabelList", MasterDB.GetMessageButtonByCode("FRIEND_DELETE"), objectMenu10FriendList);
        main.SetLabelText("BtnCheerAll/On/Label", MasterDB.GetMessageFriendByCode("GREET_ALL_BUTTON"), objectMenu10FriendList);
        main.SetLabelText("BtnCheerAll/OFF/Label", MasterDB.GetMessageFriendByCode("GREET_ALL_BUTTON"), objectMenu10FriendList);

        // フレンド解除確認
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_DELETE"), objectMenu11ConfirmDeleteFriend);
        main.SetLabelText("message_continue", MasterDB.GetMessageFriendByCode("CONFIRM_DELETE_1"), objectMenu11ConfirmDeleteFriend);

        // フレンド解除確認(2)
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_DELETE"), objectMenu11ConfirmDeleteFriend2);
        main.SetLabelText("message_continue", MasterDB.GetMessageFriendByCode("CONFIRM_DELETE_2"), objectMenu11ConfirmDeleteFriend2);

        // フレンドアクション
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_GREET"), objectMenu12Cheer);
        // GREET_POINT is used as a format string, with the point constant placed at {0}.
        main.SetLabelText("SendPtNum", string.Format(MasterDB.GetMessageFriendByCode("GREET_POINT"), GREET_SP_FRIEND), objectMenu12Cheer);
        main.SetLabelText("GetPtNum", string.Format(MasterDB.GetMessageFriendByCode("GREET_POINT"), GREET_SP_SELF), objectMenu12Cheer);
        main.SetLabelText("SendLabel", MasterDB.GetMessageFriendByCode("GREET_FRIEND"), objectMenu12Cheer);
        main.SetLabelText("GetLabel", MasterDB.GetMessageFriendByCode("GREET_SELF"), objectMenu12Cheer);

        // フレンドアクション(すべて)
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_GREET"), objectMenu12CheerAll);
        main.SetLabelText("SendLabelSubTitle", MasterDB.GetMessageFriendByCode("FRIEND_GREET_ALL"), objectMenu12CheerAll);
        main.SetLabelText("SendLabelFriend", MasterDB.GetMessageFriendByCode("GREET_ALL_FRIEND_1"), objectMenu12CheerAll);
        main.SetLabelText("SendPtNum", string.Format(MasterDB.GetMessageFriendByCode("GREET_POINT"), GREET_SP_FRIEND), objectMenu12CheerAll);
        main.SetLabelText("SendLabel", MasterDB.GetMessageFriendByCode("GREET_ALL_FRIEND_2"), objectMenu12CheerAll);
        main.SetLabelText("GetLabelTotal", MasterDB.GetMessageFriendByCode("GREET_ALL_SELF_1"), objectMenu12CheerAll);
        main.SetLabelText("GetLabel", MasterDB.GetMessageFriendByCode("GREET_ALL_SELF_2"), objectMenu12CheerAll);
        main.SetLabelText("SendLabelCaution", MasterDB.GetMessageFriendByCode("GREET_CAUTION"), objectMenu12CheerAll);

        // フレンド申請許可画面
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_ACCEPT_1"), objectMenu20PermissionFriendRequest);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_ACCEPT_2"), objectMenu20PermissionFriendRequest);

        // フレンド申請許可確認
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_ACCEPT"), objectMenu21ConfirmFriendRequest);
        main.SetLabelText("message_continue", MasterDB.GetMessageFriendByCode("CONFIRM_ACCEPT"), objectMenu21ConfirmFriendRequest);

        // フレンド申請許可リクエスト失敗
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_ACCEPT"), objectMenu22CannotFriend);

        // フレンド申請拒否確認
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_REJECT"),objectMenu23RejectFriendRequest);

        // フレンド申請画面
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_SEARCH_1"), objectMenu30FriendRequest);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_SEARCH_2"), objectMenu30FriendRequest);
        main.SetLabelText("Button_FriendRelease/Label", MasterDB.GetMessageButtonByCode("REQUEST_LIST"), objectMenu30FriendRequest);

        // フレンド申請確認
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_APPLY"), objectMenu31ApplyFriendRequest);
        main.SetLabelText("message_continue", MasterDB.GetMessageFriendByCode("CONFIRM_APPLY"), objectMenu31ApplyFriendRequest);

        // フレンド申請リクエスト失敗
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_APPLY"), objectMenu32CannotApplyFriendRequest);

        // フレンド申請状況確認
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_REQUEST_1"), objectMenu30FriendPendingList);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_REQUEST_2"), objectMenu30FriendPendingList);

        // フレンド申請キャンセル確認
        main.SetLabelText("atitle", MasterDB.GetMessageTitleByCode("FRIEND_CANCEL"), objectMenu31ApplyFriendRequestCancel);
        main.SetLabelText("message_continue", MasterDB.GetMessageFriendByCode("CONFIRM_CANCEL"), objectMenu31ApplyFriendRequestCancel);
        
        // プレイヤーID検索画面
        main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageFriendByCode("TITLE_ID_SEARCH_1"), objectMenu40SeachFriendID);
        main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageFriendByCode("TITLE_ID_SEARCH_1"), objectMenu40SeachFriendID);
        main.SetLabelText("atitle", MasterDB.GetMessageFriendByCode("USER_ID"), objectMenu40SeachFriendID);
        main.SetLabelText("message", MasterDB.GetMessageFriendByCode("ID_SEATCH"), objectMenu40SeachFriendID);
        // Same placeholder text that InitSeachFriendID sets again each time the search screen
        // opens.
        main.SetLabelText("Input/FriendID", MasterDB.GetMessageFriendByCode("DEFAULT_SEARCH_MESSAGE"), objectMenu40SeachFriendID);
    }

    /// <summary>
    /// Binds one cloned row to its entry: adds a PlayerBox when the clone lacks one, passes it the
    /// data and its card-detail tap, and removes any UIPanel component copied from the template.
    /// </summary>
    private void InitFriendParam(GameObject obj, WebUtil.FriendInfo info)
    {
        var playerbox = obj.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = obj.AddComponent<PlayerBox>();
        }

        playerbox.SetFriendInfo(info);
        playerbox.SetCardDetailEvent();

        UIPanel pl = obj.GetComponent<UIPanel>();
        if (pl != null)
        {
            Destroy(pl);
        }
    }

    /// <summary>
    /// Chooses the tap handler by list status: 1 opens delete or greet, 2 opens accept or reject, 3
    /// opens cancellation of a sent request, 4 opens the apply dialog. Other values leave the row
    /// without a handler; each handler receives the row object and reads its index from the name.
    /// </summary>
    private void InitFriendButton(GameObject obj, int status)
    {
        switch (status)
        {
            case 1:

                main.SetButtonMessage(obj, "InitConfirmDeleteFriend", gameObject);
                break;
            case 2:

                main.SetButtonMessage(obj, "InitConfirmFriendRequest", gameObject);
                break;
            case 3:

                main.SetButtonMessage(obj, "InitCancelRequestList", gameObject);
                break;
            case 4:

                main.SetButtonMessage(obj, "InitApplyFriendRequest", gameObject);
                break;
        }
    }
    
    // フレンドのソート表示
    private void InitSortButton(GameObject panel)
    {
        // Fills the sort popup of the given list panel and hooks it to OnButtonSort. It is rebuilt
        // each time a list screen opens, so sortList matches the panel now shown.
        GameObject popupObj = Util.Find(panel, "Panel(Sort)/Button_CardParameter");
        
        UIPopupList box = popupObj.GetComponent<UIPopupList>();
        if (box == null)
        {
            box = popupObj.AddComponent<UIPopupList>();
        }

        box.onSelectionChange = OnButtonSort;
        
        // A fresh list on each call; texts are added in SortParam order so the popup index and the
        // enum value agree.
        sortList = new List<string>();
        
        box.items.Clear();

        string mes = MasterDB.GetMessageFriendByCode("SORT_LV");
        sortList.Add(mes);
        box.items.Add(mes);
        
        mes = MasterDB.GetMessageFriendByCode("SORT_LOGIN");
        sortList.Add(mes);
        box.items.Add(mes);

        // The saved value indexes sortList directly, so it must be 0 or 1; with nothing saved it
        // falls back to Lv.
        int sortType = PlayerPrefsManager.GetInt("FriendSort",(int)SortParam.Lv);

        box.selection = sortList[sortType];
    }

    // フレンドのソートメニュー選択
    private void OnButtonSort(string item)
    {
        // Reorders the current list without contacting the server: the chosen text becomes its
        // index, is saved as FriendSort, and the rows are cleared and rebuilt from friendList.
        foreach (var obj in FriendListObject)
        {
            if( obj != null ) obj.transform.parent = null; // 1.11.0より前のNGUIバージョンでのメモリリーク防止
        }

        int status = buf_status;

        int index = 0;

        // Linear match against the popup texts; the SORT_LOGIN text, for example, stops at index
        // 1. Text matching nothing leaves index equal to sortList.Count, which is then reset to 0
        // (Lv).
        foreach (string mes in sortList)
        {
            if (item == mes)
            {
                break;
            }
            index++;
        }

        if (index >= sortList.Count)
        {
            index = 0;
        }

        PlayerPrefsManager.SetInt("FriendSort", index);

        // While a list is loading buf_status is 0, so both calls find no panel and return at once.
        FriendListClear(status);
        buildFriendList(status, index);
    }

    // フレンド画面TOP
    public void FriendTop()
    {
        // Switches to the top screen by showing its backdrop and menu and hiding the four list
        // screens and the search screen.
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectBackProfile.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu10FriendList.SetActive(false);
        objectMenu20PermissionFriendRequest.SetActive(false);
        objectMenu30FriendRequest.SetActive(false);
        objectMenu30FriendPendingList.SetActive(false);
        objectMenu40SeachFriendID.SetActive(false);
    }
    
    // ソートの並び替えなどでリフレッシュしたいときは呼ぶように
    public void rebuildFriendList() {
        // Reloads the list buf_status names, from the server or, for status 4, from the
        // recommendation request, through FriendList, which clears the old rows first and keeps
        // the current order through buf_sort.
        StartCoroutine(FriendList(this.buf_status));
    }
    

    //=========================================================
    // フレンドリスト

    // フレンド一覧メニュー選択
    private void InitFriendList()
    {
        // Opens the friend list: swaps backdrops, shows the counts, resets greet mode, wires back,
        // mode toggle and greet-all buttons, rebuilds the sort popup and starts loading status 1.
        objectBack00FriendTop.SetActive(false);
        objectBackFriend.SetActive(true);
        objectMenu00FriendTop.SetActive(false);
        objectMenu10FriendList.SetActive(true);

        // ここでLabelの設定
        var labelParent = Util.Find(objectMenu10FriendList, "FriendNum", false);
        if (labelParent != null)
        {
            // FriendNum is optional on each panel; when present it shows current friends, the
            // maximum allowed for the player's level in MasterDB, and the received-request count.
            main.SetLabelText("BG/Label1", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_COUNT"), labelParent);
            main.SetLabelText("BG/Label2", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_RECEIVE"), labelParent);

            // フレンド数
            int friendMax = MasterDB.GetUserLevelById(UserData.userData.info.user_level).friend_num;
            main.SetLabelText("LabelFriendNum1", UserData.userData.info.friend_num.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum2", friendMax.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum3", request_num.ToString(), labelParent);
        }

        // Every visit starts in greet mode, whatever mode was used last time.
        isGreet = true;

        GameObject ButtonBack = Util.Find(objectMenu10FriendList, "Button00_Back");
        main.SetButtonMessage(ButtonBack, "FriendListBack", gameObject);

        GameObject ChangeButton = Util.Find(objectMenu10FriendList, "Button_FriendRelease");
        main.SetButtonMessage(ChangeButton, "ChangeGreetFlag", gameObject);

        GameObject GreetAll = Util.Find(objectMenu10FriendList, "BtnCheerAll");
        GameObject greetAllOn = Util.Find(GreetAll, "On");
        main.SetButtonMessage(greetAllOn, "OnButtonGreetAll", gameObject);
        // buildFriendList later switches between the On and OFF children depending on whether any
        // friend is still ungreeted.
        GreetAll.SetActive(true);

        buf_status = 0;

        InitSortButton(objectMenu10FriendList);

        // From here the back button closes the friend list instead of the whole menu;
        // FriendListBack calls BackButtonController.Remove to undo this.
        BackButtonController.SetTarget(this.gameObject, "FriendListBack");

        StartCoroutine(FriendList(1));
    }

    // フレンド一覧
    private void FriendListBack()
    {
        // Returns to the top menu and undoes the back-button target set by InitFriendList.
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu10FriendList.SetActive(false);

        BackButtonController.Remove();
    }

    /// <summary>
    /// Toggles between greet and delete mode and redraws the row buttons; no server call is made.
    /// </summary>
    private void ChangeGreetFlag()
    {
        isGreet = !isGreet;

        SetGreetOrDelete();
    }

    /// <summary>
    /// Updates the toggle label and each row's buttons for the current mode. It walks
    /// FriendListObject and reads friendList by the same index, so it logs an error and stops when
    /// the counts differ, for example if friendList was reloaded but the rows were not rebuilt.
    /// </summary>
    private void SetGreetOrDelete()
    {
        int count = this.friendList.Count;
        int objs = this.FriendListObject.Count;
        if (count != objs)
        {
            DebugTool.LogError("フレンド数とオブジェクト数が一致しません。friendSize:" + count + " friendObjSize:" + objs);
            return;
        }

        var btnObj = Util.Find(objectMenu10FriendList, "Button_FriendRelease");

        var labelDelete = Util.Find(btnObj, "Label/LabelList");
        var labelCheer = Util.Find(btnObj, "Label/LabelCheer");
        // In greet mode the toggle shows the delete label, offering the switch to delete mode; in
        // delete mode it shows the greet label.
        labelDelete.SetActive(this.isGreet);
        labelCheer.SetActive(!this.isGreet);

        int i = 0;
        foreach (GameObject obj in this.FriendListObject)
        {
            var btnCheer = Util.Find(obj, "btn_txt/Cheer");
            var btnCheerOff = Util.Find(obj, "btn_txt/CheerOff");
            var btnDelete = Util.Find(obj, "btn_txt/FriendRelease");

            if (this.isGreet)
            {
                btnDelete.SetActive(false);
                WebUtil.FriendInfo info = this.friendList[i];
                // Cheer and CheerOff are exclusive: a friend already greeted shows only the
                // inactive CheerOff button.
                btnCheer.SetActive(!info.isGreeted);
                btnCheerOff.SetActive(info.isGreeted);
            }
            else
            {
                btnCheer.SetActive(false);
                btnCheerOff.SetActive(false);
                btnDelete.SetActive(true);
            }
            ++i;
        }
    }

    // フレンド解除確認メニュー選択
    private void InitConfirmDeleteFriend(GameObject obj)
    {
        // Handles a tap on a friend row. The name FriendItemNN maps back to friendList:
        // FriendItem03 gives Substring(10) = "03" and index 3. A name not starting with Friend
        // keeps the previous selectFriend.
        string objName = obj.name;

        if (objName.Substring(0, 6) == "Friend")
        {
            int num = int.Parse(objName.Substring("FriendItem".Length));
            selectFriend = friendList[num];
        }

        // In greet mode the tap sends a greeting instead, and a friend already greeted gets
        // neither a request nor a dialog.
        if (this.isGreet)
        {
            if (!selectFriend.isGreeted)
            {
                StartCoroutine(FriendGreeting(this.selectFriend.userId));
            }
            return;
        }

        // Delete mode opens the first of two confirmations; only the second one's Yes calls the
        // server.
        objectMenu11ConfirmDeleteFriend.SetActive(true);

        GameObject ButtonYes = Util.Find(objectMenu11ConfirmDeleteFriend, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "ConfirmDeleteFriendYes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("YES"), ButtonYes);

        GameObject ButtonBack = Util.Find(objectMenu11ConfirmDeleteFriend, "Button_Back");
        main.SetButtonMessage(ButtonBack, "ConfirmDeleteFriendBack", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("NO"), ButtonBack);

        var info = Util.Find(objectMenu11ConfirmDeleteFriend, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド解除確認：決定
    private void ConfirmDeleteFriendYes()
    {
        // 次の確認画面へ
        InitConfirmDeleteFriend2();
    }

    // フレンド解除確認：キャンセル
    private void ConfirmDeleteFriendBack()
    {
        objectMenu11ConfirmDeleteFriend.SetActive(false);
    }

    // フレンド解除確認(2)メニュー選択
    private void InitConfirmDeleteFriend2()
    {
        // Replaces the first confirmation with the second, showing the same selectFriend again.
        objectMenu11ConfirmDeleteFriend.SetActive(false);
        objectMenu11ConfirmDeleteFriend2.SetActive(true);

        GameObject ButtonYes = Util.Find(objectMenu11ConfirmDeleteFriend2, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "ConfirmDeleteFriend2Yes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("YES"), ButtonYes);

        GameObject ButtonBack = Util.Find(objectMenu11ConfirmDeleteFriend2, "Button_Back");
        main.SetButtonMessage(ButtonBack, "ConfirmDeleteFriend2Back", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("NO"), ButtonBack);

        var info = Util.Find(objectMenu11ConfirmDeleteFriend2, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド解除確認(2)：決定
    private void ConfirmDeleteFriend2Yes()
    {
        // selectFriend is read now and again when FriendDelete reports success, so it must not
        // change in between.
        objectMenu11ConfirmDeleteFriend2.SetActive(false);

        StartCoroutine(FriendDelete(selectFriend.userId));
    }

    // フレンド解除確認(2)：キャンセル
    private void ConfirmDeleteFriend2Back()
    {
        objectMenu11ConfirmDeleteFriend2.SetActive(false);
    }

    //=========================================================
    // フレンド申請許可

    // フレンド申請許可メニュー選択
    private void InitPermissionFriendRequest()
    {
        // Opens the received-request screen and loads status 2, which also refreshes request_num
        // from the server's result.
        objectBack00FriendTop.SetActive(false);
        objectBackFriend.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu20PermissionFriendRequest, "Button00_Back");
        main.SetButtonMessage(ButtonBack, "PermissionFriendRequestBack", gameObject);

        BackButtonController.SetTarget(this.gameObject, "PermissionFriendRequestBack");

        buf_status = 0;

        InitSortButton(objectMenu20PermissionFriendRequest);

        objectMenu00FriendTop.SetActive(false);
        objectMenu20PermissionFriendRequest.SetActive(true);

        // ここでLabelの設定
        var labelParent = Util.Find(objectMenu20PermissionFriendRequest, "FriendNum", false);
        if (labelParent != null)
        {
            main.SetLabelText("BG/Label1", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_COUNT"), labelParent);
            main.SetLabelText("BG/Label2", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_RECEIVE"), labelParent);

            // フレンド数
            int friendMax = MasterDB.GetUserLevelById(UserData.userData.info.user_level).friend_num;
            main.SetLabelText("LabelFriendNum1", UserData.userData.info.friend_num.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum2", friendMax.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum3", request_num.ToString(), labelParent);
        }
        StartCoroutine(FriendList(2));
    }

    // フレンド申許可戻る
    private void PermissionFriendRequestBack()
    {
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu20PermissionFriendRequest.SetActive(false);

        BackButtonController.Remove();
    }

    // フレンド申請許可確認項目選択
    private void InitConfirmFriendRequest(GameObject obj)
    {
        // Accept dialog for a received request with three choices: Back closes it, Yes accepts
        // through FriendResponse with answer 1, and No moves to the reject confirmation, which
        // reuses the selectFriend set here.
        objectMenu21ConfirmFriendRequest.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu21ConfirmFriendRequest, "Button_Back");
        main.SetButtonMessage(ButtonBack, "ConfirmFriendRequestBack", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("BACK"), ButtonBack);

        GameObject ButtonYes = Util.Find(objectMenu21ConfirmFriendRequest, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "ConfirmFriendRequestYes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("FRIEND_ACCEPT"), ButtonYes);

        GameObject ButtonNo = Util.Find(objectMenu21ConfirmFriendRequest, "Button_No");
        main.SetButtonMessage(ButtonNo, "InitRejectFriendRequest", gameObject);

        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("FRIEND_RELECT"), ButtonNo);

        // Same FriendItemNN name-to-index lookup as the other row handlers.
        string objName = obj.name;

        if (objName.Substring(0, 6) == "Friend")
        {
            int n = int.Parse(objName.Substring("FriendItem".Length));
            selectFriend = friendList[n];
        }

        var info = Util.Find(objectMenu21ConfirmFriendRequest, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド申請許可確認処理　はい
    private void ConfirmFriendRequestYes()
    {
        objectMenu21ConfirmFriendRequest.SetActive(false);

        // Answer 1 accepts; RejectFriendRequestYes sends 2 for a rejection.
        StartCoroutine(FriendResponse(selectFriend.userId, 1));
    }

    // フレンド申請許可確認処理　いいえ
    private void ConfirmFriendRequestBack()
    {
        objectMenu21ConfirmFriendRequest.SetActive(false);
    }

    // フレンド申請許可不可の警告
    private void InitCannotFriend(GameObject obj)
    {
        // Warning for a request that cannot be accepted; the row name selects the entry, whose
        // user name goes into the FAILED_ACCEPT message.
        objectMenu22CannotFriend.SetActive(true);

        GameObject ButtonOK = Util.Find(objectMenu22CannotFriend, "Button_Back");
        main.SetButtonMessage(ButtonOK, "CannotFriendBack", gameObject);
        main.SetLabelText("label",MasterDB.GetMessageButtonByCode("OK"), ButtonOK);

        string objName = obj.name;

        if (objName.Substring(0, 6) == "Friend")
        {
            int num = int.Parse(objName.Substring("FriendItem".Length));
            selectFriend = friendList[num];
        }

        main.SetLabelText("message_continue", string.Format(MasterDB.GetMessageFriendByCode("FAILED_ACCEPT"), selectFriend.userName), objectMenu22CannotFriend);

    }

    // フレンド申請許可不可の警告を閉じる
    private void CannotFriendBack()
    {
        objectMenu22CannotFriend.SetActive(false);
    }

    // フレンド申請リクエスト許可拒否メニュー選択
    private void InitRejectFriendRequest()
    {
        // Reached from the accept dialog's No button, so selectFriend is still the entry chosen
        // there; that dialog closes and the reject confirmation opens with the name in
        // CONFIRM_REJECT.
        objectMenu21ConfirmFriendRequest.SetActive(false);
        objectMenu23RejectFriendRequest.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu23RejectFriendRequest, "Button_Back");
        main.SetButtonMessage(ButtonBack, "RejectFriendRequestBack", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("BACK"), ButtonBack);

        GameObject ButtonYes = Util.Find(objectMenu23RejectFriendRequest, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "RejectFriendRequestYes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("FRIEND_RELECT"), ButtonYes);
        main.SetLabelText("message_continue", string.Format(MasterDB.GetMessageFriendByCode("CONFIRM_REJECT"), selectFriend.userName), objectMenu23RejectFriendRequest);

        var info = Util.Find(objectMenu23RejectFriendRequest, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド申請リクエスト許可拒絶　はい
    private void RejectFriendRequestYes()
    {
        objectMenu23RejectFriendRequest.SetActive(false);

        // Answer 2 makes FriendResponse show the REJECT message and leave the player's friend
        // count unchanged.
        StartCoroutine(FriendResponse(selectFriend.userId, 2));
    }

    // フレンド申請リクエスト許可拒絶　いいえ
    private void RejectFriendRequestBack()
    {
        objectMenu23RejectFriendRequest.SetActive(false);
    }




    //=========================================================
    // フレンド申請メニュー

    // フレンド申請メニュー選択
    private void InitFriendRequest()
    {
        // Opens the recommended-players screen (status 4), from which requests are sent; its
        // Button_FriendRelease opens the pending list of sent requests instead.
        objectBack00FriendTop.SetActive(false);
        objectBackFriend.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu30FriendRequest, "Button00_Back");
        main.SetButtonMessage(ButtonBack, "FriendRequestBack", gameObject);

        GameObject ButtonList = Util.Find(objectMenu30FriendRequest, "Button_FriendRelease");
        main.SetButtonMessage(ButtonList, "InitRequestList", gameObject);

        BackButtonController.SetTarget(this.gameObject, "FriendRequestBack");

        buf_status = 0;

        InitSortButton(objectMenu30FriendRequest);

        objectMenu00FriendTop.SetActive(false);
        objectMenu30FriendRequest.SetActive(true);

        // ここでLabelの設定
        var labelParent = Util.Find(objectMenu30FriendRequest, "FriendNum", false);
        if (labelParent != null)
        {
            main.SetLabelText("BG/Label1", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_COUNT"), labelParent);
            main.SetLabelText("BG/Label2", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_RECEIVE"), labelParent);

            // フレンド数
            int friendMax = MasterDB.GetUserLevelById(UserData.userData.info.user_level).friend_num;
            main.SetLabelText("LabelFriendNum1", UserData.userData.info.friend_num.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum2", friendMax.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum3", request_num.ToString(), labelParent);
        }

        StartCoroutine(FriendList(4));
    }

    // フレンド申請戻る
    private void FriendRequestBack()
    {
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu30FriendRequest.SetActive(false);

        BackButtonController.Remove();
    }

    // フレンド申請項目選択
    private void InitApplyFriendRequest(GameObject obj)
    {
        // Apply dialog for a recommended row; unlike most confirmations it also takes over the
        // back button, so ApplyFriendRequestBack both closes it and undoes that target.
        objectMenu31ApplyFriendRequest.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu31ApplyFriendRequest, "Button_Back");
        main.SetButtonMessage(ButtonBack, "ApplyFriendRequestBack", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("BACK"), ButtonBack);

        GameObject ButtonYes = Util.Find(objectMenu31ApplyFriendRequest, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "ApplyFriendRequestYes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("FRIEND_APPLY"), ButtonYes);

        BackButtonController.SetTarget(this.gameObject, "ApplyFriendRequestBack");

        string objName = obj.name;

        if (objName.Substring(0, 6) == "Friend")
        {
            int num = int.Parse(objName.Substring("FriendItem".Length));
            selectFriend = friendList[num];
        }

        var info = Util.Find(objectMenu31ApplyFriendRequest, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド申請確認処理　はい
    private void ApplyFriendRequestYes()
    {
        objectMenu31ApplyFriendRequest.SetActive(false);

        StartCoroutine(FriendRequest(selectFriend.userId));
    }

    // フレンド申請確認処理　いいえ
    private void ApplyFriendRequestBack()
    {
        objectMenu31ApplyFriendRequest.SetActive(false);
        BackButtonController.Remove();
    }

    // フレンド申請不可の警告
    private void InitCannotApplyFriendRequest()
    {
        // Warning that a request cannot be sent; with no row argument, selectFriend must already
        // hold the entry whose name fills FAILED_APPLY.
        objectMenu32CannotApplyFriendRequest.SetActive(true);

        GameObject ButtonOK = Util.Find(objectMenu32CannotApplyFriendRequest, "Button_Back");
        main.SetButtonMessage(ButtonOK, "CannotApplyFriendRequestBack", gameObject);
        main.SetLabelText("label",MasterDB.GetMessageButtonByCode("OK"), ButtonOK);

        BackButtonController.SetTarget(this.gameObject, "CannotApplyFriendRequestBack");

        main.SetLabelText("message_continue", string.Format(MasterDB.GetMessageFriendByCode("FAILED_APPLY"), selectFriend.userName), objectMenu32CannotApplyFriendRequest);

    }

    // フレンド申請不可の警告を閉じる
    private void CannotApplyFriendRequestBack()
    {
        objectMenu32CannotApplyFriendRequest.SetActive(false);
        BackButtonController.Remove();
    }

    // フレンド申請状況一覧
    private void InitRequestList()
    {
        // Opens the list of sent, still pending requests (status 3) in place of the request
        // screen; RequestListBack returns by running InitFriendRequest again, which reloads the
        // recommendations.
        objectMenu30FriendRequest.SetActive(false);

        GameObject ButtonBack = Util.Find(objectMenu30FriendPendingList, "Button00_Back");
        main.SetButtonMessage(ButtonBack, "RequestListBack", gameObject);

        BackButtonController.SetTarget(this.gameObject, "RequestListBack");

        buf_status = 0;

        InitSortButton(objectMenu30FriendPendingList);

        objectMenu30FriendPendingList.SetActive(true);

        // ここでLabelの設定
        var labelParent = Util.Find(objectMenu30FriendPendingList, "FriendNum", false);
        if (labelParent != null)
        {
            main.SetLabelText("BG/Label1", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_COUNT"), labelParent);
            main.SetLabelText("BG/Label2", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_RECEIVE"), labelParent);

            // フレンド数
            int friendMax = MasterDB.GetUserLevelById(UserData.userData.info.user_level).friend_num;
            main.SetLabelText("LabelFriendNum1", UserData.userData.info.friend_num.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum2", friendMax.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum3", request_num.ToString(), labelParent);
        }

        StartCoroutine(FriendList(3));
    }

    // フレンド申請リストの戻る
    private void RequestListBack()
    {
        objectMenu30FriendPendingList.SetActive(false);
        BackButtonController.Remove();
        InitFriendRequest();
    }

    // フレンド申請キャンセルメニュー選択
    private void InitCancelRequestList(GameObject obj)
    {
        // Confirmation for withdrawing a sent request; Yes starts FriendCancel for the selected
        // entry.
        objectMenu31ApplyFriendRequestCancel.SetActive(true);

        GameObject ButtonBack = Util.Find(objectMenu31ApplyFriendRequestCancel, "Button_Back");
        main.SetButtonMessage(ButtonBack, "CancelRequestListBack", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("BACK"), ButtonBack);

        GameObject ButtonYes = Util.Find(objectMenu31ApplyFriendRequestCancel, "Button_Yes");
        main.SetButtonMessage(ButtonYes, "CancelRequestListYes", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("YES"), ButtonYes);

        string objName = obj.name;

        if (objName.Substring(0, 6) == "Friend")
        {
            int num = int.Parse(objName.Substring("FriendItem".Length));
            selectFriend = friendList[num];
        }

        var info = Util.Find(objectMenu31ApplyFriendRequestCancel, "PlayerBoxInfoAll");
        var playerbox = info.GetComponent<PlayerBox>();

        if (playerbox == null)
        {
            playerbox = info.AddComponent<PlayerBox>();
        }
        playerbox.SetFriendInfo(selectFriend);
    }

    // フレンド申請リストのキャンセル　キャンセル　はい
    private void CancelRequestListYes()
    {
        objectMenu31ApplyFriendRequestCancel.SetActive(false);

        StartCoroutine(FriendCancel(selectFriend.userId));
    }

    // フレンド申請リストのキャンセル　キャンセル　いいえ
    private void CancelRequestListBack()
    {
        objectMenu31ApplyFriendRequestCancel.SetActive(false);
    }

    // フレンドIDサーチメニュー選択
    private void InitSeachFriendID()
    {
        // Opens the player-ID search: input limited on a numeric keyboard, the placeholder reset
        // in grey, and the player's own ID shown under MyID.
        objectBack00FriendTop.SetActive(false);
        objectBackFriend.SetActive(true);

        GameObject Input = Util.Find(objectMenu40SeachFriendID, "Input");

        // 検索文字の制限
        UIInput inputBox = Input.GetComponent<UIInput>();
        // Nine characters match the \d{9} check in SeachFriendIDGo.
        inputBox.maxChars = 9;
        inputBox.type = UIInput.KeyboardType.NumberPad;

        // コンポーネント初期化
        UILabel input = Util.Find(Input, "FriendID").GetComponent<UILabel>();
        input.text = MasterDB.GetMessageFriendByCode("DEFAULT_SEARCH_MESSAGE");
        input.color = new Color(0.5882353f, 0.5882353f, 0.5882353f, 1.0f);

        GameObject ButtonBack = Util.Find(objectMenu40SeachFriendID, "Button00_Back");
        main.SetButtonMessage(ButtonBack, "SeachFriendIDBack", gameObject);

        BackButtonController.SetTarget(this.gameObject, "SeachFriendIDBack");

        main.SetLabelText("MyID", string.Format("{0}", UserData.userData.info.user_id), objectMenu40SeachFriendID);

        GameObject ButtonSeach = Util.Find(objectMenu40SeachFriendID, "offset_button");
        main.SetButtonMessage(ButtonSeach, "SeachFriendIDGo", gameObject);
        main.SetLabelText("Label", MasterDB.GetMessageButtonByCode("FRIEND_SEARCH"), ButtonSeach);

        objectMenu00FriendTop.SetActive(false);
        objectMenu40SeachFriendID.SetActive(true);
    }

    // IDサーチ戻る
    private void SeachFriendIDBack()
    {
        objectBack00FriendTop.SetActive(true);
        objectBackFriend.SetActive(false);
        objectMenu00FriendTop.SetActive(true);
        objectMenu40SeachFriendID.SetActive(false);
        BackButtonController.Remove();
    }

    // IDサーチ実行
    private void SeachFriendIDGo()
    {
        GameObject input = Util.Find(objectMenu40SeachFriendID, "Input/FriendID");

        UILabel userID = input.GetComponent<UILabel>();

        int num = 0;

        // The pattern needs nine consecutive digits anywhere in the label text, which under the
        // nine-character limit means a nine-digit entry: 123456789 passes and is parsed, 12345
        // fails and shows FAILED_ID.
        Match match = Regex.Match(userID.text, @"\d{9}");

        if (match.Success)
        {
            // Nine digits are at most 999999999, which fits an int. If parsing fails or yields 0,
            // as for 000000000, num stays 0 and neither a search nor a message follows.
            int.TryParse(userID.text, out num);

            if (num > 0)
            {
                // The screen shown next depends on the friendStatus the server returns for this
                // ID.
                StartCoroutine(SearchFriend(num, 4));
            }
        }
        else
        {
            StartCoroutine(coShowDialog1(MasterDB.GetMessageFriendByCode("FAILED_ID"), MasterDB.GetMessageButtonByCode("ACCEPT")));
        }
    }

    // IDサーチ失敗
    private void InitFailureFind()
    {
        // Reuses the general friend dialog with the ID-search title; SearchFriend calls it when
        // the server returns no player.
        InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_ID_SEARCH"), MasterDB.GetMessageFriendByCode("FAILED_SEARCH"));
    }

    //==========================================================================
    // フレンド群
    //==========================================================================

    // フレンド申請
    private IEnumerator FriendRequest(int user_id)
    {
        // フレンド申請の送信
        WebFunc.FriendRequestA(user_id);

        // Polls once per frame until WebUtil reports the request finished; ResponseData then turns
        // the stored response into a result code, where 0 means success.
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);


        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            // Codes 700 to 799 show the WebFunc.GetError text in the friend dialog and end the
            // coroutine; 712 takes this branch, while 500 goes to the general error dialog below.
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_APPLY"), mes);
            yield break;
        }
        
        // Any other non-zero code opens the shared error dialog and waits until it closes.
        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        string fmt = MasterDB.GetMessageFriendByCode("APPLY");

        // The APPLY message gets the recipient's name at {0}.
        InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_APPLY"), string.Format(fmt, selectFriend.userName));

        // 送信したフレンドをリストから除く
        foreach (WebUtil.FriendInfo user in friendList)
        {
            // Removes the first entry with the same userId; the loop breaks right after Remove so
            // the enumeration does not continue over the changed list.
            if (user.userId == selectFriend.userId)
            {
                friendList.Remove(user);
                break;
            }
        }

        // Reloads whichever list buf_status names and redraws its rows.
        rebuildFriendList();

        WebUtil.SetWaitPanel(false);
    }

    // フレンド承認
    private IEnumerator FriendResponse(int user_id, int answer)
    {
        // フレンドの承認
        WebFunc.FriendResponseA(user_id, answer);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);

        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_ACCEPT"), mes);
            yield break;
        }


        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        // Answer 1 picks the ACCEPT text, any other value the REJECT text.
        string fmt = answer == 1 ? MasterDB.GetMessageFriendByCode("ACCEPT") : MasterDB.GetMessageFriendByCode("REJECT");

        InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_ACCEPT"), string.Format(fmt, selectFriend.userName));

        // 受付/拒否したフレンドをリストから除く
        foreach (WebUtil.FriendInfo user in friendList)
        {
            // On a match the received count drops by one and, for an accept, the player's own
            // friend count rises by one before the top-menu badge is updated; with no match
            // neither count changes.
            if (user.userId == selectFriend.userId)
            {
                friendList.Remove(user);
                
                request_num--;

                if( answer == 1 )
                {
                    UserData.userData.info.friend_num++;
                }

                SetRequestNum();

                break;
            }
        }

        rebuildFriendList();

        WebUtil.SetWaitPanel(false);
    }

    // フレンド申請のキャンセル
    private IEnumerator FriendCancel(int user_id)
    {
        // フレンド申請のキャンセル
        WebFunc.FriendCancelA(user_id);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);

        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_CANCEL"), mes);
            yield break;
        }


        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        string fmt = MasterDB.GetMessageFriendByCode("CANCEL");

        InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_CANCEL"), string.Format(fmt, selectFriend.userName));

        //申請を取り消したフレンドをリストから除く
        foreach (WebUtil.FriendInfo user in friendList)
        {
            // Same first-match removal as in FriendRequest.
            if (user.userId == selectFriend.userId)
            {
                friendList.Remove(user);
                break;
            }
        }

        rebuildFriendList();
        WebUtil.SetWaitPanel(false);
    }

    // フレンド解除
    private IEnumerator FriendDelete(int user_id)
    {
        // フレンドの削除
        WebFunc.FriendDeleteA(user_id);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);

        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_DELETE"), mes);
            yield break;
        }


        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        string fmt = MasterDB.GetMessageFriendByCode("DELETE");

        InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_DELETE"), string.Format(fmt, selectFriend.userName));

        //削除したフレンドをリストから除く
        foreach (WebUtil.FriendInfo user in friendList)
        {
            if (user.userId == selectFriend.userId)
            {
                friendList.Remove(user);
                break;
            }
        }

        rebuildFriendList();
        WebUtil.SetWaitPanel(false);
    }

    // フレンド一覧取得(status is 1:フレンド一覧 2:申請リスト 3:申請状況 4:推薦フレンド一覧)
    private IEnumerator FriendList(int status)
    {
        // Rows are destroyed before the request starts, so the panel shows no entries while
        // loading.
        FriendListClear(status);

        // 推奨フレンド
        if (4 <= status)
        {
            // 推奨フレンドリストを作る
            yield return StartCoroutine(RecommandFriendList());
            
        }
        else
        {
            // リストの取得
            Request.GetUserDataParams.friendListStatus = status;

            // Codes 4 and above took the recommendation path above; lower codes go to the server
            // as friendListStatus, and the result arrives in WebUtil.friendInfo.
            Request.GetUserData( new Type[] { Type.FriendList } );

            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            int code = WebUtil.ResponseData( Response.GetUserData );

            // A failed list load opens main's forced-to-title dialog; the rows cleared above stay
            // empty and buf_status keeps its old value.
            if (code != 0)
            {
                WebUtil.SetWaitPanel(false);
                main.SetForseMoveToTitleDialog();
                while (main.ErrorDialogState)
                {
                    yield return 0;
                }
                yield break;
            }

            // The list is replaced, not merged, so entries gone on the server disappear here too.
            friendList.Clear();

            foreach (WebUtil.FriendInfo info in WebUtil.friendInfo)
            {
                friendList.Add(info);
            }
        }

        // 申請リストを取得した場合はリクエスト数を保存する

        if (status == 2)
        {
            // The received-request count is the length of this list: 3 entries set request_num to
            // 3 and the badge to 3.
            request_num = WebUtil.friendInfo.Count;
            SetRequestNum();
        }

        // Set only after the data is in, so status-dependent actions work on the loaded list.
        buf_status = status;

        // After a failed recommendation request friendList still holds its previous contents, and
        // those are drawn here.
        buildFriendList(status, buf_sort);
        
        WebUtil.SetWaitPanel(false);
    }

    // フレンドにエールを送る
    private IEnumerator FriendGreeting(int user_id)
    {
        
        // エールの送信
        WebFunc.FriendGreetA(user_id);

        while (WebUtil.WaitCheck(true)) { yield return 0; }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);

        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_GREET"), mes);
            yield break;
        }


        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState) { yield return 0; }
            yield break;
        }

        // The single-greet dialog shows the fixed point labels set in SetCommonLabel; only its OK
        // button is wired here.
        objectMenu12Cheer.SetActive(true);

            GameObject ButtonOK = Util.Find(objectMenu12Cheer, "Button_Back");
            main.SetButtonMessage(ButtonOK, "OnButtonCloseCheer", gameObject);
            main.SetLabelText("label", MasterDB.GetMessageButtonByCode("OK"), ButtonOK);
        
        //エールを送ったフレンドの情報をチェック
        foreach (WebUtil.FriendInfo user in this.friendList)
        {
            // The flag is set locally so the row shows CheerOff and the greet-all button reflects
            // it at the next build.
            if (user.userId == selectFriend.userId)
            {
                user.isGreeted = true;
                break;
            }
        }

        rebuildFriendList();
        WebUtil.SetWaitPanel(false);
    }

    // エール ダイアログ終了
    private void OnButtonCloseCheer()
    {
            objectMenu12Cheer.SetActive(false);
    }

    // フレンドたち全員にエールを送る
    private void OnButtonGreetAll()
    {
        StartCoroutine(AllFriendGreeting());
    }

    private IEnumerator AllFriendGreeting()
    {
        // Turns the wait panel on before sending the greeting to all friends.
        WebUtil.SetWaitPanel(true);
        
        // 全員へのエールの送信
        WebFunc.AllFriendGreetA();

        while (WebUtil.WaitCheck(true)) { yield return 0; }
        int ret = WebUtil.ResponseData(WebUtil.GetFriendGreetAll);
        DebugTool.Log(ret);

        //エラー処理 
        if (ret >= 700 && ret < 800)
        {
            WebUtil.SetWaitPanel(false);
            string mes = WebFunc.GetError(ret);
            InitFriendDialog(MasterDB.GetMessageTitleByCode("FRIEND_GREET"), mes);
            yield break;
        }

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState) { yield return 0; }
            yield break;
        }

        // greetCount from the response sets the received points: 4 greetings with GREET_SP_SELF of
        // 2 show 8pt.
        int count = WebUtil.greetCount;

        main.SetLabelText("GetPtNum", string.Format("{0}pt", count * GREET_SP_SELF), objectMenu12CheerAll);

        objectMenu12CheerAll.SetActive(true);
        
        GameObject ButtonOK = Util.Find(objectMenu12CheerAll, "Button_Back");
        main.SetButtonMessage(ButtonOK, "OnButtonCloseCheerAll", gameObject);
        main.SetLabelText("label", MasterDB.GetMessageButtonByCode("OK"), ButtonOK);
        
        //エールを送ったフレンドの情報をチェック
        foreach (WebUtil.FriendInfo user in this.friendList)
        {
             // Every entry in the current list is marked as greeted.
             user.isGreeted = true;
        }

        rebuildFriendList();
        WebUtil.SetWaitPanel(false);
    }

    // フレンドエールをすべてにダイアログ終了
    private void OnButtonCloseCheerAll()
    {
        objectMenu12CheerAll.SetActive(false);
    }


    // リクエスト数の取得
    private IEnumerator GetRequestNum()
    {
        // Loads the received-request list (status 2) only to count it; friendList and the rows are
        // left alone. A failure opens the forced-to-title dialog as in FriendList.
        Request.GetUserDataParams.friendListStatus = 2;
        Request.GetUserData( new Type[] { Type.FriendList } );

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int code = WebUtil.ResponseData( Response.GetUserData );

        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetForseMoveToTitleDialog();
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        request_num = WebUtil.friendInfo.Count;
        SetRequestNum();

        // This path closes the wait panel through main instead of WebUtil.
        main.SetWaitPanel(false);
    }

    // メインメニューのフレンドリクエスト件数を変更
    private void SetRequestNum()
    {
        // The badge is hidden for zero or fewer requests, and its label is written only while it
        // is shown, so 3 shows "3".
        GameObject ButtonMenu = Util.Find(objectMenu00FriendTop, "NoticeFriendRequest");

        ButtonMenu.SetActive(request_num > 0);

        if (request_num > 0)
        {
            main.SetLabelText("NumRequest", string.Format("{0}", request_num), ButtonMenu);
        }
    }

    private IEnumerator RecommandFriendList()
    {
        // Requests the recommended players with the arguments as given. On success
        // WebUtil.scoutInfo replaces friendList; on failure the error dialog is shown and
        // friendList is left as it was for FriendList to draw.
        WebFunc.FriendScout(3, 0, 0);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetFriendScout);
        DebugTool.Log(ret);

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        friendList.Clear();
        foreach (WebUtil.FriendInfo user in WebUtil.scoutInfo)
        {
            friendList.Add(user);
        }
    }
	
    // フレンド検索
    private IEnumerator SearchFriend(int user_id, int type)
    {
        List<int> user_list = new List<int>();
        user_list.Add(user_id);

        // フレンドステータスの送信
        WebFunc.FriendSearchA(user_id);

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        // The result lands in WebUtil.searchInfo, where null means no player has that ID.
        int ret = WebUtil.ResponseData(WebUtil.GetFriendSearch);
        DebugTool.Log(ret);

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        // フレンドがいなかったら抜ける
        if (WebUtil.searchInfo == null)
        {
            DebugTool.LogError("No Search Friend");
            WebUtil.SetWaitPanel(false);
            InitFailureFind();
            yield break;
        }

        // friendStatus picks the reaction: 0 and 4 open the apply dialog for the found player, 1
        // to 3 show the ALREADY_FRIEND, ALREADY_REQUEST or ALREADY_RECEIVE message, and other
        // values only close the wait panel.
        switch (WebUtil.searchInfo.friendStatus)
        {
            // 検索項目
            case 0: // 未登録
            case 4: // IDサーチ
                
                objectMenu31ApplyFriendRequest.SetActive(true);

                GameObject ButtonBack = Util.Find(objectMenu31ApplyFriendRequest, "Button_Back");
                main.SetButtonMessage(ButtonBack, "ApplyFriendRequestBack", gameObject);
                GameObject ButtonYes = Util.Find(objectMenu31ApplyFriendRequest, "Button_Yes");
                main.SetButtonMessage(ButtonYes, "ApplyFriendRequestYes", gameObject);

                BackButtonController.SetTarget(this.gameObject, "ApplyFriendRequestBack");

                var info = Util.Find(objectMenu31ApplyFriendRequest, "PlayerBoxInfoAll");
                var playerbox = info.GetComponent<PlayerBox>();
                if (playerbox == null)
                {
                    playerbox = info.AddComponent<PlayerBox>();
                }
                // The found player becomes selectFriend so ApplyFriendRequestYes sends the request
                // to this ID.
                selectFriend = WebUtil.searchInfo;
                playerbox.SetFriendInfo(WebUtil.searchInfo);

                break;

            case 1: // 登録済み

                StartCoroutine(coShowDialog1(MasterDB.GetMessageFriendByCode("ALREADY_FRIEND"), MasterDB.GetMessageButtonByCode("ACCEPT")));
                break;

            case 2: // カレント申請済み

                StartCoroutine(coShowDialog1(MasterDB.GetMessageFriendByCode("ALREADY_REQUEST"), MasterDB.GetMessageButtonByCode("ACCEPT")));
                break;

            case 3: // カレント受信済み

                StartCoroutine(coShowDialog1(MasterDB.GetMessageFriendByCode("ALREADY_RECEIVE"), MasterDB.GetMessageButtonByCode("ACCEPT")));
                break;
        }

        WebUtil.SetWaitPanel(false);

    }

    // フレンドリストの表示
    private void buildFriendList(int status, int sort = (int)SortParam.Login)
    {
        // Draws friendList on the panel for status, with the same mapping as FriendListClear; an
        // unknown status only records the sort and returns. The default sort is Login, but
        // FriendList always passes buf_sort.
        GameObject Menu = null;
        buf_sort = sort;

        switch (status)
        {
            case 1: Menu = objectMenu10FriendList; break; // フレンド表示
            case 2: Menu = objectMenu20PermissionFriendRequest; break; // フレンド申請許可
            case 3: Menu = objectMenu30FriendPendingList; break; // フレンド申請状況
            case 4: Menu = objectMenu30FriendRequest; break; // フレンド申請
        }

        if (Menu == null)
        {
            return;
        }

        // Rows go under the panel's UITable, whose hidden PlayerBoxInfoAll child is the template
        // each row is cloned from.
        var FriendListParent = main.Find(Menu, "UITable");

        if (FriendListParent)
        {
            var friendObj = main.Find(FriendListParent, "PlayerBoxInfoAll");

            // ソートの並び替え
            if ((int)SortParam.Lv == sort)
            {
                // Highest level first: b minus a is negative when a has the higher level, which
                // puts a earlier, so levels 12 and 30 sort as 30, 12.
                friendList.Sort((WebUtil.FriendInfo a, WebUtil.FriendInfo b) => { return b.userLevel - a.userLevel; });
            }
            else
            {
                friendList.Sort((WebUtil.FriendInfo a, WebUtil.FriendInfo b) =>
                {
                    // Descending lastPlayTime, so the largest value comes first.
                    return b.lastPlayTime.CompareTo(a.lastPlayTime);
                });
            }

            int i = 0;

            foreach (WebUtil.FriendInfo info in friendList)
            {
                GameObject build = Instantiate(friendObj) as GameObject;
                build.SetActive(true);
                InitFriendParam(build, info);
                InitFriendButton(build, status);

                // The two-digit index name is what the row tap handlers parse back: index 7
                // becomes FriendItem07, and from 100 on three digits appear, which int.Parse still
                // reads.
                build.name = string.Format("FriendItem{0:00}", i);
                build.transform.parent = FriendListParent.transform;
                // Scale is reset to 1 and z is taken from the template, while x and y are left for
                // the table reposition below.
                build.transform.localScale = new Vector3(1f, 1f, 1f);

                build.transform.localPosition = new Vector3(build.transform.localPosition.x, build.transform.localPosition.y, friendObj.transform.localPosition.z);
                FriendListObject.Add(build);

                ++i;
            }

            // Only the friend list has greet and delete buttons to set.
            if (status == 1)
            {
                SetGreetOrDelete();
            }

            main.SetTableReposition(FriendListParent);
        }

        // リクエスト数を表示する
        var labelParent = Util.Find(Menu, "FriendNum", false);
        if (labelParent != null)
        {
            main.SetLabelText("BG/Label1", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_COUNT"), labelParent);
            main.SetLabelText("BG/Label2", MasterMessage.GetMessage(MasterMessage.Situation.Friend, "FRIEND_RECEIVE"), labelParent);

            // フレンド数
            int friendMax = MasterDB.GetUserLevelById(UserData.userData.info.user_level).friend_num;
            main.SetLabelText("LabelFriendNum1", UserData.userData.info.friend_num.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum2", friendMax.ToString(), labelParent);
            main.SetLabelText("LabelFriendNum3", request_num.ToString(), labelParent);
        }

        // 全員にエールが飛んでたら"エール送り信"ボタンを消す
        var obj_cheerAll = Util.Find(Menu, "BtnCheerAll", false);
        // On stays visible while at least one entry is ungreeted; with no entries, or all greeted,
        // OFF is shown instead.
        if (obj_cheerAll != null)
        {
            bool cheerAll = true;

            foreach (WebUtil.FriendInfo info in friendList)
            {
                if (!info.isGreeted)
                {
                    cheerAll = false;
                    break;
                }
            }
            var objOn = Util.Find(obj_cheerAll, "On");
            var objOff = Util.Find(obj_cheerAll, "OFF");

            objOn.SetActive(!cheerAll);
            objOff.SetActive(cheerAll);
        }
    }

    //=====================================================================
    // イベントアクション

    // フレンド一覧から選択
    private void OnButtonFriendList(GameObject obj)
    {
        // The tapped button sits three levels below its row, so its great-grandparent carries the
        // FriendItemNN name; that entry becomes selectFriend and is searched again with buf_status
        // as the type.
        string objName = obj.transform.parent.parent.parent.name;

        int num = int.Parse(objName.Substring("FriendItem".Length));
        WebUtil.FriendInfo info = friendList[num];

        selectFriend = info;

        StartCoroutine(SearchFriend(info.userId, buf_status));
    }

    // フレンドリストのクリア
    public void FriendListClear(int status)
    {
        // Maps the status to its panel as buildFriendList does; for 0 or unknown codes nothing is
        // cleared, not even FriendListObject.
        GameObject Menu = null;

        switch (status)
        {
            case 1: Menu = objectMenu10FriendList; break; // フレンド表示
            case 2: Menu = objectMenu20PermissionFriendRequest; break; // フレンド申請許可
            case 3: Menu = objectMenu30FriendPendingList; break; // フレンド申請状況
            case 4: Menu = objectMenu30FriendRequest; break; // フレンド申請
        }

        if (Menu == null)
        {
            return;
        }

        var playerBoxInfoAll = main.Find(Menu, "PlayerBoxInfoAll");

        // The template is hidden so only clones show; buildFriendList activates each clone itself.
        playerBoxInfoAll.SetActive(false);

        foreach( var obj in FriendListObject ) {
            // Deactivated first because Destroy takes effect at the end of the frame, and the row
            // would still be drawn until then.
            obj.SetActive( false );
            Destroy( obj );
        }

        FriendListObject.Clear();
    }

    private IEnumerator ShopExtraFriend()
    {
        // Sends the shop purchase, then reloads the player's own data and currency list and
        // refreshes the status display through main.StatusUpdate. A failed purchase shows the
        // error dialog; a failed reload opens the forced-to-title dialog.
        WebFunc.ShopExtraFriendA();
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(WebUtil.GetComData);
        DebugTool.Log(ret);

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        // すべてのユーザー情報をチェック
        Request.GetUserData( new Type[] { Type.Self, Type.CurrencyList } );

        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int code = WebUtil.ResponseData( Response.GetUserData );

        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetForseMoveToTitleDialog();
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        main.StatusUpdate(true);

        WebUtil.SetWaitPanel(false);
    }

    //=========================================================
    // フレンドダイアログ

    // フレンドダイアログ共通
    private void InitFriendDialog(string title, string message)
    {
        // Opens the cloned dialog with a title and message; its single button calls OnFriendDialog
        // to hide it again, and a second call while it is open only replaces the texts.
        objectMenu41FriendDialog.SetActive(true);

        main.SetLabelText("atitle", title, objectMenu41FriendDialog);
        main.SetLabelText("message_continue", message, objectMenu41FriendDialog);

        GameObject ButtonBack = Util.Find(objectMenu41FriendDialog, "Button_Back");
        main.SetButtonMessage(ButtonBack, "OnFriendDialog", gameObject);
    }

    private IEnumerator coShowDialog1(string text, string button)
    {
        // Shows a one-button dialog under the DialogCamera object, waits each frame until a button
        // is chosen, then destroys it.
        var dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera"));
        dialog.messageText = text;
        dialog.SetButtonText(button);
        while (dialog.selectedButton == DialogPanel1.Button.NONE) yield return 0;
        Destroy(dialog.gameObject);
    }


    // フレンドダイアログ
    private void OnFriendDialog()
    {
        objectMenu41FriendDialog.SetActive(false);
    }


    //=========================================================
    // メニュー終了時は全て破棄

    // メニューを抜ける時はオブジェクトをすべて破棄

    // メニュー共通
    private void EndMenu()
    {
        // Tear-down: each Destroy takes effect at the end of the frame, and the object carrying
        // this component goes last.
        Destroy(objectBack00FriendTop);
        Destroy(objectBackFriend);
        Destroy(objectBackProfile);
        Destroy(objectMenu00FriendTop);
        Destroy(objectMenu10FriendList);
        Destroy(objectMenu11ConfirmDeleteFriend);
        Destroy(objectMenu20PermissionFriendRequest);
        Destroy(objectMenu21ConfirmFriendRequest);
        Destroy(objectMenu22CannotFriend);
        Destroy(objectMenu23RejectFriendRequest);
        Destroy(objectMenu30FriendRequest);
        Destroy(objectMenu30FriendPendingList);
        Destroy(objectMenu31ApplyFriendRequest);
        Destroy(objectMenu32CannotApplyFriendRequest);
        Destroy(objectMenu40SeachFriendID);
        Destroy(objectMenu41FailureFind);
        Destroy(objectMenu41FriendDialog);
        Destroy(gameObject);
    }
}
