/*
 * Shows a training base card, with its current stats beside a preview of the stats after adding
 * exp and rank. SetUserCardId must run first: it loads the card data, fills the "pre" labels and
 * the current exp bar, then draws the preview through SetAfterData. SetAddParam replaces the
 * pending exp and rank, limits the rank outside evolution, and redraws the preview. Each preview
 * is rebuilt from master data and the base card plus addExp and addRank, so repeated calls do not
 * stack.
 */
using UnityEngine;

public class TrainingBaseCardObject : MonoBehaviour {
	private int userCardId;
	private UserData.UserCard baseCard;

	private CardInfo cardInfo;
	private int addExp;
	private int addRank;

	void Start() {
		cardInfo = null;
		addExp = 0;
		addRank = 0;
	}

	void Update() {
	
	}

	public void SetUserCardId(int userCardId) {
		this.userCardId = userCardId;
		cardInfo = MasterUtil.makeCardInfoFromUserCardID(userCardId);
		baseCard = UserData.UserCardFromUserCardID(userCardId);

		GameObject FaceObj = Util.Find(gameObject, "CardFace", true);
		CardFace Face = FaceObj.GetComponent<CardFace>();
		Face.autoResourceControl = false;
		Face.SetCardInfo(cardInfo, true);

		main.SetLongTouchEvent(FaceObj, "OnLongTouch", gameObject);

		GameObject cloneObject = Util.Find(gameObject, "Clone", true);
		cloneObject.SetActive(cardInfo.isCopy);
		Util.Find(cloneObject, "CloneTag", true).GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);

		GameObject hpAtkObject = Util.Find(gameObject, "HP_ATK", true);
		// A stat of zero is shown as "-".
		main.SetLabelText("01_LabelHP_pre", cardInfo.hp == 0 ? "-" : cardInfo.hp.ToString(), hpAtkObject);
		main.SetLabelText("01_LabelATK_pre", cardInfo.atk == 0 ? "-" : cardInfo.atk.ToString(), hpAtkObject);
		main.SetLabelText("01_LabelDEF_pre", cardInfo.def == 0 ? "-" : cardInfo.def.ToString(), hpAtkObject);

		GameObject lvObject = Util.Find(gameObject, "LV", true);
		main.SetLabelText("01_LabelLV_pre", cardInfo.level.ToString(), lvObject);
		main.SetLabelText("01_LabelLV_max_pre", cardInfo.cardMaxLevel.ToString(), lvObject);

		// At max level there is no next level, so exp-to-next is 0; otherwise it is the next
		// level's requirement minus current exp, e.g. 1200 - 1000 = 200.
		MasterDB.CardLevel nextLevelMaster = baseCard.user_card_level >= baseCard.user_card_level_max ? null : MasterDB.GetCardLevelById(cardInfo.rarity, cardInfo.cardMode, baseCard.user_card_level + 1);
		int nextLevelExp = nextLevelMaster == null ? 0 : nextLevelMaster.require_exp - baseCard.user_card_exp;
		main.SetLabelText("01_LabelEXP_next", nextLevelExp.ToString(), lvObject);

		MasterDB.CardLevel nowLevelMaster = MasterDB.GetCardLevelById(cardInfo.rarity, cardInfo.cardMode, baseCard.user_card_level);
		int diffNextExp = nextLevelMaster == null ? 0 : (nextLevelMaster.require_exp - nowLevelMaster.require_exp);
		int nowExp = baseCard.user_card_exp - nowLevelMaster.require_exp;
		// Bar fraction within the current level: if the current level needs 800, the next needs
		// 1200 and the card has 1000 exp, then 200 / 400 = 0.5; at max level it is 0.
		float per = nextLevelMaster == null ? 0f : ((float)nowExp / (float)diffNextExp);
		main.SetSliderValue("BarExpNow", per, lvObject);

		SetAfterData();
	}

	private void SetAfterData() {
		MasterDBCardRarity.Row cardRarityMaster = MasterDBCardRarity.ByCardRarity((int)cardInfo.rarity, cardInfo.cardMode);
		// Level cap rises 5 per rank above 1, counting added ranks: a rarity cap of 50 at rank 2
		// with addRank 1 gives 50 + 2*5 = 60.
		int afterLevelMax = cardRarityMaster.card_level_max + (cardInfo.rank - 1 + addRank) * 5;
		int afterLevel = MasterDB.GetCardLevel(cardInfo.rarity, cardInfo.cardMode, baseCard.user_card_exp + addExp, afterLevelMax);
		CardInfo afterCardInfo = MasterDBUtil.MakeCardInfo(cardInfo.cardID, afterLevel, cardInfo.rank + addRank, cardInfo.isCopy, true);

		string key = string.Empty;
		GameObject hpAtkObject = Util.Find(gameObject, "HP_ATK", true);

		// NGUI colour tags make a value yellow when it rises and white otherwise; a zero stat
		// becomes a white dash.
		key = afterCardInfo.hp == 0 ? "[FFFFFF]-" : (cardInfo.hp < afterCardInfo.hp ? "[FFFF00]" : "[FFFFFF]") + afterCardInfo.hp.ToString();
		main.SetLabelText("01_LabelHP_after", key, hpAtkObject);

		key = afterCardInfo.atk == 0 ? "[FFFFFF]-" : (cardInfo.atk < afterCardInfo.atk ? "[FFFF00]" : "[FFFFFF]") + afterCardInfo.atk.ToString();
		main.SetLabelText("01_LabelATK_after", key, hpAtkObject);

		key = afterCardInfo.def == 0 ? "[FFFFFF]-" : (cardInfo.def < afterCardInfo.def ? "[FFFF00]" : "[FFFFFF]") + afterCardInfo.def.ToString();
		main.SetLabelText("01_LabelDEF_after", key, hpAtkObject);

		bool activeRankUpBonus = addRank > 0;
		GameObject userHp = Util.Find(hpAtkObject, "01_LabelHP_bonus", true);
		userHp.SetActive(activeRankUpBonus);

		GameObject userAtk = Util.Find(hpAtkObject, "01_LabelATK_bonus", true);
		userAtk.SetActive(activeRankUpBonus);

		GameObject userDef = Util.Find(hpAtkObject, "01_LabelDEF_bonus", true);
		userDef.SetActive(activeRankUpBonus);
		if (activeRankUpBonus) {
			string bonusFormat = "(ボーナス +{0})";
			int bonusHp = 0;
			int bonusAtk = 0;
			int bonusDef = 0;
			// Below RANK_MAX the bonus is floor(base * addRank * 0.08), e.g. an hp_base of 1000
			// with addRank 1 gives 80. At or above it, the bonus is the difference between the
			// after and current stats, and each label shows only if its bonus is positive.
			if (cardInfo.rank < Training.RANK_MAX) {
				MasterDBCardInfo.Row cardInfoMaster = MasterDBCardInfo.ByCardID(baseCard.card_id);
				float plus = addRank * 80f / 1000f;
				bonusHp = Mathf.FloorToInt(cardInfoMaster.hp_base * plus);
				bonusAtk = Mathf.FloorToInt(cardInfoMaster.atk_base * plus);
				bonusDef = Mathf.FloorToInt(cardInfoMaster.def_base * plus);
			} else {
				bonusHp = afterCardInfo.hp - cardInfo.hp;
				bonusAtk = afterCardInfo.atk - cardInfo.atk;
				bonusDef = afterCardInfo.def - cardInfo.def;
			}

			userHp.SetActive(bonusHp > 0);
			userAtk.SetActive(bonusAtk > 0);
			userDef.SetActive(bonusDef > 0);

			userHp.GetComponent<UILabel>().text = string.Format(bonusFormat, bonusHp);
			userAtk.GetComponent<UILabel>().text = string.Format(bonusFormat, bonusAtk);
			userDef.GetComponent<UILabel>().text = string.Format(bonusFormat, bonusDef);
		}

		GameObject lvObject = Util.Find(gameObject, "LV", true);

		key = (cardInfo.level < afterCardInfo.level ? "[FFFF00]" : "[FFFFFF]") + afterCardInfo.level.ToString();
		main.SetLabelText("01_LabelLV_after", key, lvObject);

		key = (cardInfo.cardMaxLevel < afterCardInfo.cardMaxLevel ? "[FFFF00]" : "[FFFFFF]") + afterCardInfo.cardMaxLevel.ToString();
		main.SetLabelText("01_LabelLV_max_after", key, lvObject);

		main.SetLabelText("01_labelEXP_up", addExp.ToString(), lvObject);

		MasterDB.CardLevel nextLevelMaster = baseCard.user_card_level >= baseCard.user_card_level_max ? null : MasterDB.GetCardLevelById(cardInfo.rarity, cardInfo.cardMode, baseCard.user_card_level + 1);
		MasterDB.CardLevel nowLevelMaster = MasterDB.GetCardLevelById(cardInfo.rarity, cardInfo.cardMode, baseCard.user_card_level);
		int diffNextExp = nextLevelMaster == null ? 0 : (nextLevelMaster.require_exp - nowLevelMaster.require_exp);
		// Added exp is measured against the current level's span and capped at 1: 1000 + 300 - 800
		// = 500 over a span of 400 gives a full bar.
		int nowExp = baseCard.user_card_exp + addExp - nowLevelMaster.require_exp;
		float per = nextLevelMaster == null ? 0f : ((float)nowExp / (float)diffNextExp);
		per = per > 1f ? 1f : per;
		main.SetSliderValue("BarExpUp", per, lvObject);

		TweenAlpha ta = Util.FindAndGetComponent<TweenAlpha>(lvObject, "BarEXP/BarExpUp/EXPup");
		// Restarts the EXPup fade as a ping-pong on every redraw.
		UITweener.Begin<TweenAlpha>(Util.Find(lvObject, "BarEXP/BarExpUp/EXPup", true), ta.duration);
		ta.style = UITweener.Style.PingPong;
	}

	public void SetAddParam(int exp, int rank, bool isEvolution = false) {
		addExp = exp;
		addRank = rank;

		// 覚醒時でない時で、覚醒を超えた場合、超えないよう調整
		if (!isEvolution && this.baseCard.rank + addRank > Training.RANK_MAX) {
			// With base rank 3, addRank 4 and a RANK_MAX of 5, addRank becomes 2. This uses
			// baseCard.rank, while SetAfterData uses cardInfo.rank.
			addRank = Training.RANK_MAX - this.baseCard.rank;
		}

		SetAfterData();
	}

	private void OnLongTouch()
	{
		// Bound to the card face's long touch in SetUserCardId.
		CardDetailDialog.ShowDetail( userCardId, null, gameObject );
	}
}
