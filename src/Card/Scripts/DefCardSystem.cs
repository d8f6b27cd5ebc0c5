/*
 * Loads the card definition CSVs through a temporary AssetHolder, publishes them as defCard and
 * defCardImage, and then calls loadend. Calling Initialize again clears any holder still in use.
 */
using System;

// カード画像の定義テーブル (どのカードをどのアトラスのどのスプライトで描くか) を読み込んで持つ
public static class DefCardSystem
{
	private const string DefDir = "/Archive/Card/Def/";
	private const string DefCardPath = DefDir + "def_card.csv";
	private const string DefCardImagePath = DefDir + "def_card_image.csv";

	private static AssetHolder assetHolder = null;

	public static DefCard defCard { get; private set; }
	public static DefCardImage defCardImage { get; private set; }

	public static void Initialize(Action loadend)
	{
		if (assetHolder != null)
		{
			assetHolder.Clear();
		}
		assetHolder = new AssetHolder(AssetResource.assetLoader);
		assetHolder.AddLoadAsset(DefCardPath);
		assetHolder.StartLoadAsset(delegate() {
			defCard = new DefCard(DefCSVUtil.ToObject<DefCard.Row>(assetHolder.GetString(DefCardPath), DefCardPath));
			defCardImage = new DefCardImage(DefCSVUtil.ToObject<DefCardImage.Row>(assetHolder.GetString(DefCardImagePath), DefCardImagePath));
			// The holder is discarded once the tables are built. A missing CSV gives an empty
			// table, because DefCSVUtil returns an empty list.
			assetHolder.Clear();
			assetHolder = null;
			if (loadend != null)
			{
				loadend();
			}
		});
	}
}
