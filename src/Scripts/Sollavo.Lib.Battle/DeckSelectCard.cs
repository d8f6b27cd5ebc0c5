/*
 * Shows the card detail dialog for this card face: by UserCardId when it is positive, otherwise by
 * CardInfo if one is set, and nothing when neither is.
 */
using UnityEngine;

namespace Sollavo.Lib.Battle
{
	// デッキ選択画面のカード面。長押し (TouchEvent の "ShowUserCardDetail") でそのカードの詳細を出す
	public class DeckSelectCard : MonoBehaviour
	{
		public int UserCardId;
		public CardInfo CardInfo;

		void ShowUserCardDetail()
		{
			if (UserCardId > 0)
			{
				CardDetailDialog.ShowDetail(UserCardId, null, gameObject);
			}
			else if (CardInfo != null)
			{
				CardDetailDialog.ShowDetail(CardInfo, null, gameObject);
			}
		}
	}
}
