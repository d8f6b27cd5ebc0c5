/*
 * Keeps card rarity rows indexed by rarity and card_mode packed into one integer. ByCardRarity
 * resolves a row through that key. GetSellCurrencyNum derives a sell amount from the row and the
 * card level. Initialize must run first.
 */
using System.Collections.Generic;

public static class MasterDBCardRarity
{
	/// <summary>
	/// カードマスタテーブル
	/// </summary>
	public static List<Row> masterTable{ get; private set; }

	private static Dictionary<int,int> masterMap;

	/// <summary>
	/// ゲームマスタ初期化
	/// </summary>
	public static void Initialize(string path, AssetHolder assetholder)
	{
		masterTable = new List<Row>();
		masterMap = new Dictionary<int, int>();

		List<Row> tmpTable = MasterDBCSVUtil.ToObject<Row>( assetholder.GetString( path ), path );

		foreach( Row row in tmpTable )
		{
			masterMap[ mapKey( row.rarity_id, row.card_mode) ] = masterTable.Count;
			masterTable.Add( row );
		}
	}

	public static int mapKey( CardRarity rarity_id, int card_mode)
	{
		// Rarity 3 with mode 2 gives 302. Both overloads compute the same key, so enum and int
		// callers reach the same row. Keys stay distinct only while card_mode is between 0 and 99.
		return (int)rarity_id * 100 + card_mode;
	}

	public static int mapKey( int rarity_id, int card_mode)
	{
		return rarity_id * 100 + card_mode;
	}

	/// <summary>
	/// 指定したカード情報を取得する
	/// </summary>
	public static Row ByCardRarity( CardRarity id, int card_mode)
	{
		return ByCardRarity((int)id, card_mode);
	}
	public static Row ByCardRarity( int id, int card_mode)
	{
		// A missing rarity and mode pair fails the assert and returns null.
		if( ! masterMap.ContainsKey(mapKey(id, card_mode) ) )
		{
			DebugTool.Assert(false, "id:" + id + " card_mode" + card_mode+ "に対応する行は無い" );
			return null;
		}
		return masterTable[ masterMap[mapKey(id, card_mode) ] ];
	}
    public static int GetSellCurrencyNum(CardRarity id, int card_mode, int card_level)
    {
		var row = ByCardRarity(id, card_mode);
		// Base amount plus a fixed increment for each level above 1. Base 100, increment 10 and
		// level 5 give 100 + 10 * 4 = 140.
		return row.base_sell_currency_num + (row.add_sell_currency_num * (card_level - 1));
    }

    /// <summary>
	/// カードマスタのテーブル行
	/// </summary>
	public class Row
	{
		public CardRarity rarity_id;
		public int card_mode;
		public string rarity_name;
		public int card_level_max;
		public int base_sell_currency_num;
		public int add_sell_currency_num;
	}
}
