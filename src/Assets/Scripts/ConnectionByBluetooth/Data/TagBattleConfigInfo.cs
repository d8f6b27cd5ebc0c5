/*
 * Holds the host's tag-battle matching settings (friend limit, team-rank limit, pass-word limit,
 * comment and connection type) and can reset each group to its defaults. Initialize calls every
 * InitXxx method, and each InitXxx resets only its own fields. Validate checks each group and
 * calls the matching InitXxx only when that check fails, so groups that pass keep their values.
 * Team-rank defaults and checks read MasterDB, so master data must be available before Initialize,
 * Validate or GetTeamRank run. GetTeamRankLimitType and GetTeamRank turn the stored ints into
 * display text.
 */
using System;

namespace PelveTor.Data
{
    /// <summary>
    /// タグバトル用の送受信情報。
    /// </summary>
    public class TagBattleConfigInfo
    {
        /// <summary>
        /// フレンド限定する場合はtrue。
        /// </summary>
        public bool IsFriendLimit;
        /// <summary>
        /// チームランク制限する場合はtrue。
        /// </summary>
        public bool IsTeamRankLimit;
        /// <summary>
        /// チームランク制限値。
        /// </summary>
        public int TeamRankValue;
        /// <summary>
        /// チームランク制限値の対象。
        /// </summary>
        public int TeamRankLimitType;
        /// <summary>
        /// 合言葉制限する場合はtrue。
        /// </summary>
        public bool IsTestWordLimit;
        /// <summary>
        /// 合言葉（制限する場合）。
        /// </summary>
        public string TestWord;
        /// <summary>
        /// コメント（制限する場合）。
        /// </summary>
        public string Comment;
        /// <summary>
        /// 接続形態。デザイン検討のための詰め替え。
        /// </summary>
        public int ConnectionTypeValue;

        /// <summary>
        /// Leaves every field at its type default, so TestWord and Comment stay null until
        /// Initialize or an assignment runs. CheckTestWord and CheckComment read their Length.
        /// </summary>
        public TagBattleConfigInfo()
        {
        }
        /// <summary>
        /// 初期化処理。
        /// </summary>
        public void Initialize()
        {
            InitFriendLimit();
            InitTeamRankLimit();
            InitTestWordLimit();
            InitComment();
            InitConnection();
        }
        /// <summary>
        /// フレンド限定部分だけ初期化処理。
        /// </summary>
        public void InitFriendLimit()
        {
            IsFriendLimit = false;
        }
        /// <summary>
        /// チームランク制限部分だけ初期化処理。
        /// </summary>
        public void InitTeamRankLimit()
        {
            IsTeamRankLimit = false;
            // The default rank is whatever GetUserBattleRank(0) returns. GetTeamRank falls back to
            // that same entry when the stored rank_id is 0 or less.
            TeamRankValue = MasterDB.GetUserBattleRank(0).rank_id;
            // With IsTeamRankLimit false, the limit starts switched off but already holds a valid
            // rank value and type, so CheckTeamRankValue and CheckTeamRankType pass right after a
            // reset.
            TeamRankLimitType = (int)LimitType.Over;
        }
        /// <summary>
        /// 合言葉制限部分だけ初期化処理。
        /// </summary>
        public void InitTestWordLimit()
        {
            IsTestWordLimit = false;
            TestWord = string.Empty;
        }
        /// <summary>
        /// コメント部分だけ初期化処理。
        /// </summary>
        public void InitComment()
        {
            Comment = string.Empty;
        }
        /// <summary>
        /// 接続形態だけ初期化処理。
        /// </summary>
        public void InitConnection()
        {
            // The default connection is WebSocket (2), not Bluetooth.
            ConnectionTypeValue = (int)ConnectionType.WebSocket;
        }
        /// <summary>
        /// 各種設定値が不正な値になっていないかチェックする。
        /// </summary>
        public void Validate()
        {
            // 値がおかしい場合は、初期化を行う。
            if(CheckTeamRankValue() == false)
            {
                // A bad rank value resets the whole team-rank group, which also switches
                // IsTeamRankLimit off.
                InitTeamRankLimit();
            }
            if(CheckTeamRankType() == false)
            {
                // A bad limit type also resets the rank value, even when that value passed the
                // check above.
                InitTeamRankLimit();
            }
            if(CheckTestWord() == false)
            {
                // A pass word over the length limit is not truncated; the limit is switched off
                // and the word cleared.
                InitTestWordLimit();
            }
            if(CheckComment() == false)
            {
                // An over-long comment is replaced by an empty string rather than cut down.
                InitComment();
            }
            if(CheckConnectionType() == false)
            {
                InitConnection();
            }
        }
        /// <summary>
        /// チームランク制限で指定された値が存在するかチェック。
        /// </summary>
        /// <returns></returns>
        public bool CheckTeamRankValue()
        {
            return MasterDB.IsExistUserBattleRank(TeamRankValue);
        }
        /// <summary>
        /// チームランク制限で指定された制限タイプが存在するかチェック。
        /// </summary>
        /// <returns></returns>
        public bool CheckTeamRankType()
        {
            // The bounds are strict: 1, 2 and 4 pass, while 0, 5 and any negative value fail.
            return LimitType.None < (LimitType)TeamRankLimitType && (LimitType)TeamRankLimitType < LimitType.None_Max;
        }
        /// <summary>
        /// 合言葉が制限値内な文字列かチェック。
        /// </summary>
        /// <returns></returns>
        public bool CheckTestWord()
        {
            // A word of exactly TEST_WORD_LENGTH_MAX characters still passes. Length counts UTF-16
            // code units.
            return TestWord.Length <= TagBattleDefine.TEST_WORD_LENGTH_MAX;
        }
        /// <summary>
        /// コメントが制限値内な文字列かチェック。
        /// </summary>
        /// <returns></returns>
        public bool CheckComment()
        {
            return Comment.Length <= TagBattleDefine.COMMENT_LENGTH_MAX;
        }
        /// <summary>
        /// 接続形態が存在する値かチェック。
        /// </summary>
        /// <returns></returns>
        public bool CheckConnectionType()
        {
            // With None_Max implicitly 3, only 1 (Bluetooth) and 2 (WebSocket) pass.
            return ConnectionType.None < (ConnectionType)ConnectionTypeValue && (ConnectionType)ConnectionTypeValue < ConnectionType.None_Max;
        }
        /// <summary>
        /// LimitType型のチームランク制限タイプをStringで返す。
        /// </summary>
        /// <returns></returns>
        public string GetTeamRankLimitType()
        {
            try
            {
                LimitType limitType = (LimitType)TeamRankLimitType;

                // Under and Equal have their own message keys. Any other value, and the catch
                // path, use the Over text.
                switch (limitType)
                {
                    case LimitType.Over:    return MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0");
                    case LimitType.Under:   return MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_1");
                    case LimitType.Equal:   return MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_2");
                    default:                return MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0");
                }
            }
            catch (System.Exception e)
            {
                DebugTool.LogWarning(e.Message);
                return MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0");
            }
        }
        /// <summary>
        /// チームランクを返す。
        /// </summary>
        /// <returns></returns>
        public string GetTeamRank()
        {
            // The result's rank_id and rank_name are read right away, so TeamRankValue should name
            // an existing rank; Validate checks this through CheckTeamRankValue.
            var rank = MasterDB.GetUserBattleRankById(TeamRankValue);

            // チームランクが 0 の場合はチームランクなしに設定
            return rank.rank_id > 0 ? rank.rank_name : MasterDB.GetUserBattleRank(0).rank_name;
        }

        /// <summary>
        /// The values are not contiguous: Equal is 4. None and None_Max only bound the valid range
        /// checked by CheckTeamRankType.
        /// </summary>
        public enum LimitType
        {
            None = 0,
            Over = 1,
            Under = 2,
            Equal = 4,
            None_Max = 5
        }

        /// <summary>
        /// None_Max takes the next value, 3, and serves only as the upper bound in
        /// CheckConnectionType.
        /// </summary>
        public enum ConnectionType
        {
            None = 0,
            Bluetooth = 1,
            WebSocket = 2,
            None_Max
        }
    }
}
