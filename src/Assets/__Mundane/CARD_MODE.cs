namespace AppTypes
{
	// カードの種類 (CardInfo.cardMode, カードマスタの card_mode の値)
	public static class CARD_MODE
	{
		public const int NORMAL = 1;	// 通常カード
		public const int CLONE = 2;		// クローン (同じレアリティ・属性のカードの合成素材)
	}
}
