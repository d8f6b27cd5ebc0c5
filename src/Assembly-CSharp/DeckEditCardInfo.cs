/*
 * Fills one deck-edit slot from a CardInfo: the card face and its level, HP, ATK and DEF labels,
 * or a hidden face and "-" on every label when the card is null. SetDeckPos records where the slot
 * sits, and a tap passes that set, row and column to the first DeckEdit found.
 */
using UnityEngine;

// デッキ編集のカード枠。カード面とレベル・HP・ATK・DEFを出し、タップでその枠のカード選択に進む
public class DeckEditCardInfo : MonoBehaviour
{
	private int deckId;
	private int setId;
	private int rowPos;
	private int colPos;
	private bool selectable;
	private CardInfo cardInfo;

	public void SetDeckPos(int deck_id, int set_id, int row_pos, int col_pos)
	{
		deckId = deck_id;
		setId = set_id;
		rowPos = row_pos;
		colPos = col_pos;
	}

	// select: タップでデッキ編集のカード選択へ進む  detail: 長押しでカード詳細を出す
	public void SetCardInfo(CardInfo info, bool select, bool detail)
	{
		cardInfo = info;
		selectable = select;

		GameObject face = Util.Find(gameObject, "CardFace", true);
		if (face != null)
		{
			face.SetActive(info != null);
			if (info != null)
			{
				main.SetCardFaceDirect(face, info);
				if (detail)
				{
					main.SetLongTouchEvent(face, "ShowDetail");
				}
			}
		}
		main.SetLabelText("BG/NumLv", info == null ? "-" : info.level.ToString(), gameObject);
		main.SetLabelText("BG/NumHP", info == null ? "-" : info.hp.ToString(), gameObject);
		main.SetLabelText("BG/NumATK", info == null ? "-" : info.atk.ToString(), gameObject);
		main.SetLabelText("BG/NumDEF", info == null ? "-" : info.def.ToString(), gameObject);
	}

	void OnClick()
	{
		// Taps do nothing until SetCardInfo allows selection and SetDeckPos gives a set id above
		// zero; the default set id is zero.
		if (!selectable || setId <= 0)
		{
			return;
		}
		DeckEdit deckEdit = FindObjectOfType(typeof(DeckEdit)) as DeckEdit;
		if (deckEdit != null)
		{
			deckEdit.OnButtonCardSelect(setId, rowPos, colPos);
		}
	}
}
