// マスタ CSV の読み込み。見出し行の列名でオブジェクトに入れる (SimpleCSV.CSVMapper)。
// マスタの書式: 数値の空欄/NULL は 0, 文字列の NULL は空, bool は 0/1, 日時は "yyyy-MM-dd HH:mm:ss"。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SupportClass;

public static class CSVUtil
{
	public static List<T> ToObject<T>(string csv) where T : new()
	{
		SimpleCSV.CSVMapper mapper = new SimpleCSV.CSVMapper();
		// Each importer converts one cell by the target field's type, and numbers parse with the
		// invariant culture. A blank or NULL cell becomes 0, but any other non-number throws out
		// of ToObject.
		mapper.RegisterImporter<int>((str) => IsNull(str) ? 0 : int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture));
		mapper.RegisterImporter<long>((str) => IsNull(str) ? 0L : long.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture));
		mapper.RegisterImporter<float>((str) => IsNull(str) ? 0f : float.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture));
		// Unlike IsNull, string cells are not trimmed, so only an exact NULL (any case) becomes
		// empty; " NULL " is kept as written.
		mapper.RegisterImporter<string>((str) => str.ToUpper() == "NULL" ? string.Empty : str);
		// A bool is true unless the cell is blank, NULL, 0 or false in any case, so "1" or "yes"
		// both give true.
		mapper.RegisterImporter<bool>((str) => !IsNull(str) && str.Trim() != "0" && str.Trim().ToLower() != "false");
		mapper.RegisterImporter<DateTime>((str) => IsNull(str) ? new DateTime() : DateTime.ParseExact(str.Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		mapper.ignoreEmptyLine = true;
		return mapper.ToObject<T>(csv);
	}

	// 行ごとの項目 (ArrayList of ArrayList of string)。空行は飛ばす。
	public static ArrayList csvparse(string csv)
	{
		ArrayList rows = new ArrayList();
		foreach (List<string> row in CsvTokenizer.Parse(csv))
		{
			if (!CsvTokenizer.IsEmptyRow(row))
			{
				rows.Add(new ArrayList(row));
			}
		}
		return rows;
	}

	private static bool IsNull(string str)
	{
		// Trimming makes cells with only spaces count as blank.
		return str.Trim().Length == 0 || str.Trim().ToUpper() == "NULL";
	}
}
