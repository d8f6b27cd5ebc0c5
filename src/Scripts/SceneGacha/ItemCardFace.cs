namespace SceneGacha
{
	// ガチャ演出で出す素材など通常カード以外のカード面 (表示は CardFace の card_mode による分岐を使う)
	public class ItemCardFace : CardFace
	{
	}
}
