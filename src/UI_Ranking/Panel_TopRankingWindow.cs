/*
 * Drives a ranking list screen. On each enable it asks the server which ranking terms are open,
 * adds one tab per open term and selects the first one. Each tab and side button sets the
 * rankingTermType and rankingGroupType fields, then fetches the list for that pair and rebuilds
 * the rows. Tapping a row opens the detail panel with the entry whose sequence number is stored in
 * the row's name. Tabs are cleared on disable and rebuilt on enable, so they never pile up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs.Api;
using Sollavo.Lib;
using Sollavo.Lib.Web.Api.Ranking;

public class PanelRankingTop : MonoBehaviour
{
    GameObject objTabBar;
    TabBar tabBar;
    RankingTermType rankingTermType;
    RankingGroupType rankingGroupType;

    /// <summary>
    /// Write-only property: it stores nothing and only pushes the text into the title label.
    /// </summary>
    public string rankingGroupName {
        set {
            main.SetLabelText("RankingTitle/Label", value, gameObject);
        }
    }

    void Awake()
    {
        main.SetLabelText("aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_TOP_TITLE"), gameObject);
        main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_TOP_SUB_TITLE"), gameObject);

        // The back button sends OnButtonRankingBack to MainObject, which is looked up under the
        // parent of the 2D UI root.
        GameObject objectMainObject = Util.Find(main.objectUIRoot2D.transform.parent.gameObject, "MainObject", true);
        main.SetButtonMessage(Util.Find(gameObject, "Button_Back/Background", true), "OnButtonRankingBack", objectMainObject);

        InitializeSideButtonLeft();
        InitializeSideButtonRight();

        objTabBar = Util.Find(gameObject, "PanelTab/TabBar", true);
        tabBar = Util.GetComponent<TabBar>(objTabBar, true);
        // The tab bar starts empty so that the tabs added by the first OnEnable are the only ones.
        tabBar.scroll = false;
        tabBar.Clear();
    }
    
    void Update() {
    }

    void OnEnable()
    {
        // Runs the whole term request each time the panel is shown, so the tabs follow the
        // server's current term list.
        Initialize();
        BackButtonController.SetTarget(main.objectMainObject, "OnButtonRankingBack");
    }

    void OnDisable() {
        BackButtonController.Remove();
        // This clear pairs with the rebuild in OnEnable. Without it, each show would add another
        // set of tabs.
        tabBar.Clear();
    }

    public void Initialize()
    {
        InitializeTabBar();
        InitializeEventLink();
    }

    /// <summary>
    /// Polls every frame while WebUtil.WaitCheck(true) holds, then reads the response. On a nonzero
    /// code it hides the wait panel, waits until the error dialog closes and stops without calling
    /// callback, so no tabs are built.
    /// </summary>
    IEnumerator CoGetRankingTermType( Action callback )
    {
        Request.RankingTermList();
        while (WebUtil.WaitCheck(true)) yield return 0;
        int code = WebUtil.ResponseData( Response.GetRankingTermList );
        if( code != 0 ){
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState) yield return 0;
            yield break;
        }

        callback();
    }

    void InitializeTabBar()
    {
        StartCoroutine(CoGetRankingTermType( ()=>{

            // Indexes 0, 1 and 2 are read as the daily, weekly and event flags, so the list needs
            // at least three entries.
            bool isDaily = Response.rankingTermList[0];
            bool isWeekly = Response.rankingTermList[1];
            bool isEvent = Response.rankingTermList[2];

            // firstTab keeps the first tab added, in daily, weekly, event order. With only weekly
            // and event open, the weekly tab is selected.
            GameObject firstTab = null;
            if( isDaily ){
                firstTab = tabBar.AddTab("Tab:0001", 1, Ranking.RankingTermTypeToString(RankingTermType.DAILY), OnSelectDailyTab);
            }
            if( isWeekly ){
                GameObject tmp = tabBar.AddTab("Tab:0002", 1, Ranking.RankingTermTypeToString(RankingTermType.WEEKLY), OnSelectWeeklyTab);
                if( firstTab == null ) firstTab = tmp;
            }
            if( isEvent ){
                GameObject tmp = tabBar.AddTab("Tab:0003", 2, Ranking.RankingTermTypeToString(RankingTermType.EVENT), OnSelectEventTab);
                if( firstTab == null ) firstTab = tmp;
            }

            // Sending OnSelectTab runs that tab's handler, which loads the list. If no term is
            // open, nothing is selected and the rows are left as they were.
            if( firstTab != null ){
                firstTab.SendMessage("OnSelectTab");
            }

            WebUtil.SetWaitPanel(false);
        }));
    }

    void InitializeEventLink()
    {
    }

    void InitializeSideButtonLeft()
    {
        GameObject objSide = Util.Find(gameObject, "btnSideL", true);
        main.SetButtonMessage(objSide, "OnButtonLeft", gameObject);
    }

    void InitializeSideButtonRight()
    {
        GameObject objSide = Util.Find(gameObject, "btnSideR", true);
        main.SetButtonMessage(objSide, "OnButtonRight", gameObject);
    }

    /// <summary>
    /// Every tab handler resets the group to RIVAL, so changing the term always starts from that
    /// group.
    /// </summary>
    public void OnSelectDailyTab()
    {
        rankingTermType = RankingTermType.DAILY;
        rankingGroupType = RankingGroupType.RIVAL;
        rankingGroupName = Ranking.RankingGroupTypeToString(rankingGroupType);

        RefreshRankingItems();
    }

    public void OnSelectWeeklyTab()
    {
        rankingTermType = RankingTermType.WEEKLY;
        rankingGroupType = RankingGroupType.RIVAL;
        rankingGroupName = Ranking.RankingGroupTypeToString(rankingGroupType);

        RefreshRankingItems();
    }

    public void OnSelectEventTab()
    {
        rankingTermType = RankingTermType.EVENT;
        rankingGroupType = RankingGroupType.RIVAL;
        rankingGroupName = Ranking.RankingGroupTypeToString(rankingGroupType);

        RefreshRankingItems();
    }

    public void OnButtonLeft()
    {
        // Steps the group down by one. A result at or below NONE wraps to ALL, and landing on
        // FACEBOOK is replaced by RIVAL, so FACEBOOK is never requested from here.
        rankingGroupType -= 1;
        if( rankingGroupType <= RankingGroupType.NONE ){
            rankingGroupType = RankingGroupType.ALL;
        }
        if( rankingGroupType == RankingGroupType.FACEBOOK ){
            rankingGroupType = RankingGroupType.RIVAL;
        }
        rankingGroupName = Ranking.RankingGroupTypeToString(rankingGroupType);

        RefreshRankingItems();
    }

    public void OnButtonRight()
    {
        // Steps the group up by one. Reaching COUNT or beyond wraps to RIVAL, and landing on
        // FACEBOOK jumps to ZIP.
        rankingGroupType += 1;
        if( RankingGroupType.COUNT <= rankingGroupType ){
            rankingGroupType = RankingGroupType.RIVAL;
        }
        if( rankingGroupType == RankingGroupType.FACEBOOK ){
            rankingGroupType = RankingGroupType.ZIP;
        }
        rankingGroupName = Ranking.RankingGroupTypeToString(rankingGroupType);

        RefreshRankingItems();
    }

    public void OnSelectRankingItem( GameObject rankingItem )
    {
        // The parent's name is expected to be the row name built by AddRankingItem,
        // "Item:NNNN:seq". For "Item:0003:57" the split gives 57 as index.
        string itemName = rankingItem.transform.parent.gameObject.name;
        string[] splits = itemName.Split(':');
        int index = int.Parse(splits[2]);

        GameObject obj = Util.Find(main.objectUIRoot2D, "Panel(RankingDetail)", true);
        PanelRankingDetail panel = Util.GetComponent<PanelRankingDetail>(obj, true);

        // objの設定を変更するとawake()が発生する
        obj.SetActive(true);

        // A linear search by rankingSeq. If nothing matches, null is passed on to the detail
        // panel.
        Ranking rankingInfo = null;
        foreach( Ranking info in Response.rankingList ){
            if( info.rankingSeq == index ){
                rankingInfo = info;
                break;
            }
        }

        // Initialize runs one frame later, after the activation above has had its frame.
        Delay( ()=>{
            panel.Initialize(rankingInfo);
        });
    }

    void RefreshRankingItems()
    {
        // The scroll and rows are reset before the request, so old rows are not shown while the
        // new list loads.
        ScrollTop();
        ClearRankingItems();

        StartCoroutine(CoRefreshRankingItems());
    }

    IEnumerator CoRefreshRankingItems()
    {
        Request.RankingRankingList(rankingTermType,rankingGroupType);
        while (WebUtil.WaitCheck(true)) yield return 0;
        // Uses the same error path as CoGetRankingTermType and leaves the list empty.
        int code = WebUtil.ResponseData(Response.GetRankingList);
        if( code != 0 ){
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState) yield return 0;
            yield break;
        }
        
        // An empty list shows the placeholder label instead of rows.
        if( Response.rankingList.Count <= 0 ){
            ExistsRankingItems(false);
            WebUtil.SetWaitPanel(false);
            yield break;
        }else{
            ExistsRankingItems(true);
        }

        int index = 0;
        foreach( Ranking rankingInfo in Response.rankingList ){
            // The pre-increment numbers rows from 1 with four digits, so the first row is
            // "Item:0001" before the sequence number is appended.
            AddRankingItem(string.Format("Item:{0:D4}",++index), rankingInfo);
        }

        WebUtil.SetWaitPanel(false);
    }

    /// <summary>
    /// Clones the hidden ItemBase template into Grid, copies its local transform and fills the
    /// labels. It also makes the clone send OnSelectRankingItem back to this panel.
    /// </summary>
    GameObject AddRankingItem(string name, Ranking rankingInfo)
    {
        // Bind
        GameObject objScrollList = Util.Find(gameObject, "ScrollList", true);
        GameObject objGrid = Util.Find(objScrollList, "Grid", true);
        GameObject objBase = Util.Find(objScrollList, "ItemBase", true);

        // Create Clone
        GameObject obj = Instantiate(objBase) as GameObject;

        Util.AddChildNormal(objGrid, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        // Name
        obj.name = string.Format("{0}:{1}", name, rankingInfo.rankingSeq);
        
        // Type
        if( rankingInfo.isSpecial ){
            Util.Find(obj, "Special", true).SetActive(true);
        }else{
            Util.Find(obj, "Normal", true).SetActive(true);
        }

        // Name
        main.SetLabelText("Label01", rankingInfo.rankingName, obj);

        // Duration
        main.SetLabelText("Label02", 
                     string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_TOP_TERM"), 
                                               rankingInfo.rankingBegin.Month,
                                               rankingInfo.rankingBegin.Day,
                                               rankingInfo.rankingBegin.Hour,
                                               rankingInfo.rankingBegin.Minute,
                                               rankingInfo.rankingEnd.Month,
                                               rankingInfo.rankingEnd.Day,
                                               rankingInfo.rankingEnd.Hour,
                                               rankingInfo.rankingEnd.Minute),
                     obj);

        // Rank
        if( 0 < rankingInfo.rank && rankingInfo.rank < 999999 ){
            // Only ranks strictly between 0 and 999999 come here. A rank of 0 or 999999 takes the
            // other branch, which hides the number and shows the no-entry text.
            Util.Find(obj, "Label03", true).SetActive(true);
            main.SetLabelText("Label03", rankingInfo.rank.ToString(), obj);

            main.SetLabelText("LabelPlace", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANK_UNIT"), obj);
        }else{
            // 圏外
            Util.Find(obj, "Label03", true).SetActive(false);
            main.SetLabelText("LabelPlace", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_NO_ENTRY"), obj);
        }

        // Message
        main.SetButtonMessage(obj, "OnSelectRankingItem", gameObject);

        // Active
        obj.SetActive(true);

        // Grid Refresh
        GameObject gridObj = Util.Find(objScrollList, "Grid", true);
        // The grid is repositioned after every added row, so a list of N rows repositions N times.
        Util.GetComponent<UIGrid>(gridObj, true).Reposition();
        
        return obj;
    }

    void RemoveRankingItem(GameObject rankingItem)
    {
        GameObject.Destroy(rankingItem);
    }

    void ClearRankingItems()
    {
        GameObject objScrollList = Util.Find(gameObject, "ScrollList", true);
        GameObject objGrid = Util.Find(objScrollList, "Grid", true);

        // Every child of Grid is destroyed, while the ItemBase template sits beside Grid and is
        // kept.
        foreach( GameObject obj in Util.GetAllChild(objGrid) ){
            RemoveRankingItem(obj);
        }
    }

    void ScrollTop()
    {
        GameObject objScroll = Util.Find(gameObject, "UIPanel (Scroll Bar)", true);
        UIScrollBar scrollBar = Util.GetComponent<UIScrollBar>(objScroll, true);
        // A value of 0 puts the bar at its start.
        scrollBar.scrollValue = 0.0f;
    }

    void ExistsRankingItems( bool exists )
    {
        // This label is the no-data message, shown only when there are no rows.
        GameObject obj = Util.Find(gameObject, "Label", true);
        obj.SetActive(!exists);
    }

    /// <summary>
    /// Defers action by one frame through CoDelay, which yields once before calling it.
    /// </summary>
    public void Delay( Action action )
    {
        StartCoroutine(CoDelay(action));
    }

    public IEnumerator CoDelay( Action action )
    {
        yield return 0;
        action();
    }
}
