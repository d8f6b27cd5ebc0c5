/*
 * Groups evolution material rows into lists keyed by rarity and card type packed into one integer,
 * so several rows can share a key. ByCardRarityAndType returns the list for a pair. Initialize
 * must run first.
 */
using System.Collections.Generic;

public static class MasterDBEvolutionMaterial
{
	/// <summary>
	/// カードマスタテーブル
	/// </summary>
	private static Dictionary<int, List<Row>> masterTable;

	/// <summary>
	/// ゲームマスタ初期化
	/// </summary>
	public static void Initialize(string path, AssetHolder assetholder)
	{
		masterTable = new Dictionary<int, List<Row>>();

		List<Row> tmpTable = MasterDBCSVUtil.ToObject<Row>( assetholder.GetString( path ), path );

		foreach( Row row in tmpTable )
		{
            var key = mapKey(row.rarity_id, row.user_card_type);
            List<Row> list;
            // The first row for a key creates its list, and later rows append to it, so each list
            // keeps CSV order.
            if (!masterTable.TryGetValue(key, out list))
            {
                list = new List<Row>();
            }
            list.Add(row);
            masterTable[key] =list;
		}
	}

	public static int mapKey( CardRarity rarity_id, CardType card_type)
	{
		// Rarity 4 with type 2 gives 402. This stays distinct while the card type value is between
		// 0 and 99.
		return (int)rarity_id * 100 + (int)card_type;
	}

	public static int mapKey( int rarity_id, int card_type)
	{
		return rarity_id * 100 + card_type;
	}

	/// <summary>
	/// 指定したカード情報を取得する
	/// </summary>
	public static List<Row> ByCardRarityAndType( CardRarity id, CardType card_type)
	{
		return ByCardRarityAndType((int)id, (int)card_type);
	}
	public static List<Row> ByCardRarityAndType( int rarity_id, int card_type)
	{
		// A missing pair fails the assert and returns a new empty list, so callers can iterate the
		// result without a null check.
		if( ! masterTable.ContainsKey(mapKey(rarity_id, card_type) ) )
		{
			DebugTool.Assert(false, "rarity_id:" + rarity_id + " card_type" + card_type+ "に対応する行は無い" );
			return new List<Row>();
		}
		// Returns the stored list itself, so a caller that changes it also changes the table.
		return masterTable[mapKey(rarity_id, card_type)];
	}

	/// <summary>
	/// カードマスタのテーブル行
	/// </summary>
	public class Row
	{
		public CardRarity rarity_id;
		public CardType user_card_type;
		public int evolution_num;
		public int currency_id;
		public int currency_num;
	}
}
