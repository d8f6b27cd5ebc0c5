/*
 * Aliases two CardRarity values as constants under DataTable.CardOriginal.Rarity.
 */
namespace DataTable
{
	// カードの元データの定数
	public static class CardOriginal
	{
		public static class Rarity
		{
			public const CardRarity R = CardRarity.R;
			public const CardRarity SR = CardRarity.SR;
		}
	}
}
