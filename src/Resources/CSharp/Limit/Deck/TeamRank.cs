namespace Sollavo.Lib.Limit.Deck
{
    /// <summary>
    /// 戦力等級指定
    /// </summary>
    public class TeamRank : TeamRankBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="limitValue">制限値</param>
        public TeamRank(int limitValue) : base(limitValue)
        {
        }

        /// <summary>
        /// 戦力チェック
        /// </summary>
        /// <param name="battleRank">戦力</param>
        /// <returns></returns>
        protected override bool CheckTeamRank(int battleRank)
        {
            // Passes only on an exact rank id match. Ranks on either side of the limit fail.
            return battleRank == _limitValue;
        }
    }
}
