/*
 * Sends shop list and purchase requests. The row overload of ShopItemBuy only forwards the row's
 * shop_item_id to the int overload.
 */
namespace Sollavo.Lib.Web.Api.Shop
{
	public class Request : Api.Base
	{
		/// <summary>
		/// ショップのアイテム一覧を取得
		/// </summary>
		public static void ShopItemList(int shopId)
		{
			string url = "/Shop/ShopItemList";
			string postdata = "shop_id=" + shopId;
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// ショップのアイテムを購入
		/// </summary>
		public static void ShopItemBuy(MasterDBShopItem.Row shopItem, int num)
		{
			ShopItemBuy(shopItem.shop_item_id, num);
		}
		public static void ShopItemBuy(int shopItemId, int num)
		{
			string url = "/Shop/ShopItemBuy";
			string postdata = "shop_item_id=" + shopItemId;
			// Example: item 12 and num 3 post "shop_item_id=12&num=3".
			postdata += "&num=" + num;
			Api.Base.CommonRequest (url, postdata, true);
		}
	}
}
