/*
 * Shows the message after a successful marathon shop exchange, with the reward text of the server
 * ShopItem that matches the given master row. It uses the same single-clone lifecycle as the other
 * marathon panels and closes through its back button.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarathonShopExchangeResultPanel : MonoBehaviour {
	static GameObject _GameObj;
	static MarathonShopExchangeResultPanel _Instance;
	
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
	public static MarathonShopExchangeResultPanel Instance {
		get {
			return _Instance;
		}
	}
	
	/// <summary>
	/// Does nothing while a clone exists; the clone starts inactive and stays so until Show
	/// activates it.
	/// </summary>
	public static void Instantiate(GameObject parent) {
		if (_GameObj != null) {
			return;
		}
		
		GameObject prefab = Util.Find("UIRootMarathon", "Camera/Anchor(Menu)/PanelMarathonShopExchangeResult", true);
		_GameObj = GameObject.Instantiate(prefab) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = prefab.transform.localPosition;
		_GameObj.transform.localScale = prefab.transform.localScale;
		_GameObj.name = prefab.name;
		_GameObj.SetActive(false);
		_Instance = _GameObj.GetComponent<MarathonShopExchangeResultPanel>();
	}
	
	public static void Destroy() {
		if (_GameObj == null) {
			return;
		}
		
		GameObject.Destroy(_GameObj);
	}
	
	void Awake() {
		main.SetButtonMessage(transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose", gameObject);
		main.SetLabelText("LabelMessage", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_RESULT_MSG"), gameObject);
		main.SetLabelText("LabelCaution", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_RESULT_CAUTION"), gameObject);
		
		main.SetLabelText("Button_Back/label", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "SHOP_BUY_RESULT_BUTTON_YES"), gameObject);
	}
	
	/// <summary>
	/// Clears the static references when Unity destroys the clone, so a later Instantiate builds a
	/// new one.
	/// </summary>
	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
	}
	
	public void Show(MasterDBShopItem.Row shopItem) {
		List<Sollavo.Lib.Web.Api.Shop.ShopItem> list = new List<Sollavo.Lib.Web.Api.Shop.ShopItem>();	
		// The server list for shop_id is scanned for the entry with the same shop_item_id, as in
		// the exchange dialog.
		Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue(shopItem.shop_id, out list);
		Sollavo.Lib.Web.Api.Shop.ShopItem _shopItem = null;
		foreach(Sollavo.Lib.Web.Api.Shop.ShopItem item in list){
			if(item.ShopItemId == shopItem.shop_item_id){
				_shopItem = item;
				break;
			}
		}
		
		main.SetLabelText("LabelCondition1", _shopItem.Reward.makeRewardSimpleText(), gameObject);
		gameObject.SetActive(true);
		
		// This back-button registration is removed again by OnButtonClose before the panel hides.
		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}
	
	void OnButtonClose() {
		BackButtonController.Remove();
		Hide();
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
