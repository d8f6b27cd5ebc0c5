namespace Sollavo.Def
{
	// 基本の通貨 (table_master_currency.csv の currency_id。currency_type も同じ値)
	public enum CURRENCY_TYPE
	{
		COIN = 2,	// ゼニー
		FP = 3,		// フレンドポイント
	}
}
