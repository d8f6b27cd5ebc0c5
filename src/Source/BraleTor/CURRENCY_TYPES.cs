namespace BraleTor
{
	// 通貨マスタ (table_master_currency.csv) の currency_type のうち、クエスト結果でコイン演出を出すもの
	public enum CURRENCY_TYPES
	{
		SHOP_COIN = 5,		// イベントショップのコイン
		MARATHON_COIN = 8,	// マラソンイベントのコイン
	}
}
