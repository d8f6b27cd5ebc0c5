/*
 * Caches shop item lists by shop id from JSON replies. List and buy replies share one shape, so
 * both go through SetShopItems, which overwrites the entry for the reply's shopId. Clear drops
 * every cached shop.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Shop
{
	public class Response : Api.Base
	{
		/// <summary>
		/// ショップのアイテム一覧 (購入の結果も購入後の一覧)
		/// </summary>
		private class ShopItemListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public int				    shopId;
			public List<ShopItem>	    shopItems;
		}

		// ショップID別のアイテム一覧
		public static Dictionary<int, List<ShopItem>> shopItems = new Dictionary<int, List<ShopItem>>();

		/// <summary>
		/// ショップのアイテム一覧を取得
		/// </summary>
		public static int GetShopItemList(string json)
		{
			return SetShopItems(json);
		}

		/// <summary>
		/// ショップのアイテムの購入結果を取得
		/// </summary>
		public static int GetShopItemBuy(string json)
		{
			return SetShopItems(json);
		}

		private static int SetShopItems(string json)
		{
			ShopItemListResponse res = JsonUtil.ToObject<ShopItemListResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// A missing item list is stored as empty, so a shop that has been fetched never
				// maps to null.
				shopItems[res.shopId] = res.shopItems ?? new List<ShopItem>();
			}
			return res.code;
		}

		public static void Clear()
		{
			// A new dictionary is assigned rather than clearing the old one, so earlier references
			// keep the old contents.
			shopItems = new Dictionary<int, List<ShopItem>>();
		}
	}
}
