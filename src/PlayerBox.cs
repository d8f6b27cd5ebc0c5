/*
 * Fills a reusable player card widget from one of four server record kinds: helper, friend,
 * ranking entry or versus target. Each public Set*Info method turns its record into a
 * PlayerBoxInfo through a matching constructor and stores which kind it was. It then calls
 * SetParam, which finds the PlayerBoxInfo child once and runs a fixed series of setters. Most
 * setters look up their own child node, return quietly when it is absent, and show, hide or fill
 * it by the stored kind, so one prefab layout serves every case. The touch-event methods reach the
 * card face directly and do not need SetParam to have run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.RankingTitle;
using Sollavo.Lib.Web.Api.Ranking;

public class PlayerBox : MonoBehaviour
{
	/// <summary>
	/// Kind of record currently shown; the setters compare against it to decide which nodes appear.
	/// </summary>
	private enum PlayerBoxType
	{
		Helper,
		Ranking_Player,
		Ranking_Result,
		PvP_Enemy,
		Friend,
	}
    
    /// <summary>
    /// Flat view of whichever record was supplied. Each specific constructor chains to the default
    /// one, so any field a record does not carry keeps the default set there.
    /// </summary>
    public class PlayerBoxInfo
    {
        public int playerLevel;
        public string playerName;
        public int playerZipId;
        public int playerCommentId;
        public List<RankingTitle> rankingTitleList;
        public DateTime lastLoginTime;
        public bool isNew;
        public bool isFriend;
        public int rank;
        public int rankingPoint;
        public string rankingType;
        public int addPlayerPoint;
        public CardInfo cardInfo;
        public int fighterRank;
        public bool isSpecial;

        /// <summary>
        /// Defaults: the year-2000 login time is far more than LastLoginMaxDay days back, so a box
        /// that never sets it shows the capped "over" text if its last-login node is visible.
        /// </summary>
        public PlayerBoxInfo() {
            playerLevel = 1;
            playerName = string.Empty;
            playerZipId = 1;
            playerCommentId = 1;
            rankingTitleList = new List<RankingTitle>();
            lastLoginTime = new DateTime(2000, 1, 1);
            isNew = false;
            isFriend = false;
            rank = 0;
            rankingPoint = 0;
            rankingType = string.Empty;
            addPlayerPoint = 0;
            // Stays null unless a constructor builds it; the versus constructor leaves it null
            // when no card sits at row 1, column 1.
            cardInfo = null;
            fighterRank = 0;
            isSpecial = false;
        }

        public PlayerBoxInfo(WebUtil.FriendInfo info) : this() {
            
            playerLevel = info.userLevel;
            playerName = info.userName;
            playerZipId = info.zipId;

            lastLoginTime = info.lastPlayTime;
            // Example: a checkTime 2.5 days ago gives 2.5, which is at most 3, so the box is new;
            // 3.2 days ago is not. A checkTime later than now gives a negative span and also
            // counts as new.
            TimeSpan span = DateTime.Now - info.checkTime;
            isNew = (span.TotalDays <= NewFlagSpanDay);
            // Only the FRIEND status sets the flag; every other status leaves it false.
            isFriend = (info.friendStatus == (int)WebUtil.FriendStatus.FRIEND);

            cardInfo = MasterDBUtil.MakeCardInfo(info.leaderCard, info.cardLevel, info.rank, false, false);
            fighterRank = info.fighterRank;
            rankingTitleList = info.rankingTitles;
        }

        /// <summary>
        /// Helper records leave isNew false, fighterRank 0 and the comment id at its default.
        /// </summary>
        public PlayerBoxInfo(WebUtil.HelperInfo info) : this() {
            
            playerLevel = info.user_level;
            playerName = info.user_name;
            playerZipId = info.zip;

            lastLoginTime = info.last_play_time;
            isFriend = (info.friend_status == (int)WebUtil.FriendStatus.FRIEND);

            cardInfo = MasterDBUtil.MakeCardInfo(info.leader_card, info.card_level, info.rank, false, false);
            rankingTitleList = info.rankingTitles;
        }

        public PlayerBoxInfo(RankingPlayerInfo info) : this() {
            
            playerLevel = info.UserLevel;
            playerName = info.UserName;
            playerZipId = info.ZipId;
            playerCommentId = info.userCommentId;

            cardInfo = MasterDBUtil.MakeCardInfo(info.CardId, info.CardLevel, info.CardRank, false, false);
            rank = info.Rank;
            rankingPoint = info.RankingPoint;
            // Holds the point label from the ranking master row for this ranking id, not a type
            // code; SetRankingPoint prints it next to the points.
            rankingType = MasterDBRanking.GetByRankingId(info.RankingId).ranking_point_name;
            rankingTitleList = info.RankingTitles;
        }
        
        public PlayerBoxInfo(ResVersusList.VersusTarget info) : this() {
            playerLevel   = info.userLevel;
            playerZipId   = info.zipId;
            playerName    = info.userName;
            playerCommentId = info.commentId;
            isSpecial = info.isChallenger;
            addPlayerPoint = info.pp;
            
            // The leader is the first card at row 1, column 1, and it is built at level 1 whatever
            // its real level.
            foreach(ResVersusList.VersusDeckCard ctrlDat in info.cards)
            {
                if (ctrlDat.row == 1 && ctrlDat.col == 1)
                {
                    cardInfo = MasterDBUtil.MakeCardInfo(ctrlDat.cId, 1, ctrlDat.rank, false, false);
                    break;
                }
            }

            // Titles here carry only their id; every other RankingTitle field keeps its default.
            rankingTitleList = new List<RankingTitle>();
            foreach(int titleId in info.titleIds) {
                RankingTitle title = new RankingTitle();
                title.rankingTitleId = titleId;
                rankingTitleList.Add(title);
            }
        }
    }
    
    /// <summary>
    /// Every Set*Info call replaces boxInfo and type together, and every setter reads both.
    /// </summary>
    private PlayerBoxInfo boxInfo;
    private PlayerBoxType type;
    /// <summary>
    /// Found on the first SetParam call and reused after that, because the setters look up their
    /// nodes relative to it.
    /// </summary>
    private GameObject parent;

    /// <summary>
    /// A check time within this many days marks the player as new; LastLoginMaxDay caps the
    /// last-login display.
    /// </summary>
    public static readonly float NewFlagSpanDay = 3f;
    public static readonly int LastLoginMaxDay = 90;
    /// <summary>
    /// Shown as the gacha point reward on friend icons in helper boxes.
    /// </summary>
    public static readonly int FriendGachaPoint = 4;
    public static readonly int TitleNumMax = 4;

    public void SetHelperInfo(WebUtil.HelperInfo info) {
        boxInfo = new PlayerBoxInfo(info);
        type = PlayerBoxType.Helper;
        SetParam();
    }

    public void SetFriendInfo(WebUtil.FriendInfo info) {
        boxInfo = new PlayerBoxInfo(info);
        type = PlayerBoxType.Friend;
        SetParam();
    }

    public void SetRankingInfo(RankingPlayerInfo info) {
        boxInfo = new PlayerBoxInfo(info);
        type = PlayerBoxType.Ranking_Player;
        SetParam();
    }
    
    public void SetVersusTargetInfo(ResVersusList.VersusTarget info) {
        boxInfo = new PlayerBoxInfo(info);
        type = PlayerBoxType.PvP_Enemy;
        SetParam();
    }
    
    public void SetSingleTouchEvent(GameObject target, string func) {
        // Searches from this object rather than the cached parent, so it works before any Set*Info
        // call.
        GameObject cardFaceObj = Util.Find(this.gameObject, "PlayerBoxInfo/CardInfo/CardFace", true);
        CardFace cardFace = cardFaceObj.GetComponent<CardFace>();
        cardFace.SetSingleTouchEvent(target, func);
    }

    public void SetCardDetailEvent() {
        GameObject cardFaceObj = Util.Find(this.gameObject, "PlayerBoxInfo/CardInfo/CardFace", true);
        CardFace cardFace = cardFaceObj.GetComponent<CardFace>();
        // A long touch sends "ShowDetail" to the card face object itself, while a single touch
        // goes to the caller's target.
        cardFace.SetLongTouchEvent(cardFaceObj, "ShowDetail");
    }
    
    private void SetParam() {
        if(parent == null) {
            parent = Util.Find(this.gameObject, "PlayerBoxInfo", true);
        }
        
        SetPlayerLevel();
        SetPlayerName();
        SetPlayerZip();
        SetComment();
        SetPlayerTitle();
        SetLastLogin();
        SetIsNew();
        SetIsFriend();
        SetRankingNum();
        SetRankingPoint();
        SetPlayerPoint();
        SetCardFace();
        // Order matters: SetCardLevel hides CardInfo/CardLevel, and SetFighterRank then reuses
        // that node and shows it again for helpers and friends. Swapping the two calls would hide
        // the fighter rank in every box.
        SetCardLevel();
        SetFighterRank();
        SetBackGround();
        // Runs last, after every setter has read its nodes.
        DisableFunction();
    }
    
    private void SetPlayerLevel() {
        GameObject obj = Util.Find(parent, "PlayerInfo/PlayerLevel", false);
        if (obj == null) {
            return;
        }
        
        string text = boxInfo.playerLevel.ToString();
        obj.GetComponent<UILabel>().text = text;
    }
    
    private void SetPlayerName() {
        GameObject obj = Util.Find(parent, "PlayerInfo/PlayerName", false);
        if (obj == null) {
            return;
        }

        string text = boxInfo.playerName;
        obj.GetComponent<UILabel>().text = text;
    }
    
    private void SetPlayerZip() {
        GameObject obj = Util.Find(parent, "PlayerInfo/Location", false);
        if (obj == null) {
            return;
        }

        // The location text is the zip name from the master row for the player's zip id.
        string text = MasterDB.GetZipDataByID(boxInfo.playerZipId).zip_name;
        Util.Find(obj, "LocationLabel", true).GetComponent<UILabel>().text = text;    
    }
    
    private void SetPlayerTitle() {
        GameObject obj = Util.Find(parent, "PlayerInfo/TitleList", false);
        if (obj == null) {
            return;
        }
        
        // Titles fill slots Title1, Title2 and so on in list order. A missing slot is skipped, an
        // empty title hides its slot, and slots beyond the list's count are not touched, so they
        // keep their earlier state.
        int titleNum = 1;
        foreach(RankingTitle title in boxInfo.rankingTitleList) {
            GameObject titleObj = Util.Find(obj, string.Format("Title{0}", titleNum++), true);
            if (titleObj == null) {
                continue;
            }
            
            if (title.IsEmpty()) {
                titleObj.SetActive(false);
                continue;
            }

            UISprite sprite = Util.GetComponent<UISprite>(titleObj, true);
            sprite.spriteName = title.RankingTitleImage;
            titleObj.SetActive(true);
        }

    }
    
    private void SetLastLogin() {
        GameObject obj = Util.Find(parent, "LastLogin", false);
        if (obj == null) {
            return;
        }
        
        // The last login is shown only for helpers and friends and is hidden for the other kinds.
        if (type != PlayerBoxType.Helper && type != PlayerBoxType.Friend) {
            obj.SetActive(false);
            return;
        }
        
        obj.SetActive(true);
        
        string loginNum = string.Empty;
        string loginText = string.Empty;
        // Only the largest whole unit is shown. For example, 2 days 5 hours gives "2" with
        // DAY_AGO, 3 hours 10 minutes gives "3" with HOUR_AGO, and 120 days gives the capped "90"
        // with DAY_AGO_OVER.
        TimeSpan span = DateTime.Now - boxInfo.lastLoginTime;
        if (span.Days >= LastLoginMaxDay) {
            loginNum = LastLoginMaxDay.ToString();
            loginText = MasterDB.GetMessageTimeByCode("DAY_AGO_OVER");
        }
        else if (span.Days > 0) {
            loginNum = span.Days.ToString();
            loginText = MasterDB.GetMessageTimeByCode("DAY_AGO");
        }
        else if (span.Hours > 0) {
            loginNum = span.Hours.ToString();
            loginText = MasterDB.GetMessageTimeByCode("HOUR_AGO");
        }
        else if (span.Minutes > 0) {
            loginNum = span.Minutes.ToString();
            loginText = MasterDB.GetMessageTimeByCode("MINUTE_AGO");
        }
        else {
            loginNum = span.Seconds.ToString();
            loginText = MasterDB.GetMessageTimeByCode("SECOND_AGO");
        }

        Util.Find(obj, "LastLoginTitle", true).GetComponent<UILabel>().text = MasterMessage.GetMessage(MasterMessage.Situation.User, "LAST_LOGIN_TIME");
        Util.Find(obj, "LastLoginNum", true).GetComponent<UILabel>().text = loginNum;
        Util.Find(obj, "LastLoginText", true).GetComponent<UILabel>().text = loginText;
    }

    private void SetCardFace() {
        GameObject obj = Util.Find(parent, "CardInfo", false);
        if (obj == null) {
            return;
        }
        
        GameObject cardObj = Util.Find(obj, "CardFace", true);
        CardFace cardFace = cardObj.GetComponent<CardFace>();
        cardFace.autoResourceControl = false;
        cardFace.SetCardInfo(boxInfo.cardInfo, true);
        
        // Scroll対応
        UIPanel panel = cardObj.GetComponent<UIPanel>();
        // Removing the card face's own UIPanel puts its widgets under the panel above it, which is
        // what lets the card move with a scroll view.
        if(panel != null)
        {
            Destroy(panel);
        }
    }
    
    /// <summary>
    /// Always hides the card level node; SetFighterRank runs later and reuses the same node.
    /// </summary>
    private void SetCardLevel() {
        GameObject obj = Util.Find(parent, "CardInfo/CardLevel", false);
        if (obj == null) {
            return;
        }
        
        // ランク撤廃
        obj.SetActive(false);
    }
    
    private void SetFighterRank() {
        GameObject obj = Util.Find(parent, "CardInfo/CardLevel", false);
        if (obj == null) {
            return;
        }

        if (type != PlayerBoxType.Helper && type != PlayerBoxType.Friend) {
            obj.SetActive(false);
            return;
        }
        
        obj.SetActive(true);
        
        // The fighter rank reuses the card-level labels: the title becomes FIGHTER_RANK and the
        // number becomes the rank.
        string text = boxInfo.fighterRank.ToString();
        Util.Find(obj, "CardLevelText", true).GetComponent<UILabel>().text = MasterMessage.GetMessage(MasterMessage.Situation.User, "FIGHTER_RANK");
        Util.Find(obj, "CardLevelNum", true).GetComponent<UILabel>().text = text;
    }
    
    private void SetIsFriend() {
        GameObject obj = Util.Find(parent, "FriendIcon", false);
        if (obj == null) {
            return;
        }
        
        // The whole icon follows the friend flag, and the gacha point part inside it appears only
        // in helper boxes.
        obj.SetActive(boxInfo.isFriend);
        
        if (boxInfo.isFriend == false) {
            return;
        }
        
        GameObject gachaPointObj = Util.Find(obj, "GachaPoint", true);
        gachaPointObj.SetActive(type == PlayerBoxType.Helper);
        
        // The point label is the name from the currency master row with id 3.
        main.SetLabelText("GachaPointText", MasterDB.GetCurrencyById(3).currency_name, gachaPointObj);
        main.SetLabelText("GachaPointNum", FriendGachaPoint.ToString(), gachaPointObj);
    }

    private void SetIsNew() {
        GameObject obj = Util.Find(parent, "NewIcon", false);
        if (obj == null) {
            return;
        }
        
        obj.SetActive(boxInfo.isNew);
    }
    
    private void SetComment() {
        // The comment node is always hidden.
        GameObject obj = Util.Find(parent, "Comment", false);
        if (obj == null) {
            return;
        }
        
        // ラベル表示停止
        obj.SetActive(false);
    }
    
    /// <summary>
    /// Builds the profile comment from its master row. A ZIP reference puts the location name into
    /// {0}, a LEADER reference puts the leader card name there, any other reference leaves the
    /// message as is, and a missing row gives an empty string.
    /// </summary>
    private string comment() {
        string text = string.Empty;
        MasterDB.ProfileComment comment = MasterDB.GetProfileCommentById(boxInfo.playerCommentId);
        if (comment != null) {
            text = comment.message;
            if (comment.reference == "ZIP") {
                text = string.Format(text, MasterDB.GetZipDataByID(boxInfo.playerZipId).zip_name);
            }
            else if (comment.reference == "LEADER") {
                text = string.Format(text, boxInfo.cardInfo.name);
            }
        }
        return text;
    }
    
    private void SetRankingNum() {
        // Only for ranking kinds. The rank label is looked up under this box's transform parent,
        // not under the box, so the box must sit under a parent that has a LabelRank node.
        if (type != PlayerBoxType.Ranking_Player && type != PlayerBoxType.Ranking_Result) {
            return;
        }
        
        GameObject obj = Util.Find(this.gameObject.transform.parent.gameObject, "LabelRank", true);
        string text = boxInfo.rank.ToString();
        obj.GetComponent<UILabel>().text = text;
    }
    
    private void SetRankingPoint() {
        GameObject obj = Util.Find(parent, "Ranking", false);
        if (obj == null) {
            return;
        }
        
        // Ranking points and their label are shown only for ranking players.
        if (type != PlayerBoxType.Ranking_Player) {
            obj.SetActive(false);
            return;
        }

        obj.SetActive(true);

        string point = boxInfo.rankingPoint.ToString();
        string rankingType = boxInfo.rankingType;
        Util.Find(obj, "RankingPoint", true).GetComponent<UILabel>().text = point;
        Util.Find(obj, "RankingTitle", true).GetComponent<UILabel>().text = rankingType;
    }
    
    private void SetPlayerPoint() {
        GameObject obj = Util.Find(parent, "PlayerPoint", false);
        if (obj == null) {
            return;
        }
        
        // Only versus targets show the points won, under the WIN_PP label.
        if (type != PlayerBoxType.PvP_Enemy) {
            obj.SetActive(false);
            return;
        }

        obj.SetActive(true);

        string point = boxInfo.addPlayerPoint.ToString();

        Util.Find(obj, "PlayerPointTitle", true).GetComponent<UILabel>().text = MasterMessage.GetMessage(MasterMessage.Situation.User, "WIN_PP");
        Util.Find(obj, "PlayerPointNum", true).GetComponent<UILabel>().text = point;
    }
    
    private void SetBackGround() {
        GameObject back = Util.Find(this.gameObject, "BackGround", false);
        if (back == null) {
            return;
        }
        
        // Other kinds leave both backgrounds as the prefab set them. For a versus target with
        // isSpecial true, the special background shows and the normal one hides.
        if (type != PlayerBoxType.PvP_Enemy) {
            return;
        }
        
        GameObject noraml = Util.Find(back, "BackGroundNormal", true);
        GameObject special = Util.Find(back, "BackGroundSpecial", true);
        noraml.SetActive(boxInfo.isSpecial == false);
        special.SetActive(boxInfo.isSpecial);
    }

    // ここからビルド軽量化の為Class暫定削除
    private void DisableFunction() {
        // Removes the Class node when one exists; once it is destroyed, later calls find nothing
        // and skip it.
        GameObject obj = Util.Find(parent, "PlayerInfo/Class", false);
        if(obj) {
            Destroy(obj);
        }
    }
}
