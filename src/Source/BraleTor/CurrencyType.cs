namespace BraleTor
{
	// 通貨マスタ (table_master_currency.csv) の currency_type のうち、クエストの報酬表示で分けるもの
	public enum CurrencyType
	{
		EVO = 4,			// ファイターのランクアップ素材
		AROUSAL_ITEM = 12,	// カード強化素材
	}
}
