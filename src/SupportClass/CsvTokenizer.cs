// CSV の字句分け: カンマ区切り、ダブルクォートで囲んだ項目(カンマ・改行・"" を含められる)、CRLF/LF、先頭の BOM。
// 空行は項目 1 つ(空文字列)の行になる。
using System.Collections.Generic;
using System.Text;

namespace SupportClass
{
	public static class CsvTokenizer
	{
		public static List<List<string>> Parse(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			// Null or empty text gives no rows, while a lone newline gives one row with one empty
			// field.
			if (string.IsNullOrEmpty(text))
			{
				return rows;
			}
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			int i = text[0] == '\uFEFF' ? 1 : 0;
			for (; i < text.Length; ++i)
			{
				char c = text[i];
				// Inside quotes, commas and line breaks are literal and a doubled quote is one
				// quote, e.g. "a""b" gives a"b; a single quote closes quoting.
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						++i;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					// Quoting can start mid-field and text after it is appended, so ab"c,d"e is
					// one field abc,de.
					quoted = true;
				}
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Length = 0;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						++i;
					}
					row.Add(field.ToString());
					field.Length = 0;
					rows.Add(row);
					row = new List<string>();
				}
				else
				{
					field.Append(c);
				}
			}
			// Emits a last row that has no trailing break; after a final newline nothing more is
			// added.
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}

		public static bool IsEmptyRow(List<string> row)
		{
			return row.TrueForAll(string.IsNullOrEmpty);
		}
	}
}
