// CSV の 1 行を項目に分ける (ストアプラグインからの通知文字列など)。
using System.Collections.Generic;

public static class CsvPerser
{
	public static string[] decodeLine(string line)
	{
		List<List<string>> rows = SupportClass.CsvTokenizer.Parse(line);
		// Only the first parsed row is returned, and empty input gives an empty array.
		return rows.Count == 0 ? new string[0] : rows[0].ToArray();
	}
}
