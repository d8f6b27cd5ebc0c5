/*
 * Lists the cards from a gacha draw and offers another paid round. coInitialize stores the
 * purchase parameters and hides the template row. It then clones one row per card, resets the
 * scroll, shows the price, makes the panel visible, sorts the table and points the back button at
 * OnButtonBack. Buy compares the player's gems with the price and opens either the shortage dialog
 * or a confirm dialog. Confirming passes the stored parameters to Context.gachaMain.SwitchTaskBuy
 * and tears the panel down. UnInitialize hides the panel, destroys the cloned rows and keeps the
 * template for the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SceneGacha
{
	public class ChallengeGachaResultPanel : MonoBehaviour
	{
		/// <summary>
		/// Template row, found and labelled once by GetCardBase; UnInitialize clears it so the next
		/// round finds it again.
		/// </summary>
		private	GameObject	cardBase = null;
		/// <summary>
		/// Set at the end of AddCards, which runs to completion before coInitialize checks it.
		/// </summary>
		private bool		isCompleteAddCards = false;

		private	int			_paymentAmount;
		private int			_gachaId;
		private int			_gachaStandId;
		private int			_gachaRound;
		private int			_paymentType;
		private long		_paymentValue;
		private int			_gachaChallengeStatus;

		/* Awake */
		void Awake()
		{
			// Both the close and back buttons lead to the same teardown, and Yes leads to the
			// purchase check.
			GameObject buttonClose = Util.Find(gameObject, "Button_Close/Background", true);
			main.SetButtonMessage(buttonClose, "OnButtonBack", gameObject);

			GameObject buttonBack = Util.Find(gameObject, "Button_Back", true);
			main.SetButtonMessage(buttonBack, "OnButtonBack", gameObject);

			GameObject buttonYes = Util.Find(gameObject, "Button_Yes", true);
			main.SetButtonMessage(buttonYes, "OnButtonBuy", gameObject);
		}

		/* 戻るボタン */
		public void OnButtonBack()
		{
			UnInitialize();
		}

		/* 購入ボタン */
		public void OnButtonBuy()
		{
			Buy();
		}
		/**
		 * パネルの初期化表示処理
		 */
		public IEnumerator coInitialize(List<GachaCard> gachaCards,
											int gachaId, int gachaStandId,
											int gachaRound, int paymentType,
											long paymentValue, int gachaChallengeStatus,
											int paymentAmount)
		{
			DebugTool.Log();
			// Hides the template so only the clones appear, each of which is activated on its own.
			GetCardBase().SetActive(false);

			isCompleteAddCards				= false;

			_gachaId						= gachaId;
			_gachaStandId					= gachaStandId;
			_gachaRound						= gachaRound;
			_paymentType					= paymentType;
			_paymentValue					= paymentValue;
			_gachaChallengeStatus			= gachaChallengeStatus;
			_paymentAmount					= paymentAmount;

			AddCards(gachaCards);
			while ( ! isCompleteAddCards)
			{
				yield return 0;
			}

			// スクロールバーを元の位置に戻す
			Util.GetComponent<UIScrollBar>(Util.Find(gameObject, "UIPanel (Scroll Bar)", true), true).scrollValue = 0f;

			// For example, a payment amount of 30 shows "x30" on the Yes button.
			Util.GetComponent<UILabel>(Util.Find(gameObject, "Button_Yes/GemNum", true), true).text = "x" + _paymentAmount;

			gameObject.SetActive(true);
			UITable uiTable = Util.GetComponent<UITable>(Util.Find(gameObject, "Window1textPanel/UITable", true), true);
			/* インスペクタから設定できなかったので、ここで設定する */
			uiTable.sorted = true;						// ソート有効
			// Sorting is switched on before Reposition, so the rows follow the names AddCards gave
			// them.
			uiTable.Reposition();

			// The device back button now closes the panel, just as the Back button does.
			BackButtonController.SetTarget(gameObject, "OnButtonBack");
		}

		/**
		 * パネル終了処理
		 */
		public void UnInitialize()
		{
			// Releases the back button first, then hides the panel and destroys the rows.
			BackButtonController.Remove();
			gameObject.SetActive(false);
			DeleteGameObjects();
			cardBase = null;
		}

		/**
		 * カード情報描画のテンプレートを取得
		 */
		private GameObject GetCardBase()
		{
			if (cardBase == null)
			{
				// The four stat titles are written into the template once, so every clone inherits
				// them.
				cardBase = Util.Find(gameObject, "ListMenu001", true);

				// タイトル
				main.SetLabelText("Status/LabelTitleHP",        MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP"),    cardBase);
				main.SetLabelText("Status/LabelTitleATK",       MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK"),   cardBase);
				main.SetLabelText("Status/LabelTitleDEF",       MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF"),   cardBase);
				main.SetLabelText("Lv/LabelTitleLv",            MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV"),    cardBase);
			}

			return cardBase;
		}

		/**
		 * カード情報描画
		 */
		private void AddCards(List<GachaCard> gachaCards)
		{
			main.SetLabelText("messageTitle", MasterDB.GetMessageGachaByCode("RESULT_TITLE"), Util.Find(gameObject, "BG", true));

			int serialNumber = 0;
			GameObject baseObj = GetCardBase();
			foreach (GachaCard gachaCard in gachaCards)
			{
				//--------------- カードの情報を取得
				GameObject parent;
				// Each clone sits beside the template under the same table, with the template's
				// local position, rotation and scale.
				parent                      = GameObject.Instantiate(baseObj) as GameObject;
				parent.transform.parent     = baseObj.transform.parent;
				parent.transform.localPosition  = baseObj.transform.localPosition;
				parent.transform.localRotation  = baseObj.transform.localRotation;
				parent.transform.localScale     = baseObj.transform.localScale;

				CardInfo info = MasterDBUtil.MakeCardInfo(gachaCard.cardId, gachaCard.cardLevel, gachaCard.cardRank, false, false);

				//--------------- カードの作成と情報付加
				GameObject cardObj = main.SetCardFace(parent, info, true);
				// スクロール対応
				UIDragPanelContents contents = cardObj.GetComponent<UIDragPanelContents>();
				if(contents == null)
				{
					contents = cardObj.AddComponent<UIDragPanelContents>();
				}
				// Sends drags on the card to the table's draggable panel, so the list also scrolls
				// when the drag starts on a card.
				contents.draggablePanel = Util.Find(gameObject, "Window1textPanel/UITable", true).GetComponent<UIDraggablePanel>();
				//--------------- すべての情報を付加

				parent.name					= string.Format("{0}{1:D4}", 100 - (int)info.rarity, ++serialNumber);
				main.SetLabelText("01_LabelName",  info.name,        parent);

				// HP・攻撃・防御
				main.SetLabelText("Status/01_LabelHP",         (info.hp  > 0) ? info.hp.ToString()  : "-",      parent);
				main.SetLabelText("Status/01_LabelATK",        (info.atk > 0) ? info.atk.ToString() : "-",      parent);
				main.SetLabelText("Status/01_LabelDEF",        (info.def > 0) ? info.def.ToString() : "-",      parent);

				// レベル
				main.SetLabelText("Lv/01_LabelArousal",         info.level.ToString(),                          parent);
				main.SetLabelText("Lv/01_LabelArousalMax",      info.cardMaxLevel.ToString(),                   parent);

				// ランク
				for (int i = 1; i <= Training.RANK_MAX; ++i)
				{
					GameObject rank   = Util.Find(parent, string.Format("Rank/StarOn{0:00}", i), true);
					rank.SetActive((info.rank >= i));
				}

				// スキル
				string skillTxt   = string.Empty;
				// A card has a skill only when superCombo exists and its id is positive; otherwise
				// the off tag shows and the text stays empty.
				bool   isSkill    = (info.superCombo != null && info.superCombo.superComboId > 0);
				Util.Find(parent, "Skill/TagSkill",    true).SetActive( isSkill);
				Util.Find(parent, "Skill/TagSkillOff", true).SetActive(!isSkill);
				skillTxt          = (isSkill) ? info.superCombo.detail : string.Empty;
				main.SetLabelText("Skill/01_LabelSkillTxt",  skillTxt,      parent);

				// コスト
				GameObject cost = Util.Find(parent, "Skill/Cost", true);
				cost.SetActive(isSkill);
				if (isSkill)
				{
					// For example, a skill cost of 2 lights CostOn1 and CostOn2 and not CostOn3;
					// any cost of 3 or more lights all three.
					for (int i = 1; i <= 3; ++i)
					{				
						Util.Find(cost, "CostOn" + i, true).SetActive((i <= info.superCombo.skillCost));
					}
				}

				// 表示
				parent.SetActive(true);
			}

			isCompleteAddCards = true;
		}

		/**
		 * ゲームオブジェクトを破棄
		 */
		private void DeleteGameObjects()
		{
			// Destroys every object Util.GetAllChild returns for the table except the template, so
			// the next round starts empty.
			foreach(GameObject obj in Util.GetAllChild(Util.Find(gameObject, "Window1textPanel/UITable", true)))
			{
				if (obj == GetCardBase()) continue;
				Destroy(obj);
			}
		}

		/* ガチャで購入(ガチャ) */
		public void Buy()
		{
			//-------------------- 宝石の所持数チェック
			if (UserData.userData.info.gem < _paymentAmount)
			{
				//-------------------- 所持数不足エラー
				ShowShortageGemDialog();
			}
			else
			{
				ShowConfirmGemDialog();
			}
		}

		/* 宝石購入確認ダイアログ表示 */
		private void ShowConfirmGemDialog()
		{
			GameObject panelGemp   = Util.Find(main.objectUIRoot2D, "Panel(GemPoint)", true);
			// Shows the player's current gem count beside the dialog.
			main.SetLabelText("LabelGemPointNum", string.Format("{0}", UserData.userData.info.gem), panelGemp);

			GameObject panelGacha  = Util.Find(main.objectUIRoot2D, "Panel(GachaDialogue)", true);
			GameObject gacha	   = Util.Find(panelGacha, "Message_Gacha", true);
			GameObject premiumGacha= Util.Find(panelGacha, "Message_PremiumGacha", true);
			GameObject warningGpDlg= Util.Find(panelGacha, "Message_WarningGachaPt", true);
			GameObject warningGem  = Util.Find(panelGacha, "Message_WarningGem", true);

			// The price and round number go into the message as its two format arguments.
			main.SetLabelText("message",     string.Format(MasterDB.GetMessageGachaByCode("CONFIRM_DIALOG_TRY_BUY"), _paymentAmount, _gachaRound), premiumGacha);
			main.SetLabelText("button_txt",  MasterDB.GetMessageGachaByCode("CONFIRM_DIALOG_YES"), Util.Find(premiumGacha,    "Button_Yes", true));
			main.SetLabelText("button_txt",  MasterDB.GetMessageGachaByCode("CONFIRM_DIALOG_NO"), Util.Find(premiumGacha,    "Button_Back", true));

			// The dialog buttons are bound to this panel each time, because the dialog objects
			// live outside it.
			main.SetButtonMessage(Util.Find(premiumGacha,    "Button_Yes",  true), "OnButtonConfirmGemDialogYes",      gameObject);
			main.SetButtonMessage(Util.Find(premiumGacha,    "Button_Back", true), "OnButtonConfirmGemDialogBack",     gameObject);

			// Of the dialog's message variants, only the premium one is shown.
			panelGemp.SetActive(true);
			gacha.SetActive(false);
			premiumGacha.SetActive(true);
			warningGpDlg.SetActive(false);
			warningGem.SetActive(false);
			panelGacha.SetActive(true);

			// While the dialog is open, the back button closes only the dialog.
			BackButtonController.SetTarget(gameObject, "OnButtonConfirmGemDialogBack");
		}

		/* 宝石購入確認ダイアログ：Yes */
		public void OnButtonConfirmGemDialogYes()
		{	//-------------------- 購入
			Util.Find(main.objectUIRoot2D, "Panel(GemPoint)"    , true).SetActive(false);
			Util.Find(main.objectUIRoot2D, "Panel(GachaDialogue)", true).SetActive(false);

			// Hands over every parameter stored by coInitialize, then tears the panel down.
			Context.gachaMain.SwitchTaskBuy(_gachaStandId, _gachaId, _gachaRound, _paymentType, _paymentValue, _gachaChallengeStatus, _paymentAmount);

			UnInitialize();
		}

		/* 宝石購入確認ダイアログ：No */
		public void OnButtonConfirmGemDialogBack()
		{	//-------------------- 何もしない
			// Closes only the dialog and leaves the result panel in place.
			BackButtonController.Remove();

			Util.Find(main.objectUIRoot2D, "Panel(GemPoint)"    , true).SetActive(false);
			Util.Find(main.objectUIRoot2D, "Panel(GachaDialogue)", true).SetActive(false);
		}

		/* 宝石購入確認ダイアログ終了処理*/
		public void OnButtonConfirmGemDialogEnd()
		{
			// Same teardown as the back button.
			UnInitialize();
		}

		/* ガチャで購入エラー */
		// エラーをダイアログ表示
		private void ShowShortageGemDialog()
		{
			main.SetShortageGemDialog();
		}

		/* 不明なエラー発生ダイアログを表示 */
		private void ShowUndefinedErrorDialog()
		{
		}
	}
}
