/*
 * Holds a deck position set by SetDeckPos; SetInfo reads it to light support markers and lock
 * slots, and OnClick passes the set and row to the first DeckEdit found, but only when deckId is
 * above zero.
 */
using UnityEngine;

// デッキの列のサポート枠。付けているサポートカードの数と付けられる数を出し、タップでその列のサポート選択に進む
public class SupportSelectObject : MonoBehaviour
{
	private int deckId;
	private int setId;
	private int rowPos;

	public void SetDeckPos(int deck_id, int set_id, int row_pos)
	{
		deckId = deck_id;
		setId = set_id;
		rowPos = row_pos;
	}

	public void SetInfo(Deck deck, CharacterInfo info)
	{
		int num = deck.GetSupportSetNum(setId, rowPos);
		// Slots run from 1 to DECK_COL_MAX - 1; with num 2 and artsAdd 1, SupOn1 and SupOn2 show,
		// and Lock2 onward show.
		for (int i = 1; i < Deck.DECK_COL_MAX; i++)
		{
			GameObject on = Util.Find(gameObject, "SupOn" + i, false);
			if (on != null)
			{
				on.SetActive(i <= num);
			}
			GameObject lockObj = Util.Find(gameObject, "Lock" + i, false);
			if (lockObj != null)
			{
				lockObj.SetActive(i > info.artsAdd);
			}
		}
	}

	void OnClick()
	{
		DeckEdit deckEdit = FindObjectOfType(typeof(DeckEdit)) as DeckEdit;
		if (deckEdit != null && deckId > 0)
		{
			deckEdit.OnButtonSupportSelect(setId, rowPos);
		}
	}
}
