/*
 * Turns a numeric limit type into one concrete Base limit at construction; Done then hands each
 * check to that limit together with the stored selecter, so the error markers update on every
 * call.
 */
namespace Sollavo.Lib.Limit.Deck
{
	// デッキ選択画面の制限チェック。制限の種類と値から制限を作り、選んでいるデッキが満たすかを確かめる
	public class Checker
	{
		private Base _limit;
		private DeckSelecter _selecter;

		public Checker(int limitType, int limitValue, DeckSelecter selecter)
		{
			_selecter = selecter;
			switch ((List)limitType)
			{
				case List.MAIN_LV_MAX:
				case List.MAIN_LV_MIN:
				case List.MAIN_RARE:
				case List.MAIN_RARE_MAX:
				case List.MAIN_RARE_MIN:
				case List.MAIN_TITLE:
				case List.MAIN_CHARA:
				case List.MAIN_TYPE:
					_limit = new MainCard((List)limitType, limitValue);
					break;
				case List.TEAM_RANK:
					_limit = new TeamRank(limitValue);
					break;
				case List.TEAM_RANK_OVER:
					_limit = new TeamRankOver(limitValue);
					break;
				case List.TEAM_RANK_UNDER:
					_limit = new TeamRankUnder(limitValue);
					break;
				// NONE and any number not listed above fall back to a None limit.
				default:
					_limit = new None();
					break;
			}
		}

		// デッキ(とメイト)が制限を満たすか。カードごとのエラー表示も切り替える
		public bool Done(global::Deck deck, Mate mate)
		{
			return _limit.Check(deck, mate, _selecter);
		}
	}
}
