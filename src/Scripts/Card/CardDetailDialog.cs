/*
 * Builds and runs a card-detail popup. The static ShowDetail overloads load the prefab under a
 * parent (the active DialogCamera by default), mark the card as owned or not, and fill labels,
 * sprites and toggles from a CardInfo. For an owned card the protect buttons only change the local
 * protect flag. On close, coClose sends that flag to the server only if it differs from the stored
 * userCard.protect, then updates it and runs the callbacks. A card that is not owned runs the
 * close callback and is destroyed at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailDialog : MonoBehaviour
{
	/// <summary>
	/// Loaded by SetCardInfo(int); set back to null by SetMyCardFlag(false), so it is only non-null
	/// for an owned card.
	/// </summary>
	private UserData.UserCard userCard = null;

	private CardInfo cardInfo = null;

	private bool isMine = false;

	/// <summary>
	/// Pending protect state shown in the dialog; it is compared with userCard.protect on close to
	/// decide whether a request is needed.
	/// </summary>
	private bool protect = false;

	/// <summary>
	/// Called with user_card_id and the new flag only after the server accepts a protect change.
	/// </summary>
	private System.Action<int, bool> ChangeProtectAction;
	/// <summary>閉じるボタンを押したときに呼ばれる</summary>
	public System.Action CloseAction;

	void Start()
	{
		SetText();
		SetButton();
	}

	void SetText()
	{
		// LV
		main.SetLabelText("Card/01Info/LabelTitleLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV"), gameObject);
		// HP
		main.SetLabelText("Card/02Status/LabelTitleHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP"), gameObject);
		// ATK
		main.SetLabelText("Card/02Status/LabelTitleATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK"), gameObject);
		// DEF
		main.SetLabelText("Card/02Status/LabelTitleDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF"), gameObject);
		// プロテクトボタン
		main.SetLabelText("ButtonProtectOn/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "PROTECT_OFF"), gameObject);
		// Each button's label names the action it performs, so the button named ButtonProtectOn,
		// which shows while protected, carries the PROTECT_OFF text.
		main.SetLabelText("ButtonProtectOff/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "PROTECT_ON"), gameObject);
	}

	void SetButton()
	{
		main.SetButtonMessage(Util.Find(gameObject, "ButtonPanel/Button_Back", true), "OnButtonClose", gameObject);

		// The button named ...Off turns protection on, and the one named ...On turns it off;
		// ChangeProtectFlag shows only the one that fits the current state.
		main.SetButtonMessage(Util.Find(gameObject, "ButtonProtectOff", true), "OnButtonProtectOn", gameObject);
		main.SetButtonMessage(Util.Find(gameObject, "ButtonProtectOn", true), "OnButtonProtectOff", gameObject);
	}

	/// <summary>ユーザーカードを指定して情報を設定</summary>
	public void SetCardInfo(int userCardId)
	{
		userCard = UserData.UserCardFromUserCardID(userCardId);

		// プロテクトON/OFF
		ChangeProtectFlag(userCard.protect);

		// The card info is rebuilt from the owned card's id, level, rank and copy flag instead of
		// being passed in.
		CardInfo info = MasterDBUtil.MakeCardInfo(userCard.card_id, userCard.user_card_level, userCard.rank, userCard.is_copy, true);
		SetCardInfo(info);
	}

	/// <summary>カードデータを指定して情報を設定</summary>
	public void SetCardInfo(CardInfo info)
	{
		cardInfo = info;
		SetParam();
	}

	public void SetMyCardFlag(bool flag)
	{
		isMine = flag;

		if (!flag)
		{
			userCard = null;
			Util.Find(gameObject, "Card/01Info/01_IconProtectOn", true).SetActive(false);
			Util.Find(gameObject, "ButtonProtectOff", true).SetActive(false);
			Util.Find(gameObject, "ButtonProtectOn", true).SetActive(false);
		}
	}

	void SetParam()
	{
		GameObject root = Util.Find(gameObject, "Card", true);

		GameObject obj = null;
		string str = string.Empty;

		GameObject face = main.SetCardFace(root, cardInfo);
		UIPanel panel = face.GetComponent<UIPanel>();
		// The face from SetCardFace may carry its own UIPanel; removing it lets the face draw as
		// part of the dialog's panels.
		if (panel != null) Destroy(panel);

		// 基本情報
		MasterDBCardRarity.Row rarityInfo = MasterDBCardRarity.ByCardRarity(cardInfo.rarity, cardInfo.cardMode);
		obj = Util.Find(root, "01Info", true);
		// 名前
		str = cardInfo.name;
		main.SetLabelText("01_LabelName", str, obj);
		// レベル
		str = cardInfo.level.ToString();
		main.SetLabelText("01_Lv", str, obj);
		str = cardInfo.cardMaxLevel.ToString();
		main.SetLabelText("01_LvMax", str, obj);

		// Rarityアイコン
		GameObject rarityIcon;
		UISprite sprite;
		rarityIcon = Util.Find(obj, "IconRarity", true);
		sprite = Util.Find(rarityIcon, "Image", true).GetComponent<UISprite>();
		sprite.spriteName = "Icon" + cardInfo.rarity;
		sprite.MakePixelPerfect();

		// 基礎能力値
		obj = Util.Find(root, "02Status", true);
		// A zero stat shows "-", so hp 0 gives "-" and hp 1200 gives "1200".
		str = cardInfo.hp == 0 ? "-" : cardInfo.hp.ToString();
		main.SetLabelText("01_LabelHP", str, obj);
		str = cardInfo.atk == 0 ? "-" : cardInfo.atk.ToString();
		main.SetLabelText("01_LabelATK", str, obj);
		str = cardInfo.def == 0 ? "-" : cardInfo.def.ToString();
		main.SetLabelText("01_LabelDEF", str, obj);

		// リーダースキル
		obj = Util.Find(root, "03Skill/01LeaderSkill", true);
		// Counts as a leader skill only with a non-null superCombo whose id is above zero.
		bool isLeaderSkill = cardInfo.superCombo != null && cardInfo.superCombo.superComboId > 0;

		// アイコン
		GameObject leaderIcon = Util.Find(gameObject, "TagLeaderSkill", false);
		leaderIcon.SetActive(isLeaderSkill);
		leaderIcon = Util.Find(gameObject, "TagLeaderSkillOff", false);
		leaderIcon.SetActive(!isLeaderSkill);

		str = string.Empty;

		// 説明文
		GameObject obj_detail;
		obj_detail = Util.Find(gameObject, "01_LabelSkillTxt", false);
		obj_detail.GetComponent<UILabel>().text = isLeaderSkill ? cardInfo.superCombo.detail : "-";

		// コスト
		GameObject obj_cost;
		obj_cost = Util.Find(gameObject, "Cost", false);
		if (isLeaderSkill)
		{
			// Lights one pip per cost point: skillCost 2 turns on CostOn1 and CostOn2 and hides
			// CostOn3, and a cost above 3 lights all three.
			for (int i = 1; i <= 3; i++)
			{
				GameObject obj_cost_on = Util.Find(obj_cost, "CostOn" + i, true);
				obj_cost_on.SetActive(i <= cardInfo.superCombo.skillCost);
			}
			obj_cost.SetActive(true);
		}
		else
		{
			obj_cost.SetActive(false);
		}

		// キャラタイトルロゴ
		obj = Util.Find(root, "04Logo", true);

		GameObject logoParent = Util.Find(obj, "Image", true);
		MasterDB.CardCharacter chara = MasterDB.GetCharacterById((int)cardInfo.characterID);
		// The logo shows only when card_title_id is a defined TitleId member, and the sprite is
		// then named "LogoProf_" plus that member's name.
		if(System.Enum.IsDefined(typeof(TitleId), chara.card_title_id))
		{
			logoParent.SetActive(true);
			TitleId tID = (TitleId)chara.card_title_id;
		    sprite = Util.Find(obj, "Image", true).GetComponent<UISprite>();
			sprite.spriteName = ("LogoProf_" + tID);
		    sprite.MakePixelPerfect();
		}
        else
        {
            logoParent.SetActive(false);
        }
		// ランク
		obj = Util.Find(root, "05Rank", true);
		for (int i = 1; i <= Training.RANK_MAX; i++)
		{
			// Stars are named with two-digit numbers; rank 3 turns on StarOn01 to StarOn03 and
			// hides the rest up to RANK_MAX.
			GameObject obj_rank = Util.Find(obj, string.Format("StarOn{0:00}", i), true);
			obj_rank.SetActive(i <= cardInfo.rank);
		}

		// スペシャル情報
		obj = Util.Find(root, "07Special", true);
		obj.SetActive(false);

		// コピー品
		obj = Util.Find(root, "CloneTag", true);
		obj.SetActive(cardInfo.isCopy);
	}

	void OnButtonProtectOn()
	{
		ChangeProtectFlag(true);
	}

	void OnButtonProtectOff()
	{
		ChangeProtectFlag(false);
	}

	void ChangeProtectFlag(bool flag)
	{
		// The flag is stored even for another player's card, but the widgets only change when
		// isMine is set.
		protect = flag;

		// 見れるカードのみプロテクトが掛け外し出来る
		if (isMine)
		{
			Util.Find(gameObject, "Card/01Info/01_IconProtectOn", true).SetActive(flag);
			Util.Find(gameObject, "ButtonProtectOff", true).SetActive(!flag);
			Util.Find(gameObject, "ButtonProtectOn", true).SetActive(flag);
		}
	}

	/// <summary>プロテクト状態を変更するアクションを登録する（自分のカードの時のみ利用）</summary>
	public void SetChangeProtectAction(System.Action<int, bool> action)
	{
		ChangeProtectAction = action;
	}

	public void SetCloseActin(System.Action closeAction)
	{
		CloseAction = closeAction;
	}

	void PlayCloseAction()
	{
		if (CloseAction == null) return;

		CloseAction();
	}

	void OnButtonLaboBonusOn()
	{
		// The handler the button calls is swapped on each press, so the same button toggles the
		// 06LaboBonus panel on and off.
		GameObject root = Util.Find(gameObject, "ButtonLaboBonus", true);
		main.SetButtonMessage(root, "OnButtonLaboBonusOff", gameObject);
		Util.Find(gameObject, "Card/06LaboBonus", true).SetActive(true);
	}

	void OnButtonLaboBonusOff()
	{
		GameObject root = Util.Find(gameObject, "ButtonLaboBonus", true);
		main.SetButtonMessage(root, "OnButtonLaboBonusOn", gameObject);
		Util.Find(gameObject, "Card/06LaboBonus", true).SetActive(false);
	}

	void OnButtonClose()
	{
		// 所持者のみ通信して値をサーバーへ送る
		if (isMine)
		{
			// coClose destroys the dialog itself once any server call is done.
			StartCoroutine(coClose());
		}
		else
		{
			PlayCloseAction();
			Destroy(gameObject);
		}

		// Runs right away, even while coClose is still waiting. After a failed request coClose
		// stops without destroying, so the dialog stays open.
		BackButtonController.Remove();
	}

	IEnumerator coClose()
	{
		// プロテクトが掛け外し有無を取る
		if (protect != userCard.protect)
		{
			WebUtil.SetWaitPanel(true);
			WebFunc.ChangeProtectA(userCard.user_card_id, protect);
			while (WebUtil.WaitCheck()) yield return 0;

			//通信に失敗したら処理を終了
			int ret = WebUtil.ResponseData(WebUtil.GetComData);
			// A non-zero result is a failure: the stored flag and ChangeProtectAction stay as they
			// were, and the dialog waits for the error dialog to close.
			if (ret != 0)
			{
				WebUtil.SetWaitPanel(false);
				main.SetErrorDialog(ret);
				while (main.ErrorDialogState) yield return 0;
				yield break;
			}

			// The stored flag is updated first, so the callbacks and later readers of this
			// UserCard see the new state.
			userCard.protect = protect;
			if (ChangeProtectAction != null)
			{
				ChangeProtectAction(userCard.user_card_id, protect);
			}
			PlayCloseAction();
			WebUtil.SetWaitPanel(false);
		}
		else
		{
			PlayCloseAction();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Opens the dialog for an owned card. It returns null when no parent is given and no
	/// DialogCamera is active.
	/// </summary>
	public static CardDetailDialog ShowDetail(int userCardId, GameObject parent = null, GameObject trigerObject = null)
	{
		if (parent == null)
		{
			parent = Util.FindActive("DialogCamera");
			if (parent == null) return null;
		}
		
		GameObject src = Util.ResourceLoad<GameObject>("Prefab/Card/Panel(CardDetail)");
		GameObject go = Util.Instantiate<GameObject>(src);
		Util.AddChildKeepLocalParam(parent, go);
		
		CardDetailDialog cmp = go.GetComponent<CardDetailDialog>();
		if (cmp == null) cmp = go.AddComponent<CardDetailDialog>();
		
		// Must come before SetCardInfo, because ChangeProtectFlag only shows the protect widgets
		// when isMine is already true.
		cmp.SetMyCardFlag(true);
		cmp.SetCardInfo(userCardId);

		// This sets CloseAction, so a later SetCloseActin call replaces the sound-restoring
		// callback.
		SetTrigerObjectSoundOff(cmp, trigerObject);

		AudioToolkitRequest.PlaySE("se_cd_zm");
		BackButtonController.SetTarget(go, "OnButtonClose");
		
		return cmp;
	}

	/// <summary>
	/// Opens the dialog read-only for a given CardInfo, with no protect controls and no server call
	/// on close.
	/// </summary>
	public static CardDetailDialog ShowDetail(CardInfo info, GameObject parent = null, GameObject trigerObject = null)
	{
		if (parent == null)
		{
			parent = Util.FindActive("DialogCamera");
			if (parent == null) return null;
		}
		
		GameObject src = Util.ResourceLoad<GameObject>("Prefab/Card/Panel(CardDetail)");
		GameObject go = Util.Instantiate<GameObject>(src);
		Util.AddChildKeepLocalParam(parent, go);
		
		CardDetailDialog cmp = go.GetComponent<CardDetailDialog>();
		if (cmp == null) cmp = go.AddComponent<CardDetailDialog>();
		
		cmp.SetMyCardFlag(false);
		cmp.SetCardInfo(info);

		SetTrigerObjectSoundOff(cmp, trigerObject);

		AudioToolkitRequest.PlaySE("se_cd_zm");
		BackButtonController.SetTarget(go, "OnButtonClose");
		
		return cmp;
	}

	/// <summary>
	/// Mutes the triggering button's UIButtonSound while the dialog is open, then restores its
	/// earlier enabled state through the close callback. Nothing is registered when either argument
	/// is null.
	/// </summary>
	static void SetTrigerObjectSoundOff(CardDetailDialog cmp, GameObject trigerObject)
	{
		if (trigerObject == null) return;
		if (cmp == null) return;

		UIButtonSound sound = Util.GetComponent<UIButtonSound>(trigerObject, false);
		bool enabledTemp = false;
		if (sound != null)
		{
			enabledTemp = sound.enabled;
			sound.enabled = false;
		}

		cmp.SetCloseActin(() => {
			if (sound != null)
			{
				sound.enabled = enabledTemp;
			}
		});
	}
}
