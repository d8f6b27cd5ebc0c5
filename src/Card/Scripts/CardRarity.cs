// カードのレアリティ (table_master_card_info.csv の rarity_id: 1～6)
public enum CardRarity
{
	/// <summary>
	/// Gold shares the value 3 with SR, so Gold and SR compare equal.
	/// </summary>
	N = 1,
	R = 2,
	SR = 3,
	SSR = 4,
	UR = 5,
	UUR = 6,

	// 金以上の演出を出すレアリティ
	Gold = SR,
}
