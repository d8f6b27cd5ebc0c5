/*
 * Confirmation dialog for exchanging versus coins for one shop item, kept as a single static
 * instance. Instantiate builds it once under a parent and hides it. Show fills it from the shop
 * master row and the server's shop item list, and enables or disables buying based on stock and
 * the user's coin count. OnButtonBuy hides the dialog and runs the purchase coroutine on the shop
 * panel, which buys the item, reloads user data, redraws the shop and opens the result panel.
 * OnDestroy clears the static fields so that Instantiate can build a fresh copy.
 */
using UnityEngine;
using System.Collections;

namespace EvleRex {
	public class VsShopExchangePanel : MonoBehaviour {
		private static GameObject _GameObj;
		private static VsShopExchangePanel _Instance;
		public static GameObject GameObj {
			get { return _GameObj; }	
		}
		public static VsShopExchangePanel Instance {
			get { return _Instance; }
		}
		MasterDBShopItem.Row _ShopItem = null ;
		/// <summary>
		/// Does nothing while an instance exists; the new copy takes the prefab's local position
		/// and scale and starts hidden.
		/// </summary>
		public static void Instantiate(GameObject parent) {
			if (_GameObj != null) return;
			GameObject prefab = (GameObject)Resources.Load("Prefab/Versus/PanelMedalShopExchange",typeof(GameObject));
			_GameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			_GameObj.transform.parent = parent.transform;
			_GameObj.transform.localPosition = prefab.transform.localPosition;
			_GameObj.transform.localScale = prefab.transform.localScale;
			_GameObj.name = "PanelMedalShopExchange";
			_GameObj.SetActive(false);
			_Instance = _GameObj.GetComponent<VsShopExchangePanel>();
			main.StatusUpdate(true);

		}

		/// <summary>
		/// Only destroys the object; the static fields are cleared in OnDestroy when Unity actually
		/// destroys it.
		/// </summary>
		public static void Destroy() {
			if (_GameObj == null) return;
			Destroy(_GameObj);
		}

		// Use this for initialization
		void Awake(){
			main.SetButtonMessage(transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose" , this.gameObject );
			main.SetButtonMessage(transform.FindChild("Button_Ok/Background").gameObject  , "OnButtonBuy" 	, this.gameObject );
			main.SetLabelText("Button_Ok/label"				      						  , MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_BUTTON_YES" ) , this.gameObject );
			main.SetLabelText("Button_Off/label"				      						  , MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_BUTTON_YES" ) , this.gameObject );
			main.SetLabelText("Button_Back/label"				     					      , MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_BUTTON_NO"  ) , this.gameObject );
			main.SetLabelText("ExchangeContents/LabelCondition2"	  					  , MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_COIN_USE"  ) , this.gameObject );
		}
		void OnDestroy() {
			_GameObj = null;
			_Instance =null;
		}
		void OnEnable() {
		}
		void OnDisable() {
		}
		/// <summary>
		/// _ShopItem is kept for the purchase request and for the result panel.
		/// </summary>
		public void Show( MasterDBShopItem.Row shopItem ) {
			_ShopItem = shopItem;

			System.Collections.Generic.List<Sollavo.Lib.Web.Api.Shop.ShopItem> shopItemList = new System.Collections.Generic.List<Sollavo.Lib.Web.Api.Shop.ShopItem>();
			// Looks up the server's item list for this shop, then picks the entry with the same
			// shop item id.
			Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue(shopItem.shop_id , out shopItemList );

			Sollavo.Lib.Web.Api.Shop.ShopItem ShopItemData = null;
			foreach( Sollavo.Lib.Web.Api.Shop.ShopItem item in shopItemList ) {
				if( item.ShopItemId == shopItem.shop_item_id ) {
					ShopItemData = item;
					break;
				}
			}

			//交換可能回数を持っているかどうか
			if( ShopItemData.ExistsStock(1) == false || 
				UserData.getUserCurrencyNumByCurrencyId( VsShopPanel.VS_CURRENCY_ID ) < ShopItemData.PaymentAmount ) {

						transform.FindChild("Button_Ok").gameObject.SetActive(false);
						transform.FindChild("Button_Off").gameObject.SetActive(true);
					main.SetLabelText("Label"  , string.Format( MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_SHORTAGE") , ShopItemData.PaymentAmount-UserData.getUserCurrencyNumByCurrencyId( VsShopPanel.VS_CURRENCY_ID ) ), this.gameObject );
			}else{
				transform.FindChild("Button_Ok").gameObject.SetActive(true);
				transform.FindChild("Button_Off").gameObject.SetActive(false);
				main.SetLabelText("Label"  , MasterMessage.GetMessage(MasterMessage.Situation.Versus,"SHOP_BUY_CONFIRM_MSG") , this.gameObject );
			}


			GameObject go = transform.FindChild("Coin/Image").gameObject;
			Vector3 b = go.transform.localScale;

			go.transform.localScale = b;
			main.SetLabelText("Coin/CoinNumNow"  	, UserData.getUserCurrencyNumByCurrencyId( VsShopPanel.VS_CURRENCY_ID ).ToString() , this.gameObject );
			// Shown as coins held minus the price, so with 30 held and a price of 50 it reads -20.
			main.SetLabelText("Coin/CoinNumAfter" 	, (UserData.getUserCurrencyNumByCurrencyId( VsShopPanel.VS_CURRENCY_ID )-ShopItemData.PaymentAmount).ToString() , this.gameObject );

			// 獲得コインの画像表示
			go = transform.FindChild("ExchangeContents/CoinImage").gameObject;
			b = go.transform.localScale;
			go.transform.localScale = b;

			main.SetLabelText("ExchangeContents/LabelCondition1"   , ShopItemData.Reward.makeRewardSimpleText() , this.gameObject ); 
			main.SetLabelText("ExchangeContents/LabelCostCoinNum"  , "x"+ShopItemData.PaymentAmount            , "UI Root (2D)" ); 

			// Card rewards show a card face with its own UIPanel removed; other rewards show the
			// currency sprite at that currency's shop dialog size.
			if( ShopItemData.Reward.IsCard() ) {
				CardInfo cardInfo = MasterDBUtil.MakeCardInfo(ShopItemData.Reward.CardId, ShopItemData.Reward.CardLevel, ShopItemData.Reward.CardRank, false, false);
				main.SetCardFace(transform.FindChild("ExchangeContents/Item").gameObject ,cardInfo ,true);
						UIPanel uiPanel = transform.FindChild("ExchangeContents/Item/CardFace").GetComponent<UIPanel>();
						if(uiPanel != null) {
							Destroy(uiPanel);
						}
						transform.FindChild("ExchangeContents/Item/CardFace").gameObject.SetActive(true);
						transform.FindChild("ExchangeContents/Item/Currency").gameObject.SetActive(false);
			}else{
				transform.FindChild("ExchangeContents/Item/Currency").GetComponent<UISprite>().spriteName = ShopItemData.Reward.CurrencyImage.image;
				transform.FindChild("ExchangeContents/Item/Currency").transform.localScale = new Vector3(MasterDB.GetCurrencyImageById(ShopItemData.Reward.CurrencyId).shop_dialog_width,MasterDB.GetCurrencyImageById(ShopItemData.Reward.CurrencyId).shop_dialog_height,1);



				transform.FindChild("ExchangeContents/Item/Currency").gameObject.SetActive(true);
				transform.FindChild("ExchangeContents/Item/CardFace").gameObject.SetActive(false);
			}

			gameObject.SetActive(true);

			// Registers OnButtonClose as the back button target while the dialog is open; both
			// button handlers remove it again.
			BackButtonController.SetTarget(gameObject, "OnButtonClose");
		}

		// 交換する
		private void OnButtonBuy() {
			BackButtonController.Remove();
			Hide();
			// The coroutine is started on the shop panel because Hide has just deactivated this
			// object, and Unity cannot run a coroutine on an inactive object.
			VsShopPanel.Instance.StartCoroutine(CoBuyShopItem());
		}

		// 交換処理
		private IEnumerator CoBuyShopItem(){
			// Requests a purchase of one unit, then waits until WebUtil reports the request is
			// done.
			Sollavo.Lib.Web.Api.Shop.Request.ShopItemBuy( _ShopItem , 1);
			while (WebUtil.WaitCheck(true)) {
				yield return 0;
			}

			int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Shop.Response.GetShopItemBuy);
			// A non-zero code means the purchase failed. The error dialog is shown, the coroutine
			// waits for it to close, and then it stops without refreshing anything.
			if (code != 0) {
				// 失敗処理
		        WebUtil.SetWaitPanel(false);
		        main.SetErrorDialog(code);
		        while (main.ErrorDialogState) {
		            yield return 0;
		        }
		        yield break;
			}
			
			//成功（side:ユーザ情報更新）
		 	BackButtonController.Remove();
	        // Reloads the card, currency and bonus lists so the new balances and rewards are known
	        // before the shop is redrawn.
	        Sollavo.Lib.Web.Api.User.Request.GetUserData(Sollavo.Lib.Web.Api.User.Data.Type.CardList , 
			                                        Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList ,
			                                        Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList );
	        while (WebUtil.WaitCheck(true)) {
	            yield return 0;
	        }
	        code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
	        // If the reload fails, a forced move-to-title dialog is shown instead of a normal
	        // error dialog.
	        if (code != 0) {
	            WebUtil.SetWaitPanel(false);
	            main.SetForseMoveToTitleDialog();
	            while (main.ErrorDialogState) {
	                yield return 0;
	            }
	            yield break;
	        }

			// ショップ（再描画）
			VsShopPanel.Instance.RemoveAllItems();
			// Waits for the shop to finish redrawing the same shop before updating the status and
			// opening the result panel.
			yield return VsShopPanel.Instance.StartCoroutine(VsShopPanel.Instance.CoShow(_ShopItem.shop_id));

			// ステータス更新
			main.StatusUpdate(true);
	        WebUtil.SetWaitPanel(false);

			// 交換結果
			VsShopExchangeResultPanel.Instance.Show(_ShopItem);
		}

		private void OnButtonClose() {
			BackButtonController.Remove();
			Hide();
		}

		public void Hide() {
			gameObject.SetActive(false);
		}
	}
}
