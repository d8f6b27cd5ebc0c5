/*
 * Shows one challenge in a dialog, either in a confirm layout with its progress and reward or in a
 * clear layout with a reward message. SetInfo stores the challenge, picks the layout from IsClear
 * and ends by activating the dialog, so one call both fills and shows it. OK and Back only hide
 * the dialog, while the Challenge button hands the stored challenge to the PanelChallenge on the
 * parent object. Enabling registers the dialog as the back-button target; disabling removes that
 * target and clears the stored challenge.
 */
using UnityEngine;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Challenge;
using Sollavo.Lib.Web.Api.Reward;


public class PanelChallengeDialog : MonoBehaviour
{
	/// <summary>
	/// Set by SetInfo and cleared in OnDisable, so it only holds a value while the dialog is shown.
	/// </summary>
	private Challenge challenge;


	void Awake () {
		main.SetButtonMessage(transform.FindChild("Button_Ok").gameObject, "OnButtonOk", this.gameObject);
		main.SetButtonMessage(transform.FindChild("Button_Back").gameObject, "OnButtonBack", this.gameObject);
		main.SetButtonMessage(transform.FindChild("Button_Challenge").gameObject, "OnButtonChallenge", this.gameObject);

		main.SetLabelText("Button_Ok/label", MasterDB.GetMessageChallengeByCode("DIALOG_BUTTON_OK"), this.gameObject);
		main.SetLabelText("Button_Back/label", MasterDB.GetMessageChallengeByCode("DIALOG_BUTTON_BACK"), this.gameObject);
		main.SetLabelText("Button_Challenge/label", MasterDB.GetMessageChallengeByCode("DIALOG_BUTTON_CHALLENGE"), this.gameObject);
	}

	void OnEnable () {
		BackButtonController.SetTarget(this.gameObject, "OnButtonBack");
	}

	void OnDisable () {
		BackButtonController.Remove();
		challenge = null;
	}

	public void SetInfo (Challenge challenge) {
		this.challenge = challenge;

		if (challenge.IsClear) {
			InitializeClear();
		} else {
			InitializeConfirm();
		}
	}

	void InitializeConfirm () {
		transform.FindChild("Confirm").gameObject.SetActive(true);
		transform.FindChild("Clear").gameObject.SetActive(false);

		// A challenge with a non-empty link offers Back and Challenge so the player can jump to
		// it; one without a link only offers OK.
		if (0 < challenge.ChallengeLink.Length) {
			transform.FindChild("Button_Ok").gameObject.SetActive(false);
			transform.FindChild("Button_Back").gameObject.SetActive(true);
			transform.FindChild("Button_Challenge").gameObject.SetActive(true);
		} else {
			transform.FindChild("Button_Ok").gameObject.SetActive(true);
			transform.FindChild("Button_Back").gameObject.SetActive(false);
			transform.FindChild("Button_Challenge").gameObject.SetActive(false);
		}

		main.SetLabelText("LabelName", challenge.ChallengeName, this.gameObject);

		string progressText = string.Empty;
		// Account-wide challenges show counters from UserData, the VS ones show the challenge's
		// own progress value, and the rest show fixed text. Any type not listed falls back to the
		// tutorial text.
		switch (challenge.ChallengeType) {
		case ChallengeType.QUEST_CLEAR:
			progressText = MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_QUEST_CLEAR");
			break;
		case ChallengeType.BATTLE_MISSION:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_BATTLE_MISSION_ACHIEVEMENT_SUM"), UserData.userData.info.complite_battle_mission);
			break;
		case ChallengeType.SPECIAL_QUEST_CLEAR:
			progressText = MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_SPECIAL_QUEST_CLEAR");
			break;
		case ChallengeType.USER_LEVEL_UP:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_USER_LEVEL_UP"), UserData.userData.info.user_level);
			break;
		case ChallengeType.LOGIN:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_LOGIN"), UserData.userData.info.login_num);
			break;
		case ChallengeType.VS_WIN:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_VS_WIN"), challenge.ChallengeProgress);
			break;
		case ChallengeType.VS_WIN_STREAK:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_VS_WIN_STREAK"), challenge.ChallengeProgress);
			break;
		case ChallengeType.VS_POINT_TOTAL:
			progressText = string.Format(MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_VS_POINT_TOTAL_BY_USER_LEVEL"), challenge.ChallengeProgress);
			break;
		case ChallengeType.CLICK:
			progressText = MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_CLICK");
			break;
		case ChallengeType.WELDAREN_LOGIN:
			progressText = MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_WELDAREN_LOGIN");
			break;
		default:
			progressText = MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_TUTORIAL_DISP");
			break;
		}
		// The progress label is the title text followed directly by the chosen text, with nothing
		// in between.
		main.SetLabelText("LabelProgress", string.Format("{0}{1}", MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_TITLE"), progressText), this.gameObject);

		main.SetLabelText("Confirm/Reward/LabelFixed", MasterDB.GetMessageChallengeByCode("DIALOG_CONFIRM_REWARD_TITLE"), this.gameObject);

		// Rewards must hold at least one entry; only the first is shown.
		Reward reward = challenge.Rewards[0];
		// Card rewards show just a text label. Currency rewards show an icon, sized and chosen
		// from the currency's master row, plus text. Any other kind leaves both parts in their
		// earlier state.
		if (reward.IsCard()) {
			transform.FindChild("Confirm/Reward/Label").gameObject.SetActive(true);
			transform.FindChild("Confirm/Reward/RewardGem").gameObject.SetActive(false);
			CardInfo card = MasterDBUtil.MakeCardInfo(reward.CardId, reward.CardLevel, 1, false);
			main.SetLabelText("Label", reward.makeRewardSimpleText(), transform.FindChild("Confirm/Reward").gameObject);
		} else if (reward.IsCurrency()) {
			transform.FindChild("Confirm/Reward/Label").gameObject.SetActive(false);
			transform.FindChild("Confirm/Reward/RewardGem").gameObject.SetActive(true);
			MasterDB.CurrencyImage currencyImageMaster = MasterDB.GetCurrencyImageById(reward.CurrencyId);
			transform.FindChild("Confirm/Reward/RewardGem/Sprite (iconGem02)").localScale = new Vector3(currencyImageMaster.challenge_result_width, currencyImageMaster.challenge_result_height, 1);
			transform.FindChild("Confirm/Reward/RewardGem/Sprite (iconGem02)").GetComponent<UISprite>().spriteName = currencyImageMaster.image;
			main.SetLabelText("Label", reward.makeRewardSimpleText(), transform.FindChild("Confirm/Reward/RewardGem").gameObject);
		}

		// Activating at the end also fires OnEnable when the dialog was hidden, which registers it
		// as the back-button target.
		gameObject.SetActive(true);
	}

	void InitializeClear () {
		transform.FindChild("Confirm").gameObject.SetActive(false);
		transform.FindChild("Clear").gameObject.SetActive(true);

		// A cleared challenge can only be acknowledged, so only OK is shown.
		transform.FindChild("Button_Ok").gameObject.SetActive(true);
		transform.FindChild("Button_Back").gameObject.SetActive(false);
		transform.FindChild("Button_Challenge").gameObject.SetActive(false);

		main.SetLabelText("LabelName", challenge.ChallengeName, this.gameObject);
		// The progress label shows the cleared text in place of any counter.
		main.SetLabelText("LabelProgress", string.Format("{0}{1}", MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_TITLE"), MasterDB.GetMessageChallengeByCode("DIALOG_PROGRESS_CLEAR")), this.gameObject);

		main.SetLabelText("Clear/Reward/LabelFixed", MasterDB.GetMessageChallengeByCode("DIALOG_CLEAR_REWARD_MESSAGE"), this.gameObject);

		Reward reward = challenge.Rewards[0];
		if (reward.IsCard()) {
			transform.FindChild("Clear/Reward/Label").gameObject.SetActive(true);
			transform.FindChild("Clear/Reward/RewardGem").gameObject.SetActive(false);
			CardInfo card = MasterDBUtil.MakeCardInfo(reward.CardId, reward.CardLevel, 1, false);
			main.SetLabelText("Label", reward.makeRewardSimpleText(), transform.FindChild("Clear/Reward").gameObject);
		} else if (reward.IsCurrency()) {
			transform.FindChild("Clear/Reward/Label").gameObject.SetActive(false);
			transform.FindChild("Clear/Reward/RewardGem").gameObject.SetActive(true);
			MasterDB.CurrencyImage currencyImageMaster = MasterDB.GetCurrencyImageById(reward.CurrencyId);
			transform.FindChild("Clear/Reward/RewardGem/Sprite (iconGem02)").localScale = new Vector3(currencyImageMaster.challenge_result_width, currencyImageMaster.challenge_result_height, 1);
			transform.FindChild("Clear/Reward/RewardGem/Sprite (iconGem02)").GetComponent<UISprite>().spriteName = currencyImageMaster.image;
			main.SetLabelText("Label", reward.makeRewardSimpleText(), transform.FindChild("Clear/Reward/RewardGem").gameObject);
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// OK and Back differ only in which layout shows them; both just hide the dialog, which in turn
	/// clears the stored challenge.
	/// </summary>
	public void OnButtonOk () {
		gameObject.SetActive(false);
	}

	public void OnButtonBack () {
		gameObject.SetActive(false);
	}

	public void OnButtonChallenge () {
		// The dialog must be a direct child of the PanelChallenge object. The call comes before
		// hiding because OnDisable clears the stored challenge.
		gameObject.transform.parent.GetComponent<PanelChallenge>().ChallengeClick(challenge);
		gameObject.SetActive(false);
	}
}
