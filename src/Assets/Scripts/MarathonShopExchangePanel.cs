/*
 * Shows the confirm dialog for exchanging marathon currency for a shop item, and carries out the
 * purchase. Show pairs the master shop row with the server's ShopItem that has the same shop_id
 * and shop_item_id. It then fills in prices, balances and the reward preview, and shows either the
 * active or the disabled buy button. Buying hides the dialog and runs CoBuyShopItem on the shop
 * panel. That coroutine sends the buy request, deducts the price from the cached marathon balance,
 * rebuilds the shop list, reloads user data and opens the result panel. The static GameObj and
 * Instance follow the same single-clone lifecycle as the other marathon panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarathonShopExchangePanel : MonoBehaviour {
	static GameObject _GameObj;
	static MarathonShopExchangePanel _Instance;
	
	/// <summary>
	/// Master row kept from Show for the purchase coroutine, which buys it and passes it on to the
	/// result panel.
	/// </summary>
	MasterDBShopItem.Row _ShopItem = null;

	/// <summary>
	/// 本体GameObject参照
	/// </summary>
	public static GameObject GameObj {
		get {
			return _GameObj;
		}
	}
	
	/// <summary>
	/// 本体スクリプト参照
	/// </summary>
	public static MarathonShopExchangePanel Instance {
		get {
			return _Instance;
		}
	}
	
	/// <summary>
	/// Clones the prefab from the marathon scene once, parents it under parent with the prefab's
	/// local position and scale, keeps it inactive and caches the component. Later calls do nothing
	/// while the clone exists.
	/// </summary>
	public static void Instantiate(GameObject parent) {
		if (_GameObj != null) {
			return;
		}
		
		GameObject prefab = Util.Find("UIRootMarathon", "Camera/Anchor(Menu)/PanelMarathonShopExchange", true);
		_GameObj = GameObject.Instantiate(prefab) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = prefab.transform.localPosition;
		_GameObj.transform.localScale = prefab.transform.localScale;
		_GameObj.name = prefab.name;
		_GameObj.SetActive(false);
		_Instance = _GameObj.GetComponent<MarathonShopExchangePanel>();
	}
	
	/// <summary>
	/// GameObj and Instance are reset in OnDestroy, after Unity's deferred destruction, not here.
	/// </summary>
	public static void Destroy() {
		if (_GameObj == null) {
			return;
		}
		
		GameObject.Destroy(_GameObj);
	}
	
	/// <summary>
	/// The button labels are set once here; Show only toggles which of Button_Ok and Button_Off is
	/// visible.
	/// </summary>
	void Awake() {
		main.SetButtonMessage(transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose", gameObject);
		main.SetButtonMessage(transform.FindChild("Button_Ok/Background").gameObject, "OnButtonBuy", gameObject);
		
		main.SetLabelText("Button_Ok/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_BUTTON_YES"), gameObject);
		main.SetLabelText("Button_Off/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_BUTTON_YES"), gameObject);
		main.SetLabelText("Button_Back/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_BUTTON_NO"), gameObject);
		main.SetLabelText("ExchangeContents/LabelCondition2", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_COIN_USE"), gameObject);
	}
	
	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
	}
	
	public void Show(MasterDBShopItem.Row  shopItem) {
		_ShopItem = shopItem;

		List<Sollavo.Lib.Web.Api.Shop.ShopItem> list = new List<Sollavo.Lib.Web.Api.Shop.ShopItem>();	
		// Finds the server-side item matching the master row by scanning the list for shop_id for
		// the same shop_item_id.
		Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue(shopItem.shop_id, out list);
		Sollavo.Lib.Web.Api.Shop.ShopItem _shopItem = null;
		foreach(Sollavo.Lib.Web.Api.Shop.ShopItem item in list){
			if(item.ShopItemId == shopItem.shop_item_id){
				_shopItem = item;
				break;
			}
		}

		// Buying needs one unit of stock and a balance of at least PaymentAmount. Otherwise the
		// disabled button is shown and the message is formatted with the difference; for example,
		// holding 30 against a price of 50 gives 20.
		if(!_shopItem.ExistsStock(1) || Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum < _shopItem.PaymentAmount) {
			transform.FindChild("Button_Ok").gameObject.SetActive(false);
			transform.FindChild("Button_Off").gameObject.SetActive(true);
			main.SetLabelText("Label", string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_SHORTAGE"), _shopItem.PaymentAmount - Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum), gameObject);
		} else {
			transform.FindChild("Button_Ok").gameObject.SetActive(true);
			transform.FindChild("Button_Off").gameObject.SetActive(false);
			main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_CONFIRM_MSG"), gameObject);
		}
		
		// ショップアイテムの設定
		GameObject obj = transform.FindChild("Coin/Image").gameObject;
		// The scale taken before the sprite swap is put back, so the icon keeps its prefab size.
		Vector3 tmpScale = obj.transform.localScale;
		obj.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById((int)_shopItem.PaymentValue).image;
		obj.transform.localScale = tmpScale;

		main.SetLabelText("Coin/CoinNumNow", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum.ToString(), gameObject);
		// Projected balance after paying; for example, 120 held and a price of 50 shows 70.
		main.SetLabelText("Coin/CoinNumAfter", (Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum - _shopItem.PaymentAmount).ToString(), gameObject);
		

		// 獲得アイテム
		obj = transform.FindChild("ExchangeContents/CoinImage").gameObject;
		tmpScale = obj.transform.localScale;
		obj.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById((int)_shopItem.PaymentValue).image;
		obj.transform.localScale = tmpScale;

		main.SetLabelText("ExchangeContents/LabelCondition1", _shopItem.Reward.makeRewardSimpleText(), gameObject);
		main.SetLabelText("ExchangeContents/LabelCostCoinNum", "x" + _shopItem.PaymentAmount, "UI Root (2D)");
		
		// Card rewards show a card face built from the reward's card id, level and rank. Other
		// rewards show the currency sprite, sized by the currency image's shop dialog width and
		// height.
		if (_shopItem.Reward.IsCard()) {
			CardInfo cardInfo = MasterDBUtil.MakeCardInfo(_shopItem.Reward.CardId, _shopItem.Reward.CardLevel, _shopItem.Reward.CardRank);
			main.SetCardFace(transform.FindChild("ExchangeContents/Item").gameObject, cardInfo, true);
			
			UIPanel panel = transform.FindChild("ExchangeContents/Item/CardFace").GetComponent<UIPanel>();
			// Removing the card face's own UIPanel leaves its widgets to be drawn by the panel
			// above it.
			if (panel != null) {
				GameObject.Destroy(panel);
			}
			
			transform.FindChild("ExchangeContents/Item/CardFace").gameObject.SetActive(true);
			transform.FindChild("ExchangeContents/Item/Currency").gameObject.SetActive(false);
		} else {
			transform.FindChild("ExchangeContents/Item/Currency").GetComponent<UISprite>().spriteName = _shopItem.Reward.CurrencyImage.image;
			transform.FindChild("ExchangeContents/Item/Currency").transform.localScale = new Vector3(
				MasterDB.GetCurrencyImageById(_shopItem.Reward.CurrencyId).shop_dialog_width,
				MasterDB.GetCurrencyImageById(_shopItem.Reward.CurrencyId).shop_dialog_height
			,1.0f);
			transform.FindChild("ExchangeContents/Item/Currency").gameObject.SetActive(true);
			transform.FindChild("ExchangeContents/Item/CardFace").gameObject.SetActive(false);
		}
		
		gameObject.SetActive(true);
		
		// Registers this dialog with the back button; both the close path and the buy path remove
		// that registration before hiding.
		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}
	
	void OnButtonBuy() {
		BackButtonController.Remove();
		// The coroutine runs on the shop panel because this object has just been deactivated, and
		// Unity does not run coroutines on an inactive object.
		Hide();
		
		MarathonShopPanel.Instance.StartCoroutine(CoBuyShopItem());
	}
	
	IEnumerator CoBuyShopItem() {
		// Buys a quantity of one. On a nonzero code the error dialog is shown and no local state
		// changes.
		Sollavo.Lib.Web.Api.Shop.Request.ShopItemBuy(_ShopItem, 1);
		while (WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Shop.Response.GetShopItemBuy);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		
		//このポイントで　所持にコインは減る
		Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.UseCurrency(_ShopItem.payment_amount);
		
		// 行動の所持数量を更新するためにこっち叩いてみた
		MarathonShopPanel.Instance.RemoveAllItems();
		// The shop list is cleared and rebuilt so that stock and balances reflect the purchase,
		// and this coroutine waits for the rebuild to finish.
		yield return MarathonShopPanel.Instance.StartCoroutine(MarathonShopPanel.Instance.CoShow(_ShopItem.shop_id));
		BackButtonController.Remove();
		
		// Reloads the card, currency and battle road bonus lists after the purchase.
		Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[] {
			Sollavo.Lib.Web.Api.User.Data.Type.CardList,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList,
		});
		while (WebUtil.WaitCheck()) { yield return 0; }
		code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		// A failure here opens the dialog that forces a return to the title, instead of the plain
		// error dialog, and the result panel is not shown.
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		// Status is updated before the result panel opens for the same master row.
		main.StatusUpdate(true);
		WebUtil.SetWaitPanel(false);
		
		MarathonShopExchangeResultPanel.Instance.Show(_ShopItem);
	}
	
	void OnButtonClose() {
		BackButtonController.Remove();
		Hide();
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
