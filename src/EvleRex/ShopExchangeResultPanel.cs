/*
 * Loads the exchange result panel prefab once under a given parent and keeps it in static fields,
 * so callers reach it through Instance. The panel starts inactive. Show finds the exchanged item
 * in the shop response held by the web API layer, matching shop_id and then shop_item_id. It
 * writes that item's reward text, activates the panel and registers the close handler with the
 * back button controller. Closing removes that registration and deactivates the panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvleRex {
	public class VsShopExchangeResultPanel : MonoBehaviour {
		private static GameObject _GameObj = null;
		public static GameObject GameObj {get{return _GameObj;}}
		
		private static VsShopExchangeResultPanel _Instance = null;
		public static VsShopExchangeResultPanel Instance {get{return _Instance;}}

		public static void Instantiate( GameObject parent ) {
			// A second call does nothing while the panel exists. OnDestroy resets the static
			// fields, so a new panel can only be made after the old one is destroyed.
			if( _GameObj != null ) { return; }

			GameObject prefab = Resources.Load ( "Prefab/Versus/PanelMedalShopExchangeResult", typeof(GameObject) ) as GameObject;
			_GameObj = Object.Instantiate( prefab ) as GameObject;
			_GameObj.transform.parent = parent.transform;
			_GameObj.transform.localPosition = prefab.transform.localPosition;
			_GameObj.transform.localScale = prefab.transform.localScale;
			_GameObj.name = "PanelMedalShopExchangeResult";
			_GameObj.SetActive( false );
			_Instance = _GameObj.GetComponent<VsShopExchangeResultPanel>();
			main.StatusUpdate();
		}

		public static void Destroy() {
			if( _GameObj == null ) { return; }
			// This resolves to UnityEngine.Object.Destroy. The static fields are cleared later, in
			// OnDestroy, not here.
			Destroy( _GameObj );
		}



		void Awake() {
			// extra setting
			main.SetButtonMessage( gameObject.transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose", gameObject );

			// message setting
			main.SetLabelText( "LabelMessage", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_BUY_RESULT_MSG" ), gameObject  );
			main.SetLabelText( "LabelCaution", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_BUY_RESULT_CAUTION" ), gameObject  );
			main.SetLabelText( "Button_Back/label", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_BUY_RESULT_BUTTON_YES" ), gameObject  );
		}

		void OnDestroy() {
			_GameObj = null;
			_Instance = null;
		}

		void OnEnable() {
		}

		void OnDisable() {
		}
		
		/// <summary>
		/// 画面の表示をします。
		/// </summary>
		public void Show( MasterDBShopItem.Row shopItem ) {
			// message setting
			List<Sollavo.Lib.Web.Api.Shop.ShopItem> items = new List<Sollavo.Lib.Web.Api.Shop.ShopItem>();
			// The list comes from the item list request made by VsShopPanel, keyed by shop id.
			Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue( shopItem.shop_id, out items );
			Sollavo.Lib.Web.Api.Shop.ShopItem changeItem = null;
			foreach( Sollavo.Lib.Web.Api.Shop.ShopItem item in items ) {
				if( item.ShopItemId == shopItem.shop_item_id ) {
					changeItem = item;
					break;
				}
			}
			main.SetLabelText( "LabelCondition1", changeItem.Reward.makeRewardSimpleText(), gameObject  );
			
			// 表示
			gameObject.SetActive( true );
			
			// setting
			BackButtonController.SetTarget( gameObject, "OnButtonClose" );
		}
		
		
		/// <summary>
		/// ボタン処理 閉じる
		/// </summary>
		private void OnButtonClose() {
			BackButtonController.Remove();
			Hide();
		}
		
		
		/// <summary>
		/// 画面の非表示
		/// </summary>
		public void Hide() {
			gameObject.SetActive( false );
		}
	}
}
