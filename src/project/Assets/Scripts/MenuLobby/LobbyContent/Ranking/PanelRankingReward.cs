/*
 * Shows the reward table for one ranking. Initialize starts a coroutine that requests the
 * ranking's reward list, sets up the header from rankingInfo and adds one row per reward, cloned
 * from the ItemBase template. The list is stored in the shared Response.rankingRewardList, which
 * the out-of-range panel opened by OnButtonSelf reads to find the rewarded rank span. Buttons
 * switch to the sibling detail panel or go back, and both Back and Awake destroy the rows and
 * reset rankingInfo and the shared list.
 */
using UnityEngine;
using System.Collections;
using Sollavo.Lib.Web.Api.Ranking;
using System.Collections.Generic;

public class PanelRankingReward : MonoBehaviour
{
    // ランキング情報
    private Ranking rankingInfo_;
    /// <summary>
    /// Ranking whose rewards are shown; null after ClearRewardItems or a failed load, so Initialize
    /// reloads even the same ranking afterwards.
    /// </summary>
    public Ranking rankingInfo { get { return rankingInfo_; } set { rankingInfo_ = value; } }
    
    void Awake()
    {
        // 自分の順位をみるボタン
        main.SetButtonMessage(Util.Find(gameObject, "button_2near", true), "OnButtonSelf", gameObject);

        // ランキングを見るボタン
        main.SetButtonMessage(Util.Find(gameObject, "button_1ranking", true), "OnButtonDetail", gameObject);

        // 戻るボタン
        main.SetButtonMessage(Util.Find(gameObject, "Button_Back", true), "OnButtonBack", gameObject);

        // 報酬アイテムクリア
        ClearRewardItems();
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
        // Skips reloading when handed the ranking already shown (compared with ==).
        if (this.rankingInfo == rankingInfo)
        {
            return;
        }

        // ランキング情報を登録
        this.rankingInfo = rankingInfo;

        StartCoroutine(CoLoadRewardItems());
    }

    public void OnButtonSelf()
    {
        //ランキング圏外パネル表示

        GameObject objParent = gameObject.transform.parent.gameObject;
        GameObject objPanelRankingOutsideRange = Util.Find(objParent, "Panel(RankingOutsideRange)", true);
        PanelRankingOutsideRange panelRankingOutsideRange = Util.GetComponent<PanelRankingOutsideRange>(objPanelRankingOutsideRange, true);
        objPanelRankingOutsideRange.SetActive(true);
        // The "Reward" branch there reads Response.rankingRewardList, which this panel's load
        // fills and ClearRewardItems sets to null.
        panelRankingOutsideRange.Initialize(rankingInfo, "Reward");
    }

    public void OnButtonDetail()
    {
        //ダイアログ非表示
        gameObject.SetActive(false);

        //ランキング表示
        GameObject objParent = gameObject.transform.parent.gameObject;
        GameObject objPanelRankingDetail = Util.Find(objParent, "Panel(RankingDetail)", true);        
        PanelRankingDetail panelRankingDetail = Util.GetComponent<PanelRankingDetail>(objPanelRankingDetail, true);
        objPanelRankingDetail.SetActive(true);
        // This panel is hidden first, so its OnDisable runs before the detail panel's OnEnable;
        // the detail panel keeps its rows when given the ranking it already shows.
        panelRankingDetail.Initialize(rankingInfo);
    }

    //前のパネルへ戻る
    public void OnButtonBack()
    {
        //ランキングのクリア
        ClearRewardItems();

        GameObject objParent = gameObject.transform.parent.gameObject;
        GameObject obj = Util.Find(objParent, "Panel(RankingDetail)", true);

        PanelRankingDetail panel = Util.GetComponent<PanelRankingDetail>(obj, true);
        // Also empties the sibling detail panel, so both panels reload for the next ranking
        // opened.
        panel.ClearRankItems();

        //ダイアログ非表示
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Requests rewards for rankingInfo.rankingSeq and yields one frame at a time while
    /// WaitCheck(true) reports the request as pending. A nonzero code shows the error dialog, waits
    /// for it to close, clears rankingInfo and hides the panel.
    /// </summary>
    IEnumerator CoLoadRewardItems()
    {
        // 各ランキングのデータをサーバーから取得
        Request.RankingRewardList(rankingInfo.rankingSeq);

        while (WebUtil.WaitCheck(true)) { yield return 0; }

        // サーバーから返ってきたアイテムデータをパースしてデータ取得
        int code = WebUtil.ResponseData(Response.GetRankingRewardList);
        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            //ダイアログ非表示
            rankingInfo = null;
            gameObject.SetActive(false);
            yield break;
        }

        // Title
        GameObject objPanelTitle = Util.Find(gameObject, "PanelTitle", true);

        // メッセージ
        main.SetLabelText("LabelListTitle", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_REWARD_TITLE"), objPanelTitle);

        //詳細パネルボタンメッセージ
        main.SetLabelText("button_1ranking/Label", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_BUTTON_DETAIL"), gameObject);

        //自分の順位さがしボタンメッセージ
        main.SetLabelText("button_2near/Label", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_BUTTON_MY"), gameObject);

        // ランキングのタイトルを表示
        main.SetLabelText("LabelRankingTitle", rankingInfo.rankingName, objPanelTitle);

        // ランキングの種類を表示
        GameObject objPanelRankingType = null;
        // Same header choice as the detail panel: 1 is Weekly, 2 Daily, 3 Event, and the other two
        // are hidden; any other value leaves objPanelRankingType null for the lines after the
        // switch.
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

                    GameObject Weekly = Util.Find(gameObject,"Weekly",true);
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

        // 報酬内容を順に表示
        int i = 0;
        // Rows are named in list order with a pre-incremented counter, so the first reward becomes
        // "Item:0001".
        foreach (RankingReward reward in Response.rankingRewardList)
        {
            AddRewardItem(string.Format("Item:{0:D4}",++i), reward);
        }

        // 配置を反映
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);
        GameObject objUITable = Util.Find(objScrollList, "UITable", true);
        UITable rUITable = Util.GetComponent<UITable>(objUITable, true);
        // Lays out the new rows before the scrollbar is moved to the top.
        rUITable.Reposition();

        // 表示後、スクロールバーを最上部へ移動
        transform.FindChild("UIPanel (Scroll Bar)").GetComponent<UIScrollBar>().scrollValue = 0f;

        // 表示用パネル非表示
        WebUtil.SetWaitPanel(false);
    }

    #region 画面操作
    /// <summary>
    /// Clones ItemBase into the table with the template's local transform and the given name, then
    /// fills in the rank, an optional title sprite and the reward contents before showing the row.
    /// </summary>
    private GameObject AddRewardItem(string name, RankingReward reward)
    {
        GameObject objScrollList = Util.Find(gameObject, "ScrollListRanking", true);
        GameObject objChild = Util.Find(objScrollList, "UITable", true);

        GameObject objTemplate = Util.Find(objScrollList, "ItemBase", true);
        GameObject rewardItem = Instantiate(objTemplate) as GameObject;

        Util.AddChildNormal(objChild, rewardItem);
        rewardItem.transform.localPosition = objTemplate.transform.localPosition;
        rewardItem.transform.localRotation = objTemplate.transform.localRotation;
        rewardItem.transform.localScale = objTemplate.transform.localScale;
        rewardItem.name = name;

        GameObject objSingle = Util.Find(rewardItem, "Rank/Single", true);
        GameObject objRange = Util.Find(rewardItem, "Rank/Range", true);

        // Equal RankTop and RankBottom show one rank; otherwise the Range labels show both ends,
        // such as 4 and 10 for a 4–10 band.
        if (reward.RankTop == reward.RankBottom)
        {
            main.SetLabelText("LabelListTitle", reward.RankTop.ToString(), objSingle);
            main.SetLabelText("LabelPlace", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANK_UNIT"), objSingle);
            objSingle.SetActive(true);
            objRange.SetActive(false);
        }
        else
        {
            main.SetLabelText("LabelListTitle01", reward.rankTop.ToString(), objRange);
            main.SetLabelText("LabelListTitle02", reward.rankBottom.ToString(), objRange);
            main.SetLabelText("LabelPlace01", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANK_UNIT"), objRange);
            main.SetLabelText("LabelPlace02", MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANK_UNIT"), objRange);
            objSingle.SetActive(false);
            objRange.SetActive(true);
        }
        
        //ランキングタイトル処理
        if (reward.existsRankingTitle())
        {
            GameObject objTitle = Util.Find(rewardItem, "Title", true);
            // The sprite name comes from the MasterDB ranking title record for
            // reward.RankingTitleId.
            objTitle.GetComponent<UISprite>().spriteName = MasterDB.GetRankingTitleById(reward.RankingTitleId).ranking_title_image;
            objTitle.SetActive(true);
        }
        else
        {
            Util.Find(rewardItem, "Title", true).SetActive(false);//ランキングタイトルがない場合は非表示にする
        }
        //報酬リストアイテムに報酬リストを表示させる
        GameObject objRewardItem = Util.Find(rewardItem, "RewardListItem", true);
        RewardListItem rewardListItem = Util.GetComponent<RewardListItem>(objRewardItem, true);
        // The row's RewardListItem component receives the reward's RewardList.
        rewardListItem.Set(reward.RewardList);
        rewardItem.SetActive(true);

        return rewardItem;
    }

    private void RemoveRewardItem(GameObject rewardItem)
    {
        Destroy(rewardItem);
    }

    /// <summary>
    /// Destroys every table child except the ItemBase template, then sets rankingInfo and
    /// Response.rankingRewardList to null; Unity defers Destroy until the end of the frame.
    /// </summary>
    public void ClearRewardItems()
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

            RemoveRewardItem(obj);
        }

        // アイテム情報の初期化
        rankingInfo = null;
        Response.rankingRewardList = null;
    }
    #endregion


    //演出用のメソッド
    public void Delay(System.Action action)
    {
        // Runs action one frame later through CoDelay.
        StartCoroutine(CoDelay(action));
    }

    public IEnumerator CoDelay(System.Action action)
    {
        yield return 0;
        action();
    }
}
