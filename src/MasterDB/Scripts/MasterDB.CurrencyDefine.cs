// 通貨マスタ (table_master_currency.csv) の currency_type
public partial class MasterDB
{
	public class CurrencyDefine
	{
		public enum CurrencyType
		{
			Orb = 2,		// ゼニー
			Point = 3,		// フレンドポイント
		}
	}
}
