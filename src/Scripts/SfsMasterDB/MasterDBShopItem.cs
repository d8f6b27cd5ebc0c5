/*
 * Keeps shop item master rows from CSV by shop_item_id and answers lookups by item or by shop, and
 * each row can test whether it is inside its sale window.
 */
using System.Collections.Generic;
using System;

public class MasterDBShopItem
{
    public class Row
    {
        public int shop_id;
        public int shop_item_id;
        public int display_order;
        public int stock;
        public int payment_type;
        public long payment_value;
        public int payment_amount;
        public int reward_type;
        public long reward_value;
        public int reward_num;
        public DateTime shop_item_begin;
        public DateTime shop_item_end;

        public bool IsDisplay()
        {
            // Both ends are inclusive and compared with the local DateTime.Now, so an item shows
            // from shop_item_begin through shop_item_end.
            return
                DateTime.Compare(this.shop_item_begin, DateTime.Now) <= 0 &&
                DateTime.Compare(this.shop_item_end, DateTime.Now) >= 0;
        }
    }

    public static Dictionary<int, Row> table;

    public static void Set(string csv)
    {
        List<Row> rows = CSVUtil.ToObject<Row>(csv);
        table = new Dictionary<int, Row>();
        rows.ForEach(row =>
        {
            // A duplicate shop_item_id makes Add throw.
            table.Add(row.shop_item_id, row);
        });
    }

    public static Row GetByShopItemId(int shopItemId)
    {
        Row row = null;
        table.TryGetValue(shopItemId, out row);
        return row;
    }

    public static List<Row> GetItemListByShopId(int shopId)
    {
        List<Row> filterdList = new List<Row>();
        // Scans every row; the result follows dictionary enumeration order, not display_order, and
        // is empty rather than null when the shop has no items.
        foreach(Row e in table.Values)
        {
            if(e.shop_id == shopId)
            {
                filterdList.Add(e);
            }
        }
        return filterdList;
    }
}
