// カードの種類 (table_master_card_info.csv の card_mode)
public enum CardMode
{
	card = 1,	// 通常カード
}
