/*
 * Keeps game event rows keyed by game_event_id, filled by Set. Each row compares its own dates
 * against DateTime.Now to decide whether it is in its show period or play period, or before or
 * after play. The static queries scan the whole table and filter by those checks and by event
 * type. Set must run before any query.
 */
using System.Collections.Generic;
using System;
using SimpleCSV;
using UnityEngine;

public class MasterDBGameEvent
{
    public static Dictionary<int , Row> table;

    public class Row
    {
        public int game_event_id;
        public int game_event_type;
        public string game_event_name;
        public DateTime game_event_show_begin;
        public DateTime game_event_play_begin;
        public DateTime game_event_play_end;
        public DateTime game_event_show_end;
        public string game_event_main_img;
        public string game_event_ad_img;
        public string game_event_ad_link;
        public string game_event_hint;
        public bool IsShowTerm()
        {
            // Both ends are inclusive: true when show_begin <= now <= show_end. DateTime.Now is
            // read separately for each comparison.
            return 0 >= DateTime.Compare(game_event_show_begin , DateTime.Now) && 0 <= DateTime.Compare(game_event_show_end , DateTime.Now);
        }

        public bool IsPlayTerm()
        {
            return 0 >= DateTime.Compare(game_event_play_begin , DateTime.Now) && 0 <= DateTime.Compare(game_event_play_end , DateTime.Now);
        }

        public bool IsPlayBeforeTerm()
        {
            // Strictly before play begin. At the exact begin instant this is false and IsPlayTerm
            // is true.
            return 0 > DateTime.Compare(DateTime.Now , game_event_play_begin);
        }

        public bool IsPlayAfterTerm()
        {
            // Strictly after play end, so the end instant itself still counts as play time.
            return 0 < DateTime.Compare(DateTime.Now , game_event_play_end);
        }
    }

    public static void Set(string csv)
    {
	    List<Row> tmp = CSVUtil.ToObject<Row>(csv);
	    // The table is replaced only after parsing succeeds. A repeated game_event_id makes Add
	    // throw partway through filling it.
	    table = new Dictionary<int, Row>();

        tmp.ForEach(row =>
               {
                   table.Add(row.game_event_id, row);
               });
	}

    public static List<Row> GetOpenShowEvents()
    {
        List<Row> list = new List<Row>();
        foreach(var row in table.Values)
        {
            if(row.IsShowTerm())
            {
                list.Add(row);
            }
        }
        return list;
    }

    public static List<Row> GetOpenPlayEvents()
    {
        List<Row> list = new List<Row>();
        foreach(var row in table.Values)
        {
            if(row.IsPlayTerm())
            {
                list.Add(row);
            }
        }
        return list;
    }

    public static List<Row> GetOpenShowEventsByGameEventType(GameEventType gameEventType)
    {
        List<Row> list = new List<Row>();
        foreach(var row in table.Values)
        {
            // The enum is cast to int to compare with the raw game_event_type column.
            if(row.IsShowTerm() && row.game_event_type == (int)gameEventType)
            {
                list.Add(row);
            }
        }
        return list;
    }

    public static List<Row> GetOpenPlayEventsByGameEventType(GameEventType gameEventType)
    {
        List<Row> list = new List<Row>();
        foreach(var row in table.Values)
        {
            if(row.IsPlayTerm() && row.game_event_type == (int)gameEventType)
            {
                list.Add(row);
            }
        }
        return list;
    }

    /// <summary>
    /// No date filter is applied, so past and future events of this type are included.
    /// </summary>
    public static List<Row> GetEventsByGameEventType(GameEventType gameEventType)
    {
        List<Row> list = new List<Row>();
        foreach(Row row in table.Values)
        {
            if(row.game_event_type == (int)gameEventType)
            {
                list.Add(row);
            }
        }
        return list;
    }

    public static Row GetByGameEventId(int gameEventId)
    {
        Row row = null;
        // An unknown ID returns null.
        table.TryGetValue(gameEventId , out row);
        return row;
    }
}
