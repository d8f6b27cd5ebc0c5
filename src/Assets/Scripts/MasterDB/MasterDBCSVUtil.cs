/*
 * Wraps SimpleCSV.CSVMapper to turn CSV text into a list of T. It registers converters for int,
 * long, float, string, bool, DateTime and three game enums, maps the text, then unregisters them.
 * Most converters turn an empty cell or "NULL" in any case into a default value. A mapping failure
 * is logged with the path and gives an empty list, so the master tables built on it end up empty
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 簡単にCSVをマスタオブジェクトにします
/// ファイル拡張子や、values格納場所を指定します
/// </summary>
public class MasterDBCSVUtil
{
	public static List<T> ToObject<T>( string text, string path ) where T : new()
    {
		SimpleCSV.CSVMapper mapper = new SimpleCSV.CSVMapper();

		mapper.RegisterImporter<int>( FieldToInt );
		mapper.RegisterImporter<long>( FieldToLong );
		mapper.RegisterImporter<float>( FieldToFloat );
		mapper.RegisterImporter<string>( StringToString );
		mapper.RegisterImporter<bool>( StringToBool );
        mapper.RegisterImporter<DateTime>(FieldToDateTime);
        mapper.RegisterImporter<CharacterID>(StringToCardCharacter);
        mapper.RegisterImporter<CardRarity>(StringToCardRarity);
        mapper.RegisterImporter<CardType>(StringToCardType);

		mapper.ignoreEmptyLine = true;

		List<T> list = new List<T>();
		// If mapping throws, the empty list created above is returned and no partial rows are
		// kept.
		try{ list = mapper.ToObject<T>( text ); }
		catch( Exception e ){ DebugTool.LogError( "CSV電波を受信失敗！！！！！\npath:" + path + "\ne:" + e.ToString() ); }
		// The catch does not rethrow, so importers are removed after every call, whether it
		// succeeded or failed.
		mapper.UnRegisterImporters();
		return list;
    }

    private static int FieldToInt(string str)
    {
		// "", "null" and "NULL" all give 0 here before any parsing happens. The long and float
		// converters follow the same rule.
		if( str == string.Empty || str.ToUpper() == "NULL")
			return 0;
        int target = Util.StringToInt(str, false);
        return target;
    }

    private static long FieldToLong(string str)
    {
		if( str == string.Empty || str.ToUpper() == "NULL")
			return 0;
        long target = Util.StringToLong(str, false);
        return target;
    }
    
    private static float FieldToFloat(string str)
    {
		if( str == string.Empty || str.ToUpper() == "NULL")
			return 0;
        float target = Util.StringToFloat(str, false);
        return target;
    }
    
    private static string StringToString(string str)
    {
		// Only "NULL" in any case becomes empty. An empty cell passes through unchanged.
		if( str.ToUpper() == "NULL")
			return string.Empty;
        return str;
    }

    private static bool StringToBool(string str)
    {
		// "NULL" is false. Otherwise any non-zero integer is true, so "1" gives true and "2" also
		// gives true.
		if( str.ToUpper() == "NULL") return false;

		int flag = Util.StringToInt( str, true );
		return flag != 0;
    }

    private static CharacterID StringToCardCharacter(string str)
    {
		if( str == string.Empty || str.ToUpper() == "NULL")
			return CharacterID.None;

        int id = Util.StringToInt(str, true);
        return (CharacterID)id;
    }

    private static System.DateTime FieldToDateTime(string str)
    {
        var date = new DateTime();
        try
        {
			// Only the exact "yyyy-MM-dd HH:mm:ss" layout parses. On failure the error is logged
			// and default(DateTime), which is DateTime.MinValue, is returned.
			date = DateTime.ParseExact(str, 
				"yyyy-MM-dd HH:mm:ss", null );
        }
        catch( Exception e)
        {
			DebugTool.LogError("convertStringToDateTime str:" + str + " Failure e:" + e);
        }
        return date;
    }

    private static CardRarity StringToCardRarity(string str)
    {
        int rarity = Util.StringToInt(str, true);
		// The assert expects a value from 1 to 6, but the cast happens whatever the value is.
		DebugTool.Assert( 0 < rarity && rarity <= 6 ); // 1～6 のはず
        return (CardRarity)rarity;
    }

    private static CardType StringToCardType(string str)
    {
		// "NULL" maps to CardType.None. Any other value is checked against 1 to 3 and then cast.
		if( str.ToUpper() == "NULL")
			return CardType.None;

        int type = Util.StringToInt(str, true);
		DebugTool.Assert( 0 < type && type <= 3, "n:"+type );// 1～3 のはず
        return (CardType)type;
    }
}
