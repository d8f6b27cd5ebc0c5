/*
 * Holds the data for one player entry in the tag battle lists, plus a lighter record whose unset
 * fields get defaults. A TagBattleUserInfo is built in one of two ways. From server JSON, each
 * field is read by key. For the local player, it is built from the deck and profile, and the
 * characters, ranking titles, total battle point and rare-stamp roll come from the current game
 * data. TagBattleUserMinimumInfo only stores the values passed in and fills everything else with
 * zero or empty strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Battle;
using Sollavo.Lib.Web.Api.RankingTitle;
using MelbeRex;
using MelbeRex.Data;
using LitJson;

namespace PelveTor.Data
{
    /// <summary>
    /// 待機リスト情報
    /// </summary>
    public class TagBattleUserInfo
    {
        /// <summary>
        /// デッキに登録しているカード
        /// </summary>
        public List<TagBattleCharacterInfo> Characters;

        /// <summary>
        /// ユーザー名
        /// </summary>
		public string UserName;

        /// <summary>
        /// ユーザーID
        /// </summary>
		public int UserId;

        /// <summary>
        /// ユーザーレベル
        /// </summary>
		public int UserLevel;

        /// <summary>
        /// 拠点ID
        /// </summary>
		public int ZipId;

        /// <summary>
        /// デッキ総合強さ
        /// </summary>
		public int UserTotalStatus;

        /// <summary>
        /// フレンドかどうか
        /// </summary>
		public bool IsFriend;

        /// <summary>
        /// 交流場で頑張るのひと言
        /// </summary>
		public string Comment;

        /// <summary>
        /// 確率で光るスタンプかどうか
        /// </summary>
        public bool IsRareStamp;

        /// <summary>
        /// 称号情報
        /// </summary>
        public List<int> RankingTitleIds;

        /// <summary>
        /// Builds an entry from a JSON object. Every key read below must be present and hold the
        /// type it is cast to, so a missing or mistyped field stops construction with an exception.
        /// Characters and ranking title ids keep the array order of the data.
        /// </summary>
        public TagBattleUserInfo(JsonData jsonData)
        {
            // Both lists are created before parsing, so they exist even when the JSON arrays are
            // empty.
            Characters = new List<TagBattleCharacterInfo>();
            RankingTitleIds = new List<int>();

            JsonData characters = jsonData["Characters"];
            for (int i = 0; i < characters.Count; i++)
            {
                TagBattleCharacterInfo character = new TagBattleCharacterInfo(characters[i]);
                Characters.Add(character);
            }

            JsonData rankingTitleIds = jsonData["RankingTitleIds"];
            for (int i = 0; i < rankingTitleIds.Count; i++)
            {
                RankingTitleIds.Add((int)rankingTitleIds[i]);
            }

            UserName = (string)jsonData["UserName"];
            UserId = (int)jsonData["UserId"];
            UserLevel = (int)jsonData["UserLevel"];
            ZipId = (int)jsonData["ZipId"];
            UserTotalStatus = (int)jsonData["UserTotalStatus"];
            IsFriend = (bool)jsonData["IsFriend"];
            Comment = (string)jsonData["Comment"];
            IsRareStamp = (bool)jsonData["IsRareStamp"];
        }

        /// <summary>
        /// Builds the entry for the local player. Characters come from the battle view of deck.
        /// Ranking titles and the total battle point are read from the global UserData rather than
        /// from info, so that data must already be loaded.
        /// </summary>
        public TagBattleUserInfo(Deck deck, UserData.UserInfo info, bool isFriend, string comment)
        {
            Characters = new List<TagBattleCharacterInfo>();
            RankingTitleIds = new List<int>();

            BattleInfoPlayer battleInfoPlayer = Sollavo.Lib.Battle.Util.MakeBattleInfoPlayer(deck);

            // Positions handed to each character start at 1, so the first character of the deck
            // gets 1, the second 2, and so on.
            int index = 1;
            foreach (BattleInfoCharacter character in battleInfoPlayer.Characters)
            {
                TagBattleCharacterInfo characterInfo = new TagBattleCharacterInfo(character, deck, index);
                Characters.Add(characterInfo);
                ++index;
            }

            foreach (RankingTitle rankingTitle in UserData.userData.ranking_titles)
            {
                RankingTitleIds.Add(rankingTitle.rankingTitleId);
            }

            UserName = info.user_name;
            UserId = info.user_id;
            UserLevel = info.user_level;
            ZipId = info.zip_id;
            UserTotalStatus = UserData.GetDeckTotalBattlePoint();
            IsFriend = isFriend;
            Comment = comment;
            // The integer overload of Random.Range excludes the upper bound and yields 0 to 999,
            // so the chance of a rare stamp is RARE_STAMP_RATE in 1000. A rate of 0 never hits,
            // and 1000 or more always does.
            IsRareStamp = UnityEngine.Random.Range(0, 1000) < TagBattleDefine.RARE_STAMP_RATE;
        }
    }

    public class TagBattleUserMinimumInfo
    {
        public int UserId;
        public int UserLv;
        public string UserName;
        public int SpecialId;
        public int QuestId;
        public int AreaNumber;
        public long CardId;
        public int DeviceIndex;
        public int BattleRank;
        public int RankLimitType;
        public int RankLimitValue;
        public string Comment;
        public int IsFriend;
        public string Url;
        public string RoomKey;

        /// <summary>
        /// Copies the seven given values; the rest start at zero or an empty string, the same as in
        /// the parameterless constructor.
        /// </summary>
        public TagBattleUserMinimumInfo(int userId, int userLv, string userName, int specialId, int questId, int areaNumber, long cardId)
        {
            UserId = userId;
            UserLv = userLv;
            UserName = userName;
            SpecialId = specialId;
            QuestId = questId;
            AreaNumber = areaNumber;
            CardId = cardId;
            DeviceIndex = 0;
            BattleRank = 0;
            RankLimitType = 0;
            RankLimitValue = 0;
            Comment = string.Empty;
            IsFriend = 0;
            Url = string.Empty;
            RoomKey = string.Empty;
        }

        public TagBattleUserMinimumInfo()
        {
            UserId = 0;
            UserLv = 0;
            UserName = string.Empty;
            SpecialId = 0;
            QuestId = 0;
            AreaNumber = 0;
            CardId = 0;
            DeviceIndex = 0;
            BattleRank = 0;
            RankLimitType = 0;
            RankLimitValue = 0;
            Comment = string.Empty;
            IsFriend = 0;
            Url = string.Empty;
            RoomKey = string.Empty;

        }
    }
}
