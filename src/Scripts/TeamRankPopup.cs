/*
 * Fills a rank popup from a point total. It looks up the current rank in MasterDB and shows its
 * icon and the total. It lists every rank in the master table as a row with its point range. For
 * the current rank it also shows the entry one earlier in the table and the points still needed to
 * reach it, or a Max marker when rank_id is 1. The back button calls Close, which only hides the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamRankPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(int totalStatus) {
        GameObject uiTable = Util.Find(gameObject, "Panel/UITable", true);
        GameObject itemBase = Util.Find(uiTable, "ItemBase", true);

        GameObject button_close = Util.Find(gameObject, "Button_Back", true);

        GameObject objCurNum = Util.Find(gameObject, "CurNum", true);
        GameObject objCurRank = Util.Find(gameObject, "CurRank", true);
        GameObject objNextRank = Util.Find(gameObject, "NextRank", true);
        UISprite rankImage = objCurRank.GetComponent<UISprite>();
        UILabel curNum = objCurNum.GetComponent<UILabel>();

        main.SetButtonMessage(button_close, "Close", gameObject);

        MasterDB.UserBattleRank cURank = MasterDB.GetUserBattleRank(totalStatus);
        // A total of zero hides the rank icon and blanks the number.
        if (totalStatus == 0) {
            objCurRank.gameObject.SetActive(false);
            curNum.text = string.Empty;
        } else {
            objCurRank.gameObject.SetActive(true);
            // Sprite names use the two-digit rank id, so rank_id 3 gives Teamrank03.
            rankImage.spriteName = string.Format("Teamrank{0:00}", cURank.rank_id);
            curNum.text = totalStatus.ToString();
        }
        if (cURank.rank_id == 1) {
            Util.Find(objNextRank, "Max", true).gameObject.SetActive(true);
            Util.Find(objNextRank, "Next", true).gameObject.SetActive(false);
        } else {
            Util.Find(objNextRank, "Max", true).gameObject.SetActive(false);
            Util.Find(objNextRank, "Next", true).gameObject.SetActive(true);
        }

        List<MasterDB.UserBattleRank> useBattleRanks = MasterDB.table_user_battle_rank;

        itemBase.SetActive(false);
        for (int i = 0; i < useBattleRanks.Count; ++i) {
            // Rows are named by table index, so a later Init call reuses the existing rows instead
            // of adding more.
            GameObject item = Util.Find(uiTable, string.Format("Rank{0:00}", i), false);
            if (!item) {
                item = Instantiate(itemBase) as GameObject;
                item.name = string.Format("Rank{0:00}", i);
                item.transform.parent = itemBase.transform.parent;
                item.transform.localPosition = itemBase.transform.localPosition;
                item.transform.localScale = itemBase.transform.localScale;
                item.SetActive(true);
            }

            GameObject rank = Util.Find(item, "Teamrank", true);
            UISprite sprite = rank.GetComponent<UISprite>();

            sprite.spriteName = string.Format("Teamrank{0:00}", useBattleRanks[i].rank_id);
            if (i == 0) {
                // Only the first entry's label shows point_from alone; the others show
                // point_from～point_to.
                main.SetLabelText("LabelNum", useBattleRanks[i].point_from.ToString() + "～", item);
            } else {
                main.SetLabelText("LabelNum", useBattleRanks[i].point_from + "～" + useBattleRanks[i].point_to, item);
            }
            if (useBattleRanks[i].rank_id == cURank.rank_id && cURank.rank_id != 1) {
                UISprite nextRank = Util.Find(objNextRank, "Next/NextRank", true).GetComponent<UISprite>();
                UILabel nextNum = Util.Find(objNextRank, "Next/NextNum", true).GetComponent<UILabel>();

                if (totalStatus == 0) {
                    nextRank.gameObject.SetActive(false);
                    nextNum.text = string.Empty;
                } else {
                    nextRank.gameObject.SetActive(true);
                    nextRank.spriteName = string.Format("Teamrank{0:00}", useBattleRanks[i - 1].rank_id);
                    // The rank above is taken as entry i-1. For example, a total of 350 with that
                    // entry's point_from at 500 shows 150.
                    nextNum.text = (useBattleRanks[i - 1].point_from - totalStatus).ToString();
                }
            }
        }
        uiTable.GetComponent<UITable>().repositionNow = true;

    }

	public void Show()
	{
		gameObject.SetActive (true);
	}

	public void Close()
	{
		gameObject.SetActive (false);
	}
}
