/*
 * Shows a message about the player's rank when it cannot be shown in a list, built from master
 * messages. Initialize chooses the text by caller type, "Detail" or "Reward", and writes it to the
 * message_continue label; Back only hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Ranking;

public class PanelRankingOutsideRange : MonoBehaviour
{   
    void Awake()
    {
        // 戻るボタン
        main.SetButtonMessage(Util.Find(gameObject, "Button_Back/Background", true), "OnButtonBack", gameObject);
    }

    void OnEnable()
    {
        BackButtonController.SetTarget(gameObject, "OnButtonBack");
    }

    void OnDisable()
    {
        BackButtonController.Remove();
    }

    public void Initialize(Ranking rankingInfo, string type)
    {
        // Stays empty for any type other than "Detail" or "Reward".
        string rankingMessage = string.Empty;

        if (type.Equals("Detail"))
        {
            // Detail: ranks 1 to 999998 are shown with the rank; any other value gets the plain
            // out-of-range message.
            if (0 < rankingInfo.rank && rankingInfo.rank < 999999)
            {
                rankingMessage = string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_OUTSIDE_RANKIN"), rankingInfo.rank);
            }
            else
            {
                rankingMessage = MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_OUTSIDE");
            }
        }
        else
        if (type.Equals("Reward"))
        {
            // Reward: finds the smallest RankTop and largest RankBottom in the shared
            // Response.rankingRewardList. Rewards 1–1, 2–10 and 11–100 give 1 and 100, so rank 50
            // is in range and rank 150 gets the outside message with 100; an empty list leaves
            // 999999 and 0, so every rank falls outside.
            int top = 999999;
            int bottom = 0;

            foreach (RankingReward reward in Response.rankingRewardList)
            {
                if (reward.RankTop < top)
                {
                    top = reward.RankTop;
                }

                if (bottom < reward.RankBottom)
                {
                    bottom = reward.RankBottom;
                }
            }

            //範囲内である場合（ランキングタイトルを使用している場合）
            if (top <= rankingInfo.rank && rankingInfo.rank <= bottom)
            {
                //もし1位ならば
                if (top == rankingInfo.Rank)
                {
                    // The first-place message is used when top equals rankingInfo.Rank.
                    rankingMessage = string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_OUTSIDE_RANKIN_1"), rankingInfo.rank);
                }
                else
                {
                    rankingMessage = string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_OUTSIDE_RANKIN"), rankingInfo.rank);
                }
            }
            else
            {
                rankingMessage = string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking, "RANKING_REWARD_OUTSIDE"), bottom);
            }
        }

        //設定した表示順位を出力
        main.SetLabelText("message_continue", rankingMessage, Util.Find(gameObject, "offset_message_rank", true));
    }

    public void OnButtonBack()
    {
        gameObject.SetActive(false);
    }

}
