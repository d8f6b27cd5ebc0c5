/*
 * Holds one shop entry from the server, read through getters: remaining and maximum purchase
 * counts, the payment currency and amount, and the reward; ExistsStock is the only logic, checking
 * a wanted quantity against the stock.
 */
namespace Sollavo.Lib.Web.Api.Shop
{
	/// <summary>
	/// ショップのアイテム
	/// </summary>
	public class ShopItem
	{
		public const int STOCK_INFINITY = -999;	// 在庫無制限

		public int		shopItemId;
		public int		stock;			// 残りの購入可能数
		public int		maxStock;		// 購入可能数
		public long		paymentValue;	// 支払う通貨ID
		public int		paymentAmount;	// 支払う数
		public Sollavo.Lib.Web.Api.Reward.Reward reward;

		public int ShopItemId
		{
			get {
				return this.shopItemId;
			}
		}
		public int Stock
		{
			get {
				return this.stock;
			}
		}
		public int MaxStock
		{
			get {
				return this.maxStock;
			}
		}
		public long PaymentValue
		{
			get {
				return this.paymentValue;
			}
		}
		public int PaymentAmount
		{
			get {
				return this.paymentAmount;
			}
		}
		public Sollavo.Lib.Web.Api.Reward.Reward Reward
		{
			get {
				return this.reward;
			}
		}

		/// <summary>
		/// num個の在庫があるか
		/// </summary>
		public bool ExistsStock(int num)
		{
			// STOCK_INFINITY accepts any num; otherwise num 3 fails with stock 2 and passes with
			// stock 3.
			return this.stock == STOCK_INFINITY || num <= this.stock;
		}
	}
}
