// カードの属性 (table_master_card_info.csv の card_type: 1～3)
// 相性: 赤は緑に、緑は青に、青は赤に強い
public enum CardType
{
	None = 0,
	Red = 1,
	Green = 2,
	Blue = 3,
	SPRIT = 4,	// 合成素材の属性を問わない
}
