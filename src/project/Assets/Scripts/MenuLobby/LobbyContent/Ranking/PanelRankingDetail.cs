/*
 * Shows a scrolling list of ranking rows fetched from the server, pages through it as the user
 * scrolls, and can jump to the player's own rank. Initialize or InitializeForNotify starts a
 * coroutine that requests ranking data and waits for the reply. The coroutine then fills a pool of
 * 30 row objects cloned from the ItemBase template and sets the scroll position. Update watches
 * the scrollbar and loads the previous or next page when it reaches an end, and isLoadNow blocks
 * new loads while a coroutine runs. Rows are filled from the shared Response.rankingPlayerList,
 * which ClearRankItems resets together with the max page count.
 */
using UnityEngine;
using System.Collections;
using Sollavo.Lib.Web.Api.Ranking;

public class PanelRankingDetail : MonoBehaviour
{
    /// <summary>
    /// The row pool holds ITEM_NUM_PER_PAGE * PAGE_NUM_PER_LOAD = 30 slots, refilled on every load.
    /// </summary>
    private const int ITEM_NUM_PER_PAGE = 10;
    private const int PAGE_NUM_PER_LOAD = 3;

    /// <summary>
    /// Selects the header setup and scroll adjustment that CoLoadRankItems applies;
    /// InitializeForNotify uses its own coroutine rather than a value here.
    /// </summary>
    enum LoadRankItemFor
    {
        INITIALIZE,
        NEXT,
        PREV,
        SELF,
        NOTIFY
    }

    // --------------------------------------------
    // membership data
    private GameObject objUIScrollBar;
    /// <summary>
    /// True from the moment a load is requested until its coroutine ends or fails, so a scrollbar
    /// resting at an end does not start a request every frame.
    /// </summary>
    private bool isLoadNow = false;
    private Ranking rankingInfo_;
    /// <summary>
    /// Page number sent with the rank-list request: 1 after Initialize, moved by one on PREV or
    /// NEXT, and set to the player's page on SELF.
    /// </summary>
    private int page_;
    public Ranking rankingInfo { get { return rankingInfo_; } set { rankingInfo_ = value; } }
    public int page { get { return page_; } set { page_ = value; } }

    /// <summary>
    /// Counts the active children of the row table; unfilled rows are deactivated, so this is the
    /// number of rows shown and the divisor for the scroll offsets in CoLoadRankItems.
    /// </summary>
    public int rankItemNum
    {
        get
        {
            GameObject rSL = Util.Find(gameObject, "ScrollListRanking", true);
            GameObject rUT = Util.Find(rSL, "UITable", true);
            GameObject[] rankItem = Util.GetAllChild(rUT);
            int count = 0;

            foreach (GameObject key in rankItem)
            {
                if (key.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
    }
    // --------------------------------------------


    void Awake()
    {
        // アップデートスクロールバー
        objUIScrollBar = Util.Find(gameObject, "UIPanel (Scroll Bar)", true);

        // 自分の順位に移動ボタン
        main.SetButtonMessage(Util.Find(gameObject, "button_2near", true), "OnButtonSelf", gameObject);

        // 報酬を見るボタン
        main.SetButtonMessage(Util.Find(gameObject, "button_1reward", true), "OnButtonReward", gameObject);

        // 戻るボタン
        main.SetButtonMessage(Util.Find(gameObject, "Button_Back", true), "OnButtonBack", gameObject);

        // ランキングアイテムクリア
        ClearRankItems();
    }

    /// <summary>
    /// Polls the scrollbar each frame, treating exactly 0 as the top edge and 1 as the bottom edge;
    /// once the first check starts a load, isLoadNow makes the second one skip in the same frame.
    /// </summary>
    void Update()
    {
        // スクロールバーの取得
        UIScrollBar rUIScrollBar = Util.GetComponent<UIScrollBar>(objUIScrollBar, true);

        // 最も上にスクロールしていて読み込み中じゃなかったら
        if (!isLoadNow && rUIScrollBar.scrollValue == 0)
        {
            LoadPrevPage();
        }

        // 最も下にスクロールしていて読み込み中じゃなかったら
        if (!isLoadNow && rUIScrollBar.scrollValue == 1)
        {
            LoadNextPage();
        }
    }

    void OnEnable()
    {
        BackButtonController.SetTarget(gameObject, "OnButtonBack");
    }

    void OnDisable()
    {
        BackButtonController.Remove();
    }

    // 表示初期化
    public void Initialize(Ranking rankingInfo)
    {
        // When given the ranking already shown (compared with ==), the current rows are kept;
        // ClearRankItems nulls rankingInfo, so after Back the same ranking loads again.
        if (this.rankingInfo == rankingInfo)
        {
            return;
        }

        // ランキング情報を登録
        this.rankingInfo = rankingInfo;

        // Set before the coroutine starts, so Update cannot trigger a page load while the first
        // page is still loading.
        isLoadNow = true;
        page = 1;

        // 実行
        StartCoroutine(CoLoadRankItems(LoadRankItemFor.INITIALIZE));
    }

    /// <summary>
    /// Opens a ranking from a notification with only its sequence number and name; rankingInfo is
    /// not set on this path.
    /// </summary>
    public void InitializeForNotify(int seq, string ranking_name)
    {
        isLoadNow = true;
        page = 1;

        // 実行
        StartCoroutine(CoLoadRankItemsForNotify(seq, ranking_name));
    }

    public void LoadPrevPage()
    {
        // Moves back only when page is 3 or more: page 3 goes to 2, while pages 1 and 2 stay put.
        if (page - 2 < 1)
        {
            return;
        }

        isLoadNow = true;
        page--;

        StartCoroutine(CoLoadRankItems(LoadRankItemFor.PREV));
    }

    public void LoadNextPage()
    {
        // Moves forward only while page + 2 is within rankingPlayerListMaxPage; with a max of 5,
        // page 3 goes to 4 but page 4 stays.
        if (Response.rankingPlayerListMaxPage < page + 2)
        {
            return;
        }

        isLoadNow = true;
        page++;

        StartCoroutine(CoLoadRankItems(LoadRankItemFor.NEXT));
    }

    public void LoadSelfPage()
    {
        isLoadNow = true;
        // Integer division gives the page that holds the rank: rank 25 gives 24 / 10 + 1 = 3, rank
        // 10 gives page 1 and rank 11 gives page 2.
        page = (rankingInfo.rank - 1) / ITEM_NUM_PER_PAGE + 1;

        StartCoroutine(CoLoadRankItems(LoadRankItemFor.SELF));
    }

    public void OnButtonSelf()
    {
        // Ranks from 1 to 999998 are scrolled to; 0, negative values and 999999 or more open the
        // out-of-range panel instead, while this panel stays open underneath.
        if (0 < rankingInfo.rank && rankingInfo.rank < 999999)
        {
            LoadSelfPage();
        }
        else
        {
            //ランキング圏外パネル表示
            GameObject objParent = gameObject.transform.parent.gameObject;
            GameObject objPanelRankingOutsideRange = Util.Find(objParent, "Panel(RankingOutsideRange)", true);
            PanelRankingOutsideRange panelRankingOutsideRange = Util.GetComponent<PanelRankingOutsideRange>(objPanelRankingOutsideRange, true);
            objPanelRankingOutsideRange.SetActive(true);
            panelRankingOutsideRange.Initialize(rankingInfo, "Detail");
        }
    }

    //報酬パネル表示
    public void OnButtonReward()
    {
        //ダイアログ非表示
        gameObject.SetActive(false);

        //報酬表示
        GameObject objParent = gameObject.transform.parent.gameObject;
        GameObject objPanelRankingReward = Util.Find(objParent, "Panel(RankingReward)", true);
        PanelRankingReward panelRankingReward = Util.GetComponent<PanelRankingReward>(objPanelRankingReward, true);
        // This panel is deactivated above before the reward panel is activated, so this panel's
        // OnDisable calls BackButtonController.Remove before the reward panel's OnEnable registers
        // its own back target.
        objPanelRankingReward.SetActive(true);
        panelRankingReward.Initialize(rankingInfo);
    }

    //前のパネルへ戻る
    public void OnButtonBack()
    {
        // Destroys the rows and resets rankingInfo and the shared response data, then also empties
        // the sibling reward panel, so both reload on the next open.
        ClearRankItems();

        //報酬のクリア
        GameObject objParent = gameObject.transform.parent.gameObject;
        GameObject obj = Util.Find(objParent, "Panel(RankingReward)", true);

        PanelRankingReward panel = Util.GetComponent<PanelRankingReward>(obj, true);
        panel.ClearRewardItems();

        //ダイアログ非表示
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Requests the current page, waits for the reply, refills the 30 slots and then positions the
    /// scrollbar according to loadRankItemFor. Rows are created only for INITIALIZE; later loads
    /// reuse them by name.
    /// </summary>
    IEnumerator CoLoadRankItems(LoadRankItemFor loadRankItemFor)
    {
        // 表示用パネル表示
        WebUtil.SetWaitPanel(false);

        // 各ランキングのデータをサーバーから取得
        Request.RankingRankList(rankingInfo.rankingSeq, page, 0, ITEM_NUM_PER_PAGE);

        while (WebUtil.WaitCheck(true)) { yield return 0; }

        // サーバーから返ってきたアイテムデータをパースしてデータ取得
        int code = WebUtil.ResponseData(Response.GetRankingRankList);
        // A nonzero code shows the error dialog and waits for it to close, then clears rankingInfo
        // and hides the panel without touching rows or scroll position.
        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            isLoadNow = false;
            //ダイアログ非表示
            rankingInfo = null;
            gameObject.SetActive(false);
            yield break;
        }

        // ランキング情報を表示
        int i = 0;
        int maxItemNum = (ITEM_NUM_PER_PAGE * PAGE_NUM_PER_LOAD);// 次を読めるように余分に読む

        // 初期表示
        if (loadRankItemFor == LoadRankItemFor.INITIALIZE)
        {
            // タイトルメッセージ
            GameObject objPanelTitle = Util.Find(gameObject, "PanelTitle", true);
            main.SetLabelText("LabelListTitle", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_DETAIL_TITLE"), objPanelTitle);

            //次のパネルボタンメッセージ
            main.SetLabelText("button_1reward/Label", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_BUTTON_REWARD"), gameObject);

            //自分の順位さがしボタンメッセージ
            main.SetLabelText("button_2near/Label", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_BUTTON_MY"), gameObject);

            // ランキングのタイトルを表示
            main.SetLabelText("LabelRankingTitle", rankingInfo.rankingName, objPanelTitle);

            // トップ１０サインの非表示
            GameObject objTop10Title = Util.Find(gameObject, "Top10Title", true);
            objTop10Title.gameObject.SetActive(false);

            // 報酬ボタンと自分の順位ボタンを表示
            Util.Find(gameObject, "button_1reward", true).gameObject.SetActive(true);
            Util.Find(gameObject, "button_2near", true).gameObject.SetActive(true);

            // ランキングの種類を表示
            GameObject objPanelRankingType = null;
            // Term type 1, 2 and 3 pick the Weekly, Daily and Event header and hide the other two;
            // any other value leaves objPanelRankingType null for the group label and SetActive
            // below.
            switch (rankingInfo.rankingTermType)
            {
                case 1:
                    {
                        objPanelRankingType = Util.Find(objPanelTitle, "Weekly", true);

                        GameObject Daily = Util.Find(gameObject, "Daily", true);
                        Daily.SetActive(false);

                        GameObject Event = Util.Find(gameObject, "Event", true);
                        Event.SetActive(false);

                        main.SetLabelText("LabelRankingWeekly", Ranking.RankingTermTypeToString(RankingTermType.WEEKLY) + ":", objPanelRankingType);

                        break;
                    }
                case 2:
                    {
                        objPanelRankingType = Util.Find(objPanelTitle, "Daily", true);

                        GameObject Weekly = Util.Find(gameObject, "Weekly", true);
                        Weekly.SetActive(false);

                        GameObject Event = Util.Find(gameObject, "Event", true);
                        Event.SetActive(false);

                        main.SetLabelText("LabelRankingDaily", Ranking.RankingTermTypeToString(RankingTermType.DAILY) + ":", objPanelRankingType);

                        break;
                    }
                case 3:
                    {
                        objPanelRankingType = Util.Find(objPanelTitle, "Event", true);

                        GameObject Weekly = Util.Find(gameObject, "Weekly", true);
                        Weekly.SetActive(false);

                        GameObject Daily = Util.Find(gameObject, "Daily", true);
                        Daily.SetActive(false);

                        main.SetLabelText("LabelRankingEvent", Ranking.RankingTermTypeToString(RankingTermType.EVENT) + ":", objPanelRankingType);

                        break;
                    }
            }

            // ランキングの集計グループを表示
            main.SetLabelText("LabelRankingGroup", rankingInfo.RankingGroupTypeString, objPanelRankingType);

            objPanelRankingType.SetActive(true);

            // もしも、1位のユーザが存在していない場合
            if (Response.rankingPlayerList.Count == 0)
            {
                // ランキング読み込みを終了
                isLoadNow = false;

                WebUtil.SetWaitPanel(false);
            }

            // とにかく、ランキングのフレーム用のオブジェクトを初期化後、追加
            for (i = 1; i <= maxItemNum; i++)
            {
                // All 30 rows are created even when the list is empty; they start hidden and are
                // filled by the next loop.
                AddRankItem(i);
            }
        }

        // Slot i shows list entry i - 1, and slots past the end are hidden: 12 players show rows 1
        // to 12 and hide rows 13 to 30.
        for (i = 1; i <= maxItemNum; i++)
        {
            if (Response.rankingPlayerList.Count < i)
            {
                UpdateRankItem(i, null);
                continue;
            }

            UpdateRankItem(i, Response.rankingPlayerList[i - 1]);
        }

        // 配置を反映
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);
        GameObject objUITable = Util.Find(objScrollList, "UITable", true);
        UITable rUITable = Util.GetComponent<UITable>(objUITable, true);
        rUITable.Reposition();

        // 初期表示
        if (loadRankItemFor == LoadRankItemFor.INITIALIZE)
        {
            // 表示後、スクロールバーを最上部へ移動
            UIScrollBar rUIScrollBar = Util.GetComponent<UIScrollBar>(objUIScrollBar, true);
            rUIScrollBar.scrollValue = 0f;
        }
        
        // 初期表示以外
        if (loadRankItemFor != LoadRankItemFor.INITIALIZE)
        {
            UIDraggablePanel rUIDraggablePanel = Util.GetComponent<UIDraggablePanel>(Util.Find(gameObject, "ScrollListRanking/offsetUITable", true), true);
            // posEdit below is the scroll fraction per shown row, 1 / rankItemNum; with 30 rows
            // shown it is 1/30.
            rUIDraggablePanel.ResetPosition();

            // 修正値を計算する
            float posEdit = 1.0f / rankItemNum;

            // posRealの修正値を算出する
            float posReal_ = 0.5f;// 中央で止まらないと表示が崩れるので、ここも固定値

            // 一つ前のページ読み込みの場合
            if (loadRankItemFor == LoadRankItemFor.PREV)
            {
                // posRealの修正値は固定値を挿入する
                posReal_ = posEdit * 11;
            }
            // 一つ先のページ読み込みの場合
            else if (loadRankItemFor == LoadRankItemFor.NEXT)
            {
                // posRealの修正値は固定値を挿入する
                posReal_ = posEdit * 19;
            }
            // 自分へ移動の場合
            else if (loadRankItemFor == LoadRankItemFor.SELF)
            {
                // posRealの修正値は固定値を挿入する
                if (rankingInfo.rank == 1)
                {
                    // Rank 1 uses a tiny nonzero value, keeping the scrollbar off the exact 0 that
                    // Update treats as the top edge.
                    posReal_ = 0.0001f;
                }
                else
                    if (page == 1)
                    {
                        // On page 1 the rank is placed by its own position: rank 7 gives posEdit *
                        // 5, or 5/30 with 30 rows.
                        posReal_ = (posEdit * (rankingInfo.rank - 2));
                    }
                    else
                    {
                        // Later pages take 10 rows plus the rank's place within its block of ten,
                        // treating the rank as lying in the second block: rank 25 gives 25 % 10 =
                        // 5 and posEdit * 15, while rank 30 gives remainder 0, replaced by 10, so
                        // posEdit * 20.
                        int addBlock = rankingInfo.rank % ITEM_NUM_PER_PAGE;
                        addBlock = (addBlock == 0 ? ITEM_NUM_PER_PAGE : addBlock);
                        posReal_ = (posEdit * (ITEM_NUM_PER_PAGE + addBlock));
                    }
            }

            // リストの位置を調整する
            UIScrollBar rUIScrollBar = Util.GetComponent<UIScrollBar>(objUIScrollBar, true);
            // PREV lands at 11/30 and NEXT at 19/30 when 30 rows are shown, both away from the 0
            // and 1 that start another load in Update; 0.5 remains only when no case applied.
            rUIScrollBar.scrollValue = posReal_;
        }


        // ランキング読み込みを終了
        isLoadNow = false;

        WebUtil.SetWaitPanel(false);
    }

    //通知からの呼び出し
    IEnumerator CoLoadRankItemsForNotify(int rankingSeq, string ranking_name)
    {
        // 表示用パネル表示
        WebUtil.SetWaitPanel(false);

        //セットランキング1位取得
        Request.RankingRankList(rankingSeq, 1, 1, ITEM_NUM_PER_PAGE);

        while (WebUtil.WaitCheck(true)) { yield return 0; }

        // サーバーから返ってきたアイテムデータをパースしてデータ取得
        int code = WebUtil.ResponseData(Response.GetRankingRankList);
        // Unlike CoLoadRankItems, this error path leaves rankingInfo unchanged.
        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            isLoadNow = false;
            //ダイアログ非表示
            gameObject.SetActive(false);
            yield break;
        }

        // ランキング情報を表示
        int i = 0;
        int maxItemNum = (ITEM_NUM_PER_PAGE * PAGE_NUM_PER_LOAD);// 次を読めるように余分に読む

        // タイトルメッセージ
        GameObject objPanelTitle = Util.Find(gameObject, "PanelTitle", true);

        //ボーナスリストのボタンを非表示にする
        Util.Find(gameObject, "button_1reward", true).gameObject.SetActive(false);
        // Here the reward and own-rank buttons are hidden and the top-10 header is shown; the term
        // header is always Event and the group label is always ALL.
        Util.Find(gameObject, "button_2near", true).gameObject.SetActive(false);
        Util.Find(gameObject, "Top10Title", true).gameObject.SetActive(true);

        main.SetLabelText("LabelListTitle", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_DETAIL_TITLE"), objPanelTitle);

        // ランキングのタイトルを表示
        main.SetLabelText("LabelRankingTitle", ranking_name, objPanelTitle);

        // ランキングの種類を表示
        GameObject objPanelRankingType = null;    

        objPanelRankingType = Util.Find(objPanelTitle, "Event", true);

        GameObject Weekly = Util.Find(gameObject, "Weekly", true);
        Weekly.SetActive(false);

        GameObject Daily = Util.Find(gameObject, "Daily", true);
        Daily.SetActive(false);

        main.SetLabelText("LabelRankingEvent", Ranking.RankingTermTypeToString(RankingTermType.EVENT) + ":", objPanelRankingType);      

        // ランキングの集計グループを表示
        main.SetLabelText("LabelRankingGroup", Ranking.RankingGroupTypeToString(RankingGroupType.ALL), objPanelRankingType);

        objPanelRankingType.SetActive(true);

        // もしも、1位のユーザが存在していない場合
        if (Response.rankingPlayerList.Count == 0)
        {
            // ランキング読み込みを終了
            isLoadNow = false;

            WebUtil.SetWaitPanel(false);
        }

        // とにかく、ランキングのフレーム用のオブジェクトを初期化後、追加
        for (i = 1; i <= maxItemNum; i++)
        {           
                AddRankItem(i);
        }

        for (i = 1; i <= maxItemNum; i++)
        {
           
            if (Response.rankingPlayerList.Count < i)
            {
                UpdateRankItem(i, null);
                continue;
            }

            UpdateRankItem(i, Response.rankingPlayerList[i - 1]);
        }

        // 配置を反映
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);
        GameObject objUITable = Util.Find(objScrollList, "UITable", true);
        UITable rUITable = Util.GetComponent<UITable>(objUITable, true);
        rUITable.Reposition();

        // 表示後、スクロールバーを最上部へ移動
        UIScrollBar rUIScrollBar = Util.GetComponent<UIScrollBar>(objUIScrollBar, true);
        // Always starts at the top, and the top-10 sound plays after the wait panel is dismissed.
        rUIScrollBar.scrollValue = 0f;
        

        // ランキング読み込みを終了
        isLoadNow = false;

        WebUtil.SetWaitPanel(false);

        // 効果音再生
        AudioToolkitRequest.PlaySE("se_top10");
    }

    #region 画面操作
    /// <summary>
    /// Clones ItemBase into the table with the template's local transform and names it by slot, so
    /// slot 7 becomes "Item:0007"; UpdateRankItem finds rows by this name. The clone starts hidden.
    /// </summary>
    private GameObject AddRankItem(int number)
    {
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);

        GameObject objChild = Util.Find(objScrollList, "UITable", true);

        GameObject objTemplate = Util.Find(objScrollList, "ItemBase", true);

        GameObject rankItem = Instantiate(objTemplate) as GameObject;

        Util.AddChildNormal(objChild, rankItem);
        rankItem.transform.localPosition = objTemplate.transform.localPosition;
        rankItem.transform.localRotation = objTemplate.transform.localRotation;
        rankItem.transform.localScale = objTemplate.transform.localScale;
        rankItem.name = string.Format("Item:{0:D4}", number);
        rankItem.SetActive(false);

        return rankItem;
    }

    /// <summary>
    /// Finds the row by slot name; null hides it, otherwise the row's PlayerBox receives the player
    /// info and the row is shown.
    /// </summary>
    private GameObject UpdateRankItem(int number, RankingPlayerInfo rankingPlayerInfo)
    {
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);

        GameObject objRankItem = Util.Find(objScrollList, string.Format("Item:{0:D4}", number), true);

        if (rankingPlayerInfo == null)
        {
            objRankItem.SetActive(false);
            return objRankItem;
        }

        PlayerBox rPlayerBox = Util.GetComponent<PlayerBox>(Util.Find(objRankItem, "PlayerBoxInfoAll", true), true);

        rPlayerBox.SetRankingInfo(rankingPlayerInfo);
        objRankItem.SetActive(true);

        return objRankItem;
    }

    private void RemoveRankItem(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// Destroys every table child except the ItemBase template; Unity's Destroy takes effect at the
    /// end of the frame, so old rows can still be found by name until then.
    /// </summary>
    public void ClearRankItems()
    {
        // リストがあるオブジェクトの取得
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);

        // リストに並ぶオブジェクトの格納先を取得
        GameObject objChild = Util.Find(objScrollList, "UITable", true);

        // 格納先オブジェクトの子を取得
        GameObject[] objRankItems = Util.GetAllChild(objChild);

        // 子アイテムがなくなるまで繰り返す
        foreach (GameObject obj in objRankItems)
        {
            if (obj.name == "ItemBase")
            {
                continue;
            }

            RemoveRankItem(obj);
        }

        // 変数の初期化
        rankingInfo = null;
        // With the max page back at 0, LoadNextPage cannot advance until a new response arrives.
        Response.rankingPlayerListMaxPage = default(int);
        Response.rankingPlayerList = null;
    }
    #endregion

    //演出用のメソッド
    public void Delay(System.Action action)
    {
        // Runs action one frame later, because CoDelay yields once before calling it.
        StartCoroutine(CoDelay(action));
    }

    public IEnumerator CoDelay(System.Action action)
    {
        yield return 0;
        action();
    }


}
