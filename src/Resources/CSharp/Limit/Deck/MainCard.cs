/*
 * Checks one condition on the deck's leader card, read via GetMainCardInfo(1), and when a selecter
 * is given marks only slot 0 if the check fails. The limit type fixed at construction decides
 * which card field CheckCard compares with the limit value.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Limit.Deck
{
	// デッキヘッダー部(リーダー = 1列目のメインカード)の制限
	public class MainCard : Base
	{
		private List _limitType;

		public MainCard(List limitType, int limitValue) : base(limitValue)
		{
			_limitType = limitType;
		}

		public override bool Check(global::Deck deck, Mate mate = null, DeckSelecter selecter = null)
		{
			CardInfo card = deck.GetMainCardInfo(1);
			// A missing leader card fails the check before any comparison is made.
			bool result = card != null && CheckCard(card);
			if (selecter != null)
			{
				// リーダーのカード枠にエラー表示
				Dictionary<int, int> errors = new Dictionary<int, int>();
				if (!result)
				{
					errors.Add(0, _limitValue);
				}
				SetErrorFace(selecter, errors);
			}
			return result;
		}

		private bool CheckCard(CardInfo card)
		{
			MasterDB.CardCharacter chara;
			switch (_limitType)
			{
				case List.MAIN_TITLE:
					chara = MasterDB.GetCharacterById((int)card.characterID);
					return chara != null && chara.card_title_id == _limitValue;
				case List.MAIN_CHARA:
					chara = MasterDB.GetCharacterById((int)card.characterID);
					return chara != null && chara.character_type == _limitValue;
				case List.MAIN_TYPE:
					return (int)card.type == _limitValue;
				case List.MAIN_LV_MAX:
					return card.level <= _limitValue;
				case List.MAIN_LV_MIN:
					return card.level >= _limitValue;
				case List.MAIN_RARE:
					return (int)card.rarity == _limitValue;
				case List.MAIN_RARE_MAX:
					return (int)card.rarity <= _limitValue;
				// MAIN_RARE_MIN is the only type Checker passes in that reaches here; e.g. limit 3
				// passes rarity 3 or 4 and fails rarity 2.
				default:
					return (int)card.rarity >= _limitValue;
			}
		}
	}
}
