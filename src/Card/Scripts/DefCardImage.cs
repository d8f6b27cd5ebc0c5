/*
 * Indexes card-image rows by serial; when a serial repeats, the last row is kept.
 */
using System.Collections.Generic;

// カード画像の定義 (def_card_image.csv)。画像ごとのアトラスとスプライト
public class DefCardImage
{
	public class Row
	{
		public int serial;
		public int imageID;
		public string atlasPath;			// カード面のアトラス
		public string atlasPath_list;		// 一覧用の結合アトラス (CardAtlas)
		public string spriteName;
		public string animationAtlasPath;	// 立ち絵アニメのアトラス (MascotCharaController)
	}

	private Dictionary<int, Row> serialMap = new Dictionary<int, Row>();

	public DefCardImage(List<Row> list)
	{
		foreach (Row row in list)
		{
			serialMap[row.serial] = row;
		}
	}

	public Row GetRowFromSerial(int serial)
	{
		Row row;
		// TryGetValue leaves row null for an unknown serial, so callers get null rather than an
		// exception.
		serialMap.TryGetValue(serial, out row);
		return row;
	}
}
