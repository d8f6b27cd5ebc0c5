/*
 * Runs a gem-priced purchase dialog for one shop, either the boost-item shop or the key shop,
 * chosen by the id passed to Init. Init must run right after the panel is created: it finds the
 * three child panels (item list, confirm, result), fills the fixed texts, wires the buttons and
 * sets isInit so that coEnable can build the list. The flow runs list, then OnButtonItemSelect,
 * then confirm, then coItemBuy, then result, with selectShopItemId carrying the chosen item
 * between the steps. Deactivating the object on close destroys it and sends OnButtonBoostShopClose
 * to the main object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Shop;
using Sollavo.Lib.Web.Api.User;

public class PanelBoostItem : MonoBehaviour {

	/// <summary>
	/// These shop ids are matched against selectShopId; they decide the title, the result message
	/// and which count panel is visible.
	/// </summary>
	public static int BOOST_SHOP_ID = 9001;
	public static int KEY_SHOP_ID = 9002;

	/// <summary>
	/// Set at the end of Init; coEnable closes the panel if it is still false after a few frames.
	/// </summary>
	bool isInit = false;

	int selectShopId = 0;
	/// <summary>
	/// The shop item picked on the list, stored by SetShopItemId and sent by coItemBuy.
	/// </summary>
	int selectShopItemId = 0;

	GameObject panelItemList;

	GameObject panelConfirm;

	GameObject panelResult;

	void OnEnable() {
		StartCoroutine(coEnable());
	}
	/// <summary>
	/// Waits for Init across frames: count reaches 4 on the fourth check, so Init gets three frames
	/// before the panel deactivates itself and is then destroyed by OnDisable.
	/// </summary>
	IEnumerator coEnable() {
		int count = 0;
		while(!isInit){
			if(++count > 3){
				gameObject.SetActive(false);
				yield break;
			}
			yield return 0;
		}

		ShowItemList();
	}

	/// <summary>
	/// Closing and destroying are one step here, so every path that deactivates the panel ends with
	/// it destroyed.
	/// </summary>
	void OnDisable() {

		panelItemList.SetActive(false);
		panelConfirm.SetActive(false);
		panelResult.SetActive(false);

		Destroy(gameObject);
	}

	/// <summary>
	/// Lets the main object react to the shop closing, whatever path destroyed the panel.
	/// </summary>
	void OnDestroy() {
		main.mainObj.gameObject.SendMessage("OnButtonBoostShopClose");
	}
	
	public void Init(int shopId) {
		selectShopId = shopId;
		selectShopItemId = 0;

		// The panels must be found before SetText and SetButton, which write into them.
		panelItemList = Util.Find(gameObject, "Message_SelectItemSet", true);
		panelConfirm  = Util.Find(gameObject, "Message_Confirm", true);
		panelResult   = Util.Find(gameObject, "Message_done", true);

		SetText();
		SetButton();

		isInit = true;
	}

	/// <summary>
	/// Rebuilds the price buttons from the master table each time the list is shown, by cloning the
	/// hidden Button_OneJem template.
	/// </summary>
	void SetItemList() {

		GameObject panelBoostItemNum = Util.Find(panelItemList, "PanelItemNum", true);
		GameObject panelKeyNum       = Util.Find(panelItemList, "PanelKeyNum" , true);

		int gem = UserData.userData.info.gem;
		int boostHp = 0;
		int boostAp = 0;
		int boostSc = 0;
		// A missing map or missing key leaves the count at 0, because TryGetValue writes the
		// default value.
		if(UserData.userData.info.boostItem != null){
			UserData.userData.info.boostItem.TryGetValue(9001, out boostHp);
			UserData.userData.info.boostItem.TryGetValue(9003, out boostAp);
			UserData.userData.info.boostItem.TryGetValue(9002, out boostSc);
		}

		main.SetLabelText("PanelGemPoint/LabelGemPointNum", gem.ToString(), panelItemList);

		main.SetLabelText("LabelBoostHpNum", boostHp.ToString(), panelBoostItemNum);
		main.SetLabelText("LabelBoostApNum", boostAp.ToString(), panelBoostItemNum);
		main.SetLabelText("LabelBoostScNum", boostSc.ToString(), panelBoostItemNum);
		int key = 0;
		if(UserData.userData.info.keyItem != null){
			UserData.userData.info.keyItem.TryGetValue(10001, out key);
		}
		main.SetLabelText("LabelBoostApNum", key.ToString(), panelKeyNum);

		// Only the count panel that matches the current shop is shown.
		panelBoostItemNum.SetActive(selectShopId == BOOST_SHOP_ID);
		panelKeyNum      .SetActive(selectShopId == KEY_SHOP_ID);

		GameObject list = Util.Find(panelItemList, "Panel/JemPrice", true);

		GameObject tmpButton = Util.Find(list, "Button_OneJem", true);
		tmpButton.SetActive(false);

		// Old clones are hidden before Destroy, because Destroy only takes effect at the end of
		// the frame and they would otherwise stay visible until then.
		foreach(Transform child in list.transform){
			if(child.gameObject != tmpButton){
				child.gameObject.SetActive(false);
				GameObject.Destroy(child.gameObject);
			}
		}

		List<MasterDBShopItem.Row> itemList = MasterDBShopItem.GetItemListByShopId(selectShopId);
		foreach(MasterDBShopItem.Row row in itemList)
		{
			// Only rows with payment_type 2 get a button; all other rows are skipped.
			if(row.payment_type != 2) continue;

			GameObject o = Instantiate(tmpButton) as GameObject;

			o.transform.parent = tmpButton.transform.parent;
			o.transform.localPosition = tmpButton.transform.localPosition;
			o.transform.localScale = tmpButton.transform.localScale;
			// The id is encoded in the name so OnButtonItemSelect can read it back: shop_item_id
			// 123 becomes Item000123.
			o.name = string.Format("Item{0:D6}", row.shop_item_id);
			
			main.SetLabelText("ItemSetPrice", string.Format("x{0}", row.payment_amount), o);

			MasterDB.Currency c = MasterDB.GetCurrencyById((int)row.reward_value);
			MasterDB.CurrencyImage ci = MasterDB.GetCurrencyImageById((int)row.reward_value);
			Util.FindAndGetComponent<UISprite>(o, "ImgBoostItem").spriteName = ci.image;
			main.SetLabelText("ItemSetNumLabel1", c.currency_name, o);
			main.SetLabelText("ItemSetNum" , row.reward_num.ToString(), o);

			Util.Find(o, "ItemBonus", true).SetActive(false);

			main.SetButtonMessage(o, "OnButtonItemSelect", gameObject);

			o.SetActive(true);
		}

		// Asks the grid to lay out the newly created children.
		list.GetComponent<UIGrid>().repositionNow = true;
	}

	void SetText() {
		if(selectShopId == BOOST_SHOP_ID){
			main.SetLabelText("title", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "BOOST_TITLE"), panelItemList);
		}else if(selectShopId == KEY_SHOP_ID){
			main.SetLabelText("title", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "KEY_TITLE"), panelItemList);
		}

		main.SetLabelText("Contents/LabelCondition", string.Format("({0}", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "BOOST_USE_GEM")), panelConfirm);

		main.SetLabelText("LabelRelease", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "BOOST_BUY_CONFIRM"), panelConfirm);

		if(selectShopId == BOOST_SHOP_ID){
			main.SetLabelText("message_window/message", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "BOOST_BUY_RESULT"), panelResult);
		}else if(selectShopId == KEY_SHOP_ID){
			main.SetLabelText("message_window/message", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "KEY_BUY_RESULT"), panelResult);
		}
	}

	void SetButton() {
		GameObject b = null;
		b = Util.Find(panelItemList, "Button_Back", true);
		main.SetButtonMessage(b, "OnButtonClose", gameObject);
		main.SetLabelText("button_txt", MasterMessage.GetMessage(MasterMessage.Situation.Button, "BACK") , b);
		
		b = Util.Find(panelConfirm, "Button_Back", true);
		main.SetButtonMessage(b, "OnButtonConfirmNo", gameObject);
		main.SetLabelText("button_txt", MasterMessage.GetMessage(MasterMessage.Situation.Button, "BACK") , b);
		
		b = Util.Find(panelConfirm, "Button_Yes", true);
		main.SetButtonMessage(b, "OnButtonConfirmYes", gameObject);
		main.SetLabelText("button_txt", MasterMessage.GetMessage(MasterMessage.Situation.Button, "YES") , b);
		
		b = Util.Find(panelResult, "Button_Back", true);
		main.SetButtonMessage(b, "OnButtonClose", gameObject);
		main.SetLabelText("button_txt", MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK") , b);
	}

	void ShowItemList() {

		SetItemList();

		panelItemList.SetActive(true);
		panelConfirm.SetActive(false);
		panelResult.SetActive(false);

		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}

	/// <summary>
	/// Recovers the item id from the button name: Substring(4, 6) of Item000123 is 000123, which
	/// parses to 123; a failed parse leaves 0, which then goes to the null check.
	/// </summary>
	void OnButtonItemSelect(GameObject obj) {

		int itemId = 0;
		int.TryParse(obj.name.Substring(4, 6), out itemId);

		MasterDBShopItem.Row dbShopItem = MasterDBShopItem.GetByShopItemId(itemId);
		if(dbShopItem == null){
			DebugTool.LogError("存在しないshop_item_idが指定されています");
			return;
		}

		// With too few gems, the panel closes and error 431 is shown instead of the confirm step,
		// for example with 80 gems and a cost of 100.
		if(dbShopItem.payment_amount > UserData.userData.info.gem){
			OnButtonClose();
			main.SetErrorDialog(431);
			return;
		}

		SetShopItemId(itemId);

		ShowConfirmPanel();
	}

	/// <summary>
	/// Stores the choice and fills both the confirm panel and the result panel ahead of time, so
	/// the result step only has to switch panels.
	/// </summary>
	void SetShopItemId(int itemId) {
		selectShopItemId = itemId;

		MasterDBShopItem.Row dbShopItem = MasterDBShopItem.GetByShopItemId(itemId);
		MasterDB.Currency c = MasterDB.GetCurrencyById((int)dbShopItem.reward_value);
		MasterDB.CurrencyImage ci = MasterDB.GetCurrencyImageById((int)dbShopItem.reward_value);
		Util.FindAndGetComponent<UISprite>(panelConfirm, "Contents/ImgItem").spriteName = ci.image;
		main.SetLabelText("Contents/LabelItem", string.Format("{0}x{1}", c.currency_name, dbShopItem.reward_num), panelConfirm);
		main.SetLabelText("Contents/LabelCostJemNum", string.Format("x{0}", dbShopItem.payment_amount), panelConfirm);
		main.SetLabelText("Jem/JemNumNow", UserData.userData.info.gem.ToString(), panelConfirm);
		// A negative balance is prefixed with a red colour tag: 50 gems and a cost of 80 give
		// [FF0000]-30, while 120 and 100 give 20.
		string jemText = ((UserData.userData.info.gem - dbShopItem.payment_amount) < 0 ? "[FF0000]" : string.Empty) + (UserData.userData.info.gem - dbShopItem.payment_amount).ToString();
		main.SetLabelText("Jem/JemNumAfter", jemText, panelConfirm);

		string message = string.Empty;
		// Currency ids without a case leave the detail label empty.
		switch(c.currency_id){
		case 9001:
			message = MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DETAIL_BOOST_HP");
			break;
		case 9002:
			message = MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DETAIL_BOOST_SC");
			break;
		case 9003:
			message = MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DETAIL_BOOST_AP");
			break;
		case 10001:
			message = MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DETAIL_KEY");
			break;
		}
		main.SetLabelText("Contents/LabelItemDetail", message, panelConfirm);

		Util.FindAndGetComponent<UISprite>(panelResult, "message_window/iconItem").spriteName = ci.image;
		main.SetLabelText("message_window/ItemSetNum", string.Format("x{0}", dbShopItem.reward_num), panelResult);
	}

	void ShowConfirmPanel() {

		panelItemList.SetActive(false);
		panelConfirm.SetActive(true);
		panelResult.SetActive(false);

		BackButtonController.Remove();
		BackButtonController.SetTarget(gameObject, "OnButtonConfirmNo");
	}

	void OnButtonConfirmYes() {
		BackButtonController.Remove();
		StartCoroutine(coItemBuy());
	}

	void OnButtonConfirmNo() {
		BackButtonController.Remove();
		ShowItemList();
	}

	/// <summary>
	/// Buys one unit of selectShopItemId, then reloads the currency list so gem and item counts
	/// reflect the purchase before the result panel shows.
	/// </summary>
	IEnumerator coItemBuy() {

		// Clears the back-key target while the request is pending.
		BackButtonController.SetTarget(null, string.Empty);

		main.SetWaitPanel(true);
		Sollavo.Lib.Web.Api.Shop.Request.ShopItemBuy(selectShopItemId, 1);
		// Polls once per frame until the web request finishes.
		while(WebUtil.WaitCheck(true)){
			yield return 0;
		}

		int errorCode = WebUtil.ResponseData(new System.Func<string, int>(Sollavo.Lib.Web.Api.Shop.Response.GetShopItemBuy));
		// If the purchase fails, the panel closes and the server error code is shown.
		if(errorCode != 0){
			WebUtil.SetWaitPanel(false);
			BackButtonController.Remove();
			OnButtonClose();
			main.SetErrorDialog(errorCode);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}
		
		Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]{Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList});
		while(WebUtil.WaitCheck(true)){
			yield return 0;
		}

		errorCode = WebUtil.ResponseData(new System.Func<string, int>(Sollavo.Lib.Web.Api.User.Response.GetUserData));
		// If the reload fails after a completed purchase, the dialog that moves to the title
		// screen is forced.
		if(errorCode != 0){
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}

		// Refreshes the shown status from the reloaded user data before the wait panel is hidden.
		main.StatusUpdate(true);
		main.SetWaitPanel(false);

		BackButtonController.Remove();
		ShowResultPanel();
	}

	void ShowResultPanel() {

		panelItemList.SetActive(false);
		panelConfirm.SetActive(false);
		panelResult.SetActive(true);

		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}
	/// <summary>
	/// Deactivating the object triggers OnDisable, which destroys the panel.
	/// </summary>
	void OnButtonClose() {
		gameObject.SetActive(false);

		BackButtonController.Remove();
	}
}
