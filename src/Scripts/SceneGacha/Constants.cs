/*
 * Gacha enums whose values are cast from UserData enums, so they compare equal to the numbers
 * UserData uses.
 */
namespace SceneGacha
{
	public static class Constants
	{
		// ガチャの支払い種類 (UserData.PAYMENT_TYPE と同じ値)
		public enum GachaPaymentType
		{
			/// <summary>
			/// POINT takes ALL_VALUE rather than a single payment kind.
			/// </summary>
			POINT = (int)UserData.PAYMENT_TYPE.ALL_VALUE,
			GACHA_CHALLENGE = (int)UserData.PAYMENT_TYPE.CHALLENGE,
		}

		// プレミアムガチャのボタンを出す支払い通貨 (UserData.SHOP_ITEM と同じ currency_id)
		public enum PointType : long
		{
			LUCKY_GEM = (long)UserData.SHOP_ITEM.GEM,
			FILM = (long)UserData.SHOP_ITEM.GACHA_PT_1,
			PRESIDENT = (long)UserData.SHOP_ITEM.GACHA_PT_5,
			STAR_STONE = (long)UserData.SHOP_ITEM.GACHA_PT_10,
		}
	}
}
