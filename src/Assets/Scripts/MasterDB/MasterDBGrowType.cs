/*
 * Keeps growth rate rows indexed by rarity, grow type and level packed into one integer.
 * MasterDBCardInfo calls getRate to scale card stats between base and max. Initialize must run
 * before getRate.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterDBGrowType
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
			masterMap[ mapKey( row.rarity_id, row.grow_type, row.level ) ] = masterTable.Count;
			masterTable.Add( row );
		}
	}

	public static int mapKey( CardRarity rarity_id, int grow_type, int level )
	{
		// Rarity 2, grow type 5 and level 30 give 200000 + 5000 + 30 = 205030. Keys stay distinct
		// while level is below 1000 and grow_type is below 100.
		return (int)rarity_id * 100000 + grow_type * 1000 + level;
	}

	public static int getRate( CardRarity rarity_id, int grow_type, int level )
	{
		// A missing combination returns 0 instead of failing, so the card stat getters then fall
		// back to base values.
		if( !masterMap.ContainsKey( mapKey( rarity_id, grow_type, level) ) )
		{
			return 0;
		}

		Row row = masterTable[ masterMap[ mapKey( rarity_id, grow_type, level) ] ];
		return row.rate;
	}

	/// <summary>
	/// マスタのテーブル行
	/// </summary>
	public class Row
	{
		public CardRarity rarity_id;
		public int grow_type;
		public int level;
		public int rate;
	}
}
