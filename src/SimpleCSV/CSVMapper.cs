// CSV テキストをオブジェクトのリストにする。1 行目(空行を除く)が見出しで、見出しと同名の public フィールド/プロパティに入れる。
// 型ごとの変換は RegisterImporter で登録したものを使い、無ければ既定の変換
// (文字列, 数値・bool・DateTime は不変カルチャ, enum は数値か名前, List<T> は "[1,2,3]" や "1,2,3") を使う。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using SupportClass;

namespace SimpleCSV
{
	public class CSVMapper
	{
		/// <summary>
		/// When false, a row that CsvTokenizer.IsEmptyRow reports as empty still adds a new T to
		/// the list; blank rows before the header are skipped either way.
		/// </summary>
		public bool ignoreEmptyLine = false;

		private Dictionary<Type, ImporterFunc> importers = new Dictionary<Type, ImporterFunc>();

		public void RegisterImporter<Value>(ImporterFunc<Value> importer)
		{
			// The importer is keyed by the exact type, so registering again for the same type
			// replaces the earlier one. One for an element type such as int is also used for each
			// item of a List<int>.
			importers[typeof(Value)] = (string input) => importer(input);
		}

		public void UnRegisterImporters()
		{
			importers.Clear();
		}

		public List<T> ToObject<T>(string text) where T : new()
		{
			List<T> list = new List<T>();
			List<List<string>> rows = CsvTokenizer.Parse(text);
			int index = 0;
			// The header is the first non-empty row, so text that is empty or only blank rows
			// gives an empty list.
			while (index < rows.Count && CsvTokenizer.IsEmptyRow(rows[index]))
			{
				++index;
			}
			if (index >= rows.Count)
			{
				return list;
			}
			List<string> header = rows[index];
			MemberInfo[] members = new MemberInfo[header.Count];
			for (int col = 0; col < header.Count; ++col)
			{
				// Matching is case-sensitive. A header with no public writable member gets null
				// here, so that column is silently ignored.
				members[col] = FindMember(typeof(T), header[col].Trim());
			}
			for (++index; index < rows.Count; ++index)
			{
				List<string> row = rows[index];
				if (ignoreEmptyLine && CsvTokenizer.IsEmptyRow(row))
				{
					continue;
				}
				// T is boxed before the loop so that SetValue on a struct T changes this box,
				// which the cast below then unboxes with the values set.
				object obj = new T();
				// A short row leaves its trailing members as the constructor set them; cells
				// beyond the header are dropped.
				for (int col = 0; col < members.Length && col < row.Count; ++col)
				{
					FieldInfo field = members[col] as FieldInfo;
					PropertyInfo prop = members[col] as PropertyInfo;
					if (field != null)
					{
						field.SetValue(obj, Convert(row[col], field.FieldType));
					}
					else if (prop != null)
					{
						prop.SetValue(obj, Convert(row[col], prop.PropertyType), null);
					}
				}
				list.Add((T)obj);
			}
			return list;
		}

		private static MemberInfo FindMember(Type type, string name)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			// Readonly fields are passed over. A field wins over a property of the same name, and
			// a property needs a setter.
			if (field != null && !field.IsInitOnly)
			{
				return field;
			}
			PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			return prop != null && prop.CanWrite ? prop : null;
		}

		private object Convert(string str, Type type)
		{
			ImporterFunc importer;
			// Registered importers come before every built-in case, even string and blank input.
			if (importers.TryGetValue(type, out importer))
			{
				return importer(str);
			}
			if (type == typeof(string))
			{
				return str;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elementType = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				// "[1, 2,3]" becomes "1, 2,3", is split on every comma, and each item is trimmed,
				// unquoted and converted. "[]" or a blank cell gives an empty list, not null.
				string inner = str.Trim().TrimStart('[').TrimEnd(']');
				if (inner.Trim().Length > 0)
				{
					foreach (string item in inner.Split(','))
					{
						list.Add(Convert(item.Trim().Trim('"'), elementType));
					}
				}
				return list;
			}
			if (str.Trim().Length == 0)
			{
				// A blank cell gives 0, false or enum value 0 for value types and null for others.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsEnum)
			{
				long number;
				// A number such as "7" maps to that enum value even if no member has it; otherwise
				// the name is parsed ignoring case.
				if (long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					return Enum.ToObject(type, number);
				}
				return Enum.Parse(type, str.Trim(), true);
			}
			if (type == typeof(bool))
			{
				string s = str.Trim();
				// Only "1" or "true" in any case gives true; "yes" gives false.
				return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(str, CultureInfo.InvariantCulture);
			}
			// Other types parse with the invariant culture, so "1.5" works for a double whatever
			// the device locale. Bad text throws.
			return System.Convert.ChangeType(str.Trim(), type, CultureInfo.InvariantCulture);
		}
	}
}
