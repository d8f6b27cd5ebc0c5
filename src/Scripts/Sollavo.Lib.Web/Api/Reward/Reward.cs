/*
 * Generic reward whose rewardValue is a reward-card id or a currency id, depending on rewardType.
 * The card properties resolve through MasterDB.GetRewardCardById, and the currency ones cast the
 * value to int.
 */
namespace Sollavo.Lib.Web.Api.Reward
{
	/// <summary>
	/// 報酬 (チャレンジ・ランキング・ショップ・タワーの報酬)
	/// </summary>
	public class Reward
	{
		public int		rewardType;		// 報酬の種類 (BraleTor.RewardType)
		public long		rewardValue;	// カード報酬ID または 通貨ID
		public int		rewardNum;		// 個数
		public bool		isRecommend;	// おすすめ報酬か

		public long RewardValue
		{
			get {
				return this.rewardValue;
			}
		}

		public bool IsCard()
		{
			return this.rewardType == (int)BraleTor.RewardType.CARD;
		}
		public bool IsCurrency()
		{
			return this.rewardType == (int)BraleTor.RewardType.CURRENCY;
		}

		private MasterDB.RewardCard RewardCard
		{
			get {
				// The lookup runs on every property read; the card getters expect IsCard to be
				// true and the id to exist in MasterDB.
				return MasterDB.GetRewardCardById(this.rewardValue);
			}
		}
		public long CardId
		{
			get {
				return this.RewardCard.card_id;
			}
		}
		public int CardLevel
		{
			get {
				return this.RewardCard.card_level;
			}
		}
		public int CardRank
		{
			get {
				return this.RewardCard.rank;
			}
		}

		public int CurrencyId
		{
			get {
				return (int)this.rewardValue;
			}
		}
		public MasterDB.CurrencyImage CurrencyImage
		{
			get {
				return MasterDB.GetCurrencyImageById(this.CurrencyId);
			}
		}

		/// <summary>
		/// 報酬の簡易表記 ([レア度]カード名xN / 通貨名xN)
		/// </summary>
		public string makeRewardSimpleText()
		{
			if (IsCard()) {
				MasterDBCardInfo.Row card = MasterDBCardInfo.ByCardID(this.CardId);
				string text = "[" + MasterDBCardRarity.ByCardRarity(card.rarity_id, card.card_mode).rarity_name + "]" + card.card_name;
				// Example: one card gives "[rarity]name" with no count and three give
				// "[rarity]namex3"; currencies always show the count, even x1.
				return (1 < this.rewardNum) ? text + "x" + this.rewardNum : text;
			}
			if (IsCurrency()) {
				return MasterDB.GetCurrencyById(this.CurrencyId).currency_name + "x" + this.rewardNum;
			}
			// Any other reward type yields an empty string.
			return string.Empty;
		}
	}
}
