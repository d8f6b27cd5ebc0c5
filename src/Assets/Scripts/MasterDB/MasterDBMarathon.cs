/*
 * Keeps marathon rows keyed by game_event_id, linking an event to a currency and a shop. Rows can
 * be found from an event row or from a currency. Set must run before any lookup.
 */
using System.Collections.Generic;
using SimpleCSV;
using UnityEngine;

public class MasterDBMarathon
{
    public static Dictionary<int , Row> table;

    public class Row
    {
        public int game_event_id;
        public int currency_id;
        public int shop_id;
    }

    public static void Set(string csv)
    {
	    List<Row> tmp = CSVUtil.ToObject<Row>(csv);
	    table = new Dictionary<int, Row>();
        tmp.ForEach(row =>
               {
                   // Dictionary.Add throws if a game_event_id appears twice.
                   table.Add(row.game_event_id, row);
               });

	}

    public static Row GetByGameEvent(MasterDBGameEvent.Row gameEvent)
    {
        Row row = null;
        table.TryGetValue(gameEvent.game_event_id , out row);
        return row;
    }

    public static Row GetByCurrency(MasterDB.Currency currency)
    {
        Row row = null;
        // A linear scan that returns the first row with a matching currency_id, or null. If
        // several rows share a currency, which one comes back depends on dictionary order.
        foreach( var r in table)
        {
            if(r.Value.currency_id == currency.currency_id)
            {
                row = r.Value;
                break;
            }
        }
        return row;
    }
}
