/*
 * Builds one card info at construction from the battle helper's card id, level and rank, and
 * exposes it read-only.
 */
using UnityEngine;
using Sollavo.Lib.Battle;
using static WebFunc;

public class Mate
{
	private CardInfo _cardInfo;

	public Mate(BattleHelper helper)
	{
		_cardInfo = MasterDBUtil.MakeCardInfo(helper.card_id, helper.card_level, helper.rank, false, false);
	}

	public CardInfo CardInfo
	{
		get
		{
			return _cardInfo;
		}
	}
}
