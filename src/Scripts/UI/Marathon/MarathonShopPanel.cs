/*
 * Runs the marathon event's shop screen as a single scene-wide panel. The static Instantiate
 * clones the template once, and Show stores the marathon row and calls Refresh. Refresh clears old
 * rows and starts CoGetShopItemList on MarathonTopPanel's object; that coroutine fetches the shop
 * list, logs the view and then runs CoShow. CoShow fills the coin display, clones one row per shop
 * item through SetShopItem, hides the top panel and activates this one. Each row's buy button
 * reaches OnButtonBuy, and closing returns to MarathonTopPanel.ShowFromShop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BraleTor;
using Sollavo.Lib.Web.Api.Shop;

public class MarathonShopPanel : MonoBehaviour {
	private static GameObject _GameObj = null;
	private static MarathonShopPanel _Instance = null;
	
	public static GameObject GameObj {
		get {
			return _GameObj;
		}
	}
	
	public static MarathonShopPanel Instance {
		get {
			return _Instance;
		}
	}
	
	/// <summary>
	/// Further calls return early while _GameObj is set, and OnDestroy clears it so a fresh copy
	/// can be built later. The clone starts inactive and is shown only when CoShow activates it.
	/// </summary>
	public static void Instantiate(GameObject parent)
	{
		if (_GameObj != null) {
			return;
		}
		
		var src = Util.Find("UIRootMarathon","Camera/Anchor(Menu)/PanelMarathonShop");
		_GameObj = Object.Instantiate(src) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = src.transform.localPosition;
		_GameObj.transform.localScale = src.transform.localScale;
		_GameObj.name = "PanelMarathonShop";
		_GameObj.SetActive(false);
		_Instance = _GameObj.GetComponent<MarathonShopPanel>();
	}
	
	public static void Destroy() {
		if (_GameObj == null) {
			return;
		}
		Destroy(_GameObj);
	}
	
	void Awake() {
		// ItemBase is the template row that SetShopItem clones, and it stays hidden so only the
		// clones appear in the table.
		transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject.SetActive(false);
		
		main.SetButtonMessage(transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose", gameObject);
		
		// タイトル
		main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_TITLE"), gameObject);
		main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_SUB_TITLE"), gameObject);
		
		// 所持数　コイン
		main.SetLabelText("MedalInfo/Label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_COIN_HAS"), gameObject);
		
	}
	
	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
		// The cached shop response is dropped whenever the panel hides, so each opening relies on
		// the request made by Refresh.
		Sollavo.Lib.Web.Api.Shop.Response.Clear();
	}
	
	public void Show(MasterDBMarathon.Row marathon) {
		this._Marathon = marathon;
		Refresh ();
	}
	
	/// <summary>
	/// Keeps two children. ItemBase stays as the clone template, and TxtCaution is re-enabled with
	/// the detail title, a blank line and the detail body. Every other child is a row left from an
	/// earlier Refresh and is destroyed.
	/// </summary>
	public void RemoveAllItems()
	{
		GameObject[] tableChildren = Util.GetAllChild(transform.FindChild("ListRoot/Panel/UITable").gameObject);
		foreach (var item in tableChildren) {
			if (item.name.Equals("ItemBase")) {
				continue;
			}
			if (item.name.Equals("TxtCaution")) {
				item.SetActive(true);
				var label = Util.Find(item, "Label", true).GetComponent<UILabel>();
				label.text = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_DETAIL_TITLE");
				label.text += "\n\n";
				label.text += MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_DETAIL_BODY");
				continue;
			}
			Object.Destroy(item);
		}
	}
	
	/// <summary>
	/// Set by Show. Refresh reads its shop_id and CoShow its currency_id, so Show must run before
	/// either of them.
	/// </summary>
	private MasterDBMarathon.Row _Marathon = null;
	
	public void Refresh()
	{
		RemoveAllItems();
		
		var shopId = _Marathon.shop_id;
		// The coroutine is hosted on the top panel because this panel may still be inactive here,
		// and Unity cannot start a coroutine on an inactive object.
		MarathonTopPanel.Instance.StartCoroutine(CoGetShopItemList(shopId));
	}
	
	private IEnumerator CoGetShopItemList(int shopId)
	{
		// 担当店頭アイテムのリストを取得します
		Sollavo.Lib.Web.Api.Shop.Request.ShopItemList(shopId);
		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}
		var errorCode = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Shop.Response.GetShopItemList);
		// A nonzero code closes the wait panel and shows the error dialog. Once the dialog is
		// closed, the panel hides without building any rows.
		if (errorCode != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(errorCode);
			while (main.ErrorDialogState) {
				yield return 0;
			}
			Hide();
			yield break;
		}
		
		// イベントマラソンショップ閲覧ログ出力
		yield return MarathonTopPanel.Instance.StartCoroutine(Sollavo.Lib.Web.Api.Logging.Call(
			LoggingType.GameEventMarathonShop,
			shopId.ToString()
		));
		
		yield return MarathonTopPanel.Instance.StartCoroutine(CoShow(shopId));
	}
	
	public IEnumerator CoShow(int shopId)
	{
	    GameObject objCoin = transform.FindChild("MedalInfo/BattleCoinSR").gameObject;
	    Vector3 scale = objCoin.transform.localScale;
	    // The scale read before the sprite change is written back afterwards, so the icon keeps
	    // its authored size.
	    objCoin.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById(_Marathon.currency_id).image;
	    objCoin.transform.localScale = scale;
		
		// 所持数　コイン
		main.SetLabelText("MedalInfo/LabelMedalNum_1", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum.ToString(), gameObject);
		
		// 担当店舗アイテムのリストを取得完了しているので、Dictionaryから取り出す
		List<ShopItem> shopItems = null;
		Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue(shopId, out shopItems);
		int count = 0;
		foreach (var shopItem in shopItems) {
			// count is incremented before each call, so rows are numbered from 1 in list order,
			// and that number becomes the last part of each row name.
			SetShopItem(shopItem, ++count);
		}
		
		// Waiting one frame lets the deferred Destroy calls from RemoveAllItems take effect before
		// the table is repositioned.
		yield return 0;
		
		MarathonTopPanel.Instance.Hide();
		
		gameObject.SetActive(true);
		
	    transform.FindChild("ListRoot/Panel/UITable").GetComponent< UITable >().Reposition();
		
		WebUtil.SetWaitPanel(false);
		
		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}
	
	private void SetShopItem(ShopItem shopItem, int count)
	{
		var parent = transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject;
		var obj = GameObject.Instantiate(parent) as GameObject;
		obj.transform.parent = parent.transform.parent;
		obj.transform.localPosition = parent.transform.localPosition;
		obj.transform.localRotation = parent.transform.localRotation;
		obj.transform.localScale = parent.transform.localScale;
		// The row name carries the id that OnButtonBuy reads back. Shop item 7 as the third row
		// becomes Item:7:0003.
		obj.name = string.Format("Item:{0}:{1:D4}", shopItem.ShopItemId, count);
		
		// アイテム
		if (shopItem.Reward.IsCard()) {
			var cardInfo = MasterDBUtil.MakeCardInfo(shopItem.Reward.CardId, shopItem.Reward.CardLevel, shopItem.Reward.CardRank);
			var cardFace = obj.transform.FindChild("iconCard/CardFace").gameObject.GetComponent<CardFace>();
			cardFace.SetCardInfo(cardInfo);
			cardFace.SetLongTouchEvent (cardFace.gameObject,"ShowDetail");//長押して詳細見れるように。
			UIPanel panel = obj.transform.FindChild("iconCard/CardFace").GetComponent<UIPanel>();
			if (panel != null) {
				Destroy(panel);
			}
			obj.transform.FindChild("iconItem").gameObject.SetActive(false);
		} else {
			// コインの画像はサイズ合ってない
			obj.transform.FindChild("iconItem").GetComponent<UISprite>().spriteName = shopItem.Reward.CurrencyImage.image;
			// Non-card rewards show a currency sprite sized from the width and height stored for
			// that currency id.
			obj.transform.FindChild("iconItem").transform.localScale = new Vector3(MasterDB.GetCurrencyImageById(shopItem.Reward.CurrencyId).shop_list_width,MasterDB.GetCurrencyImageById(shopItem.Reward.CurrencyId).shop_list_height, 1.0f);
			obj.transform.FindChild("iconCard").gameObject.SetActive(false);
		}
		main.SetLabelText("Labels/Name", shopItem.Reward.makeRewardSimpleText(), obj);
		
		// 金額
	    GameObject objPay = obj.transform.FindChild("Labels/BattleCoinSR").gameObject;
	    Vector3 scalePay = objPay.transform.localScale;
	    // PaymentValue is cast to int and used as the currency id whose image sits beside the
	    // price.
	    objPay.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById((int)shopItem.PaymentValue).image;
	    objPay.transform.localScale = scalePay;
		main.SetLabelText("Labels/NumCoin", "x" + shopItem.PaymentAmount, obj);
		
		// 購入数
		main.SetLabelText("Labels/NumExchangeLimit", shopItem.MaxStock.ToString(), obj);
		main.SetLabelText("Labels/NumExchangeNow", shopItem.Stock.ToString(), obj);
		// When ExistsStock(1) holds, Button_Ok is shown and wired to OnButtonBuy on this panel.
		// Otherwise Button_Off is shown and no buy message is set.
		if (shopItem.ExistsStock(1)) {
			obj.transform.FindChild("Button_Ok").gameObject.SetActive(true);
			obj.transform.FindChild("Button_Off").gameObject.SetActive(false);
			main.SetButtonMessage(obj.transform.FindChild("Button_Ok/Background").gameObject, "OnButtonBuy", gameObject);
		}
		else {
			obj.transform.FindChild("Button_Ok").gameObject.SetActive(false);
			obj.transform.FindChild("Button_Off").gameObject.SetActive(true);
		}
		main.SetLabelText("Labels/LabelCoin", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_COIN_PRICE"), obj);
		main.SetLabelText("Labels/LabelEx1", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_COIN_STOCK_PRE"), obj);
		main.SetLabelText("Labels/LabelEx3", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_COIN_STOCK_POST"), obj);
		main.SetLabelText("Button_Ok/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUTTON_YES"), obj);
		main.SetLabelText("Button_Off/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUTTON_NO"), obj);
		
		
		// The clone was copied from the hidden template, so it has to be activated explicitly.
		obj.SetActive(true);
	}
	
	public void OnButtonBuy(GameObject button) {
		// The clicked object is Button_Ok/Background, so two parents up is the item row. Its name
		// is split on ':' and the second field is parsed, so Item:7:0003 gives 7.
		int shopItemId = int.Parse(button.transform.parent.parent.name.Split(new char[]{':'})[1]);
		MasterDBShopItem.Row r = MasterDBShopItem.GetByShopItemId(shopItemId);
		MarathonShopExchangePanel.Instance.Show(r);
	}
	
	public void OnButtonClose() {
		// The back-button target set in CoShow is removed before the top panel returns with
		// refreshed coin counts.
		BackButtonController.Remove();
		
		
		Hide();
		MarathonTopPanel.Instance.ShowFromShop();
	}
	
	public void Hide() {
		gameObject.SetActive (false);
	}
}
