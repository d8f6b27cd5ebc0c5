/*
 * Base for limits on a deck's battle rank. Check sums the deck's total attack, defense and HP,
 * then maps that sum to a rank record through MasterDB.GetUserBattleRank. The record's rank_id
 * goes to the subclass's CheckTeamRank comparison against the limit value.
 */
using UnityEngine;

namespace Sollavo.Lib.Limit.Deck
{
    /// <summary>
    /// 戦力等級ベースクラス
    /// </summary>
    public abstract class TeamRankBase : Base
    {
        /// <summary>
        /// 戦力チェック
        /// </summary>
        /// <param name="battleRank">戦力</param>
        /// <returns></returns>
        protected abstract bool CheckTeamRank(int battleRank);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="limitValue">制限値</param>
        public TeamRankBase(int limitValue) : base(limitValue)
        {
        }

        /// <summary>
        /// チェック
        /// </summary>
        /// <returns></returns>
        public override bool Check(global::Deck deck, Mate mate = null, DeckSelecter selecter = null)
        {
            // For example, totals of 1000 attack, 800 defense and 1200 HP give 3000, and that
            // value is then looked up.
            var battleTotalOrg = deck.GetTotalAtk() + deck.GetTotalDef() + deck.GetTotalHp();
            var battleRank = MasterDB.GetUserBattleRank(battleTotalOrg);
            return CheckTeamRank(battleRank.rank_id);
        }

    }
}
