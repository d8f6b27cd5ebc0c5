/*
 * Turns CSV text into a list of objects by registering converters for each field type on a
 * SimpleCSV mapper, parsing, and then removing them. Empty or NULL cells, in any letter case,
 * become 0, 0.0f, an empty string or the None value; the exception is rarity, which must parse to
 * 1 through 6. A parse failure is logged with the path and yields an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CardCSVUtil
{
	public static List<T> ToObject<T>(string text, string path) where T : new()
	{
		SimpleCSV.CSVMapper mapper = new SimpleCSV.CSVMapper();
		mapper.RegisterImporter<int>(fieldToInt);
		mapper.RegisterImporter<float>(fieldToFloat);
		mapper.RegisterImporter<string>(stringToString);
		mapper.RegisterImporter<CharacterID>(stringToCardCharacter);
		mapper.RegisterImporter<CardRarity>(stringToCardRarity);
		mapper.RegisterImporter<CardType>(stringToCardType);
		mapper.ignoreEmptyLine = true;
		
		List<T> list = new List<T>();
		try
		{
			list = mapper.ToObject<T>(text);
		}
		catch(Exception e)
		{
			DebugTool.LogError(string.Format("CSVキャラテーブルのロードに失敗\npath:{0}\ne:{1}", path, e.ToString()));
		}
		
		// This runs after the catch as well, so the converters are removed even when parsing
		// failed.
		mapper.UnRegisterImporters();
		
		return list;
	}
	
	private static int fieldToInt(string str)
	{
		if(str == string.Empty || str.ToUpper() == "NULL")
		{
			return 0;
		}
		return Util.StringToInt(str);
	}

	private static float fieldToFloat(string str)
	{
		if(str == string.Empty || str.ToUpper() == "NULL")
		{
			return 0.0f;
		}
		return Util.StringToFloat(str);
	}
	
	private static string stringToString(string str)
	{
		if(str.ToUpper() == "NULL")
		{
			return string.Empty;
		}
		return str;
	}
	
	private static CharacterID stringToCardCharacter(string str)
	{
		if (str == string.Empty || str.ToUpper() == "NULL")
		{
			return CharacterID.None;
		}
		return CardUtil.StrToCharacterID(str);
	}
	
	private static CardRarity stringToCardRarity(string str)
	{
		// There is no empty or NULL check here, so every rarity cell must hold a number; the
		// assert covers values 1 to 6.
		int n = Util.StringToInt(str, true);
		DebugTool.Assert(0<n&&n<=6);
		return (CardRarity)n;
	}
	
	private static CardType stringToCardType(string str)
	{
		if(str == string.Empty || str.ToUpper() == "NULL")
		{
			return CardType.None;
		}
		
		int n = Util.StringToInt(str, true);
		DebugTool.Assert(0<n&&n<=3, string.Format("n:{0}", n));
		return (CardType)n;
	}
}
