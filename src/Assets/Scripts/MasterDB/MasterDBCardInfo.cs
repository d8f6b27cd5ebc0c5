/*
 * Keeps card master rows in a list plus a map from card_id to list index, both built by
 * Initialize. ByCardID resolves a row. GetHP, GetATK and GetDEF interpolate a stat between its
 * base and max values, using the grow rate that MasterDBGrowType returns for the card's rarity,
 * grow type and level. Both masters must be initialized before the stat getters are called.
 */
using System.Collections.Generic;

public static class MasterDBCardInfo
{
	/// <summary>
	/// カードマスタテーブル
	/// </summary>
	public static List<Row> masterTable{ get; private set; }

	/// <summary>
	/// Maps card_id to the row's position in masterTable.
	/// </summary>
	private static Dictionary<long,int> masterMap;

	/// <summary>
	/// ゲームマスタ初期化
	/// </summary>
	public static void Initialize(string path, AssetHolder assetholder)
	{
		masterTable = new List<Row>();
		masterMap = new Dictionary<long, int>();

		List<Row> tmpTable = MasterDBCSVUtil.ToObject<Row>( assetholder.GetString( path ), path );

		foreach( Row row in tmpTable )
		{
			// Count is read before Add, so it equals the new row's index. A repeated card_id
			// points the map at the later row, while both rows stay in masterTable.
			masterMap[ row.card_id ] = masterTable.Count;
			masterTable.Add( row );
		}
	}

	/// <summary>
	/// 指定したカード情報を取得する
	/// </summary>
	public static Row ByCardID( long card_id )
	{
		// An unknown ID logs a warning and returns null.
		if( ! masterMap.ContainsKey( card_id ) )
		{
			DebugTool.LogWarning( "card_id:" + card_id + "に対応するCardIDは無い" );
			return null;
		}
		return masterTable[ masterMap[ card_id ] ];
	}

	public static Row ByCardID( string id )
	{
		// Converts the string with Util.StringToLong and then uses the long overload.
		return ByCardID( Util.StringToLong( id, true ) );
	}
	/// <summary>
	/// 指定したカードのHPを取得する
	/// </summary>
	public static int GetHP( long card_id, int card_level )
	{
		var row  = ByCardID( card_id );
		int rate = MasterDBGrowType.getRate( row.rarity_id, row.grow_type, card_level );
		// The rate is in thousandths: base 100, max 300 and rate 500 give 100 + 200 * 500 / 1000 =
		// 200. Multiplying before dividing keeps integer precision. A rate of 0, which getRate
		// returns for a missing level, yields the base value.
		return row.hp_base + (row.hp_max-row.hp_base) * rate / 1000;
	}

	/// <summary>
	/// 指定したカードのATKを取得する
	/// </summary>
	public static int GetATK( long card_id, int card_level )
	{
		var row  = ByCardID( card_id );
		int rate = MasterDBGrowType.getRate( row.rarity_id, row.grow_type, card_level );
		return row.atk_base + (row.atk_max-row.atk_base) * rate / 1000;
	}

	/// <summary>
	/// 指定したカードのDEFを取得する
	/// </summary>
	public static int GetDEF( long card_id, int card_level )
	{
		var row  = ByCardID( card_id );
		int rate = MasterDBGrowType.getRate( row.rarity_id, row.grow_type, card_level );
		return row.def_base + (row.def_max-row.def_base) * rate / 1000;
	}

	/// <summary>
	/// カードマスタのテーブル行
	/// </summary>
	public class Row
	{
		public long card_id;
		public CardRarity rarity_id;
		public int card_mode;
		public string card_name;
		public CharacterID character_id;
		public CardType card_type;
		public int hp_base;
		public int hp_max;
		public int atk_base;
		public int atk_max;
		public int def_base;
		public int def_max;
		public int grow_type;
		public int super_combo_id;
	    public int card_no;
        public bool can_copy;//コピーカードが作れるか
	}
}
