/*
 * Holds the card-face definition rows and answers three lookups. Normal cards are found by
 * character, rarity and picture number. Item cards are found by mode, rarity and attribute, with a
 * fallback row. Image serials are found by card serial, and their atlases can then be queued on an
 * AssetHolder through DefCardSystem's image table.
 */
using System.Collections.Generic;

// カード面の定義 (def_card.csv)。カード面の通し番号 (シリアル) と、それを描く画像のシリアルの対応
public class DefCard
{
	public class Row
	{
		public int serial;
		public int card_mode;				// 1: 通常カード (キャラ・レアリティ・絵柄番号で引く) それ以外: 素材カード (種類・レアリティ・属性で引く)
		public CharacterID character_id;
		public CardRarity rarity;
		public int card_no;
		public CardType card_type;
		public List<int> image_serial;		// def_card_image.csv の serial
	}

	private List<Row> rows;
	private Dictionary<int, Row> serialMap = new Dictionary<int, Row>();

	public DefCard(List<Row> list)
	{
		rows = list;
		foreach (Row row in rows)
		{
			// A later row with the same serial replaces the earlier one in the map, while the
			// linear searches over rows still see both.
			serialMap[row.serial] = row;
		}
	}

	// 通常カードのシリアル。無ければ -1
	public int GetNormalSerial(CharacterID characterid, CardRarity rarity, int cardno, bool errorlog = true)
	{
		foreach (Row row in rows)
		{
			// The scan returns the first match in file order.
			if (row.card_mode == (int)CardMode.card && row.character_id == characterid && row.rarity == rarity && row.card_no == cardno)
			{
				return row.serial;
			}
		}
		if (errorlog)
		{
			DebugTool.LogError(string.Format("カード定義が無い character:{0} rarity:{1} card_no:{2}", characterid, rarity, cardno));
		}
		return -1;
	}

	// 素材カードのシリアル。属性違いの定義が無ければ属性を問わない定義を使う。無ければ -1
	public int GetItemSerial(int mode, CardRarity rarity, CardType type)
	{
		Row any = null;
		foreach (Row row in rows)
		{
			if (row.card_mode != mode || row.rarity != rarity)
			{
				continue;
			}
			if (row.card_type == type)
			{
				return row.serial;
			}
			// A None or SPRIT row is remembered as the fallback, and the last such row wins. An
			// exact attribute match anywhere in the list still takes priority.
			if (row.card_type == CardType.None || row.card_type == CardType.SPRIT)
			{
				any = row;
			}
		}
		if (any != null)
		{
			return any.serial;
		}
		DebugTool.LogError(string.Format("素材カード定義が無い mode:{0} rarity:{1} type:{2}", mode, rarity, type));
		return -1;
	}

	public int[] GetImageSerialByCardSerial(int serial)
	{
		Row row;
		if (!serialMap.TryGetValue(serial, out row) || row.image_serial == null)
		{
			// An unknown serial or a row without images gives an empty array, so callers can loop
			// without a null check.
			return new int[0];
		}
		return row.image_serial.ToArray();
	}

	// カードを描く画像のアトラスをロード対象に加え、画像のシリアルを返す
	public int[] AddCardImageToAssetHolderFromSerial(AssetHolder assetholder, int serial)
	{
		int[] image_serial = GetImageSerialByCardSerial(serial);
		foreach (int image in image_serial)
		{
			// This needs DefCardSystem to have finished loading. Image serials missing from the
			// image table are skipped here but are still returned.
			DefCardImage.Row row = DefCardSystem.defCardImage.GetRowFromSerial(image);
			if (row != null)
			{
				assetholder.AddLoadAsset(row.atlasPath);
			}
		}
		return image_serial;
	}
}
