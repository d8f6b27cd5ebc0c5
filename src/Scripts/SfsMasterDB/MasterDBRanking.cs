/*
 * Keeps ranking master rows from CSV in a dictionary by ranking_id, rebuilt on each Set.
 */
using System.Collections.Generic;

public class MasterDBRanking
{
    public class Row
    {
        public int ranking_id;
        public int ranking_point_type;
        public string ranking_point_name;
        public string ranking_name;
        public string ranking_detail;
        public int is_special;
    }

    public static Dictionary<int, Row> table;

    public static void Set(string csv)
    {
        List<Row> rows = CSVUtil.ToObject<Row>(csv);
        table = new Dictionary<int, Row>();
        rows.ForEach(row =>
        {
            // A duplicate ranking_id makes Add throw.
            table.Add(row.ranking_id, row);
        });
    }

    public static Row GetByRankingId(int rankingId)
    {
        Row row = null;
        // Null for an unknown id; throws if Set has not run, since table starts null.
        table.TryGetValue(rankingId, out row);
        return row;
    }
}
