// The master data the stand-in server reads (the game's own CSV tables under src/Resources/MasterDB): rows by column name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
	public sealed class Row : Dictionary<string, string>
	{
		public int I(string col)
		{
			return TryGetValue(col, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
		}

		public long L(string col)
		{
			return TryGetValue(col, out string v) && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : 0;
		}

		public double F(string col)
		{
			return TryGetValue(col, out string v) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
		}

		public string S(string col)
		{
			return TryGetValue(col, out string v) ? v : "";
		}

		public DateTime D(string col)
		{
			return DateTime.TryParse(S(col), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.MinValue;
		}
	}

	public sealed class Master
	{
		readonly Dictionary<string, List<Row>> tables = new Dictionary<string, List<Row>>();
		readonly string dir;

		public Master(string dir)
		{
			this.dir = dir;
		}

		// The folder src/Resources/MasterDB above the running program (or the working folder).
		public static string FindDir()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (string d = start; d != null; d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar)))
				{
					string m = Path.Combine(d, "src", "Resources", "MasterDB");
					if (Directory.Exists(m))
					{
						return m;
					}
				}
			}
			return null;
		}

		// A table by its short name ("card_info" reads table_master_card_info.csv.txt); a missing table has no rows.
		public List<Row> this[string name]
		{
			get
			{
				if (!tables.TryGetValue(name, out List<Row> rows))
				{
					string path = dir == null ? null : Path.Combine(dir, "table_master_" + name + ".csv.txt");
					tables[name] = rows = path != null && File.Exists(path) ? Parse(File.ReadAllText(path, Encoding.UTF8)) : new List<Row>();
				}
				return rows;
			}
		}

		public Row Find(string name, Func<Row, bool> match)
		{
			return this[name].FirstOrDefault(match);
		}

		static List<Row> Parse(string text)
		{
			var lines = new List<List<string>>();
			var cells = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			text = text.TrimStart('\uFEFF');
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					cells.Add(cell.ToString());
					cell.Clear();
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						i++;
					}
					cells.Add(cell.ToString());
					cell.Clear();
					lines.Add(cells);
					cells = new List<string>();
				}
				else
				{
					cell.Append(c);
				}
			}
			if (cell.Length > 0 || cells.Count > 0)
			{
				cells.Add(cell.ToString());
				lines.Add(cells);
			}
			var rows = new List<Row>();
			lines.RemoveAll(l => l.Count == 1 && l[0].Length == 0);
			for (int r = 1; r < lines.Count; r++)
			{
				var row = new Row();
				for (int k = 0; k < lines[0].Count && k < lines[r].Count; k++)
				{
					row[lines[0][k]] = lines[r][k];
				}
				rows.Add(row);
			}
			return rows;
		}
	}
}
