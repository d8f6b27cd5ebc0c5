/*
 * Keeps marathon episode rows in a flat list in CSV order. The queries match rows by the
 * marathon's game_event_id, and optionally by episode_order. Set must run before any query.
 */
using System.Collections.Generic;
using SimpleCSV;
using UnityEngine;

public class MasterDBMarathonEpisode
{
    public static List<Row> table;

    public class Row
    {
        public int game_event_id;
        public int episode_order;
        public string episode_name;
        public int currency_num;
        public string skit_ids;
    }

    public static void Set(string csv)
    {
	    List<Row> tmp = CSVUtil.ToObject<Row>(csv);
	    table = new List<Row>();

        // Every parsed row is copied into the new list, including repeated event and order pairs.
        tmp.ForEach(row =>
               {
                   table.Add(row);
               });

	}

    public static List<Row> GetByMarathon(MasterDBMarathon.Row marathon){
        List<Row> list = new List<Row>();
        // Matches come back in CSV order, and an event with no episodes gives an empty list.
        foreach( var row in table){
            if(marathon.game_event_id == row.game_event_id){
                list.Add(row);
            }
        }
        return list;
    }

    public static Row GetByMarathonAndEpisodeOrder(MasterDBMarathon.Row marathon, int episodeOrder){
        Row ret = null;
        // Returns the first row matching both the event and the order, or null if there is none.
        foreach( var row in table){
            if(marathon.game_event_id == row.game_event_id &&  episodeOrder == row.episode_order){
                ret = row;
                break;
            }
        }
        return ret;
    }

}
