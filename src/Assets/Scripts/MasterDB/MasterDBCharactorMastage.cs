/*
 * Loads character message rows keyed by message_id, and separately reads one rookie level value
 * from another CSV. The lookup methods scan every message and filter by charactor_type, and
 * optionally by condition_type. The nested enums give names to numeric category and condition
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterDBCharactorMessage
{
	/// <summary>
	/// 面白い事を言うキャラクターマスタ
	/// </summary>
	private static Dictionary<int, Row> masterTable;
    /// <summary>
    /// Written only by InitializeLevel. It stays 0 until that method finds a row.
    /// </summary>
    public static int rookieLevel;

	/// <summary>
	/// ゲームマスタ初期化
	/// </summary>
	public static void Initialize(string path, AssetHolder assetholder)
	{
		masterTable = new Dictionary<int, Row>();
		List<Row> tmpTable = MasterDBCSVUtil.ToObject<Row>( assetholder.GetString( path ), path );

		foreach( Row row in tmpTable )
		{
			// Dictionary.Add throws if a message_id appears twice.
			masterTable.Add( row.message_id, row );
		}
	}

    /// <summary>
    /// ゲームマスタ初期化
    /// </summary>
    public static void InitializeLevel(string path, AssetHolder assetholder)
    {

        // Only the first row is read and later rows are ignored. An empty CSV leaves rookieLevel
        // unchanged.
        var tmpLevel = MasterDBCSVUtil.ToObject<Level>(assetholder.GetString(path), path);

        foreach (Level row in tmpLevel)
        {
            rookieLevel = row.rookie_level;
            break;
        }
    }

	/// <summary>
	/// 指定したキャラクター情報を取得する
	/// </summary>
	public static List<Row> ByCharactorType( int charactor_type )
	{
        var table = new List<Row>();
        // A linear scan over all messages. No match gives an empty list, and the order follows
        // dictionary enumeration.
        foreach(var row in masterTable.Values)
        {
            if(row.charactor_type == charactor_type)
            {
                table.Add(row);
            }
        }
        return table;
	}

	/// <summary>
	/// 指定したキャラクター情報を取得する
	/// </summary>
	public static List<Row> ByCharactorTypeAndConditionType( int charactor_type, int condition_type )
	{
        var table = new List<Row>();
        foreach(var row in masterTable.Values)
        {
            // A row is included only when both the type and the condition match.
            if(row.charactor_type == charactor_type && row.condition_type == condition_type)
            {
                table.Add(row);
            }
        }
        return table;
	}

	/// <summary>
	/// キャラクターのマスタテーブル行
	/// </summary>
	public class Row
	{
		public int message_id;
		public int charactor_type;
		public int category;
        public int condition_type;
        public int condition_value;
		public string message;
	}

    public class Level
    {
        public int rookie_level;
    }

    public enum Category
    {
        Basic = 1,
        Tag = 2,
        Induct = 3,
        Free = 4,
    }

    public enum ConditionTypeBasic
    {
        SP = 1,//SP
        MedalOver = 2,//メダルMax
        Fighter = 3,//ファイター
        Gem = 4,//リアルマネー
        Challenge = 5//初めてチャレンジ
    }
    public enum ConditionTypeInduct
    {
        Present = 1,//プレゼント
        Gacha = 2,//ガチャ
        MedalUnder = 3//メダルMin
    }
}
