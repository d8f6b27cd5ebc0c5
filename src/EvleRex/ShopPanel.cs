/*
 * Builds the versus shop screen from a single panel instance loaded from a prefab. Each Refresh
 * clears the old rows, requests the shop's item list from the server, logs the visit and clones a
 * hidden row template once per item. A second coroutine finds or loads the background object,
 * applies its texture and activates the panel. Each row's buy button sends OnButtonBuy back to
 * this panel, which reads the shop item id from the row's name and opens the exchange panel. Hide
 * destroys the background, and closing also returns to the top panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EvleRex {
	public class VsShopPanel : MonoBehaviour {
		// ショップ
		public const int SHOP_ID = 1000;
		// バトルコイン
		public const int VS_CURRENCY_ID = 5001;
		// 無限在庫の印
		public const int STOK_INFINITY = -999;
		
		private static GameObject _GameObj = null;
		public static GameObject GameObj {get{return _GameObj;}}
		
		private static VsShopPanel _Instance = null;
		public static VsShopPanel Instance {get{return _Instance;}}
		/// <summary>
		/// Status code of the last item list request. Zero means success, and any other value is
		/// passed to the error dialog.
		/// </summary>
		private int code;
		
		#region backgrond
		/// <summary>
		/// Background object found or loaded by CoGetDisplay. Hide destroys it and clears this
		/// reference.
		/// </summary>
		protected GameObject _BackgroundTop = null;
		#endregion

		public static void Instantiate( GameObject parent ) {
			// Only one panel exists at a time. The statics are reset in OnDestroy, so a later call
			// creates a fresh panel.
			if( _GameObj != null ) { return; }
			
			_GameObj = Instantiate( Resources.Load ( "Prefab/Versus/PanelMedalShop", typeof(GameObject) ) ) as GameObject;
			_GameObj.transform.parent = parent.transform;
			_GameObj.transform.localPosition = Vector3.zero;
			_GameObj.transform.localScale = Vector3.one;
			_GameObj.name = "PanelMedalShop";
			// The panel starts inactive, and CoGetDisplay activates it once the background is in
			// place.
			_GameObj.SetActive( false );
			_Instance = _GameObj.GetComponent<VsShopPanel>();
			main.StatusUpdate();
		}
		
		public static void Destroy() {
			if( _GameObj == null ) { return; }
			Destroy( _GameObj );
		}
		
		void Awake() {			
			// The row template stays hidden. SetShopItem clones it and activates each clone, and
			// RemoveAllItems skips it by name.
			gameObject.transform.FindChild( "ListRoot/Panel/UITable/ItemBase" ).gameObject.SetActive( false );
			
			// extra setting
			main.SetButtonMessage( gameObject.transform.FindChild("Button_Back/Background").gameObject, "OnButtonClose", gameObject );
			
			// message setting
			main.SetLabelText( "Title/aLabel_menuTitle", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_TITLE" ), gameObject  );
			main.SetLabelText( "Title/aLabel_menuTitle2", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_SUB_TITLE" ), gameObject  );

			main.SetLabelText( "MedalInfo/Label", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_COIN_HAS" ), gameObject  );
		}
		
		void OnDestroy() {
			_GameObj = null;
			_Instance = null;
		}
		
		void OnEnable() {
		}
		
		/// <summary>
		/// Runs on every deactivation, Hide included. Refresh requests the list again each time the
		/// panel is shown.
		/// </summary>
		void OnDisable() {
			// API結果をクリアしていく
			Sollavo.Lib.Web.Api.Shop.Response.Clear();
		}
		
		/// <summary>
		/// 画面の表示をします。
		/// </summary>
		public void Show() {
			Refresh();
		}

		public void RemoveAllItems(){
			// Every child of the table is destroyed except the hidden template and the caution
			// block. The caution block is shown again with title and body text separated by a
			// blank line.
			GameObject[] goList = Util.GetAllChild( gameObject.transform.FindChild( "ListRoot/Panel/UITable" ).gameObject );
			foreach( GameObject go in goList ) {
				if( go.name.Equals("ItemBase") ) { continue; }
				if( go.name.Equals("TxtCaution") ) { 
					go.SetActive( true );
					UILabel txtCaution = Util.Find( go, "Label" , true).GetComponent<UILabel>();
					txtCaution.text = MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_DETAIL_TITLE" );
					txtCaution.text += "\n\n";
					txtCaution.text += MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_DETAIL_BODY" );
					continue;
				}
				// Object.Destroy takes effect at the end of the frame, which is why CoShow waits a
				// frame before repositioning the table.
				Destroy( go );
			}
		}
		
		/// <summary>
		/// The two coroutines run side by side on VsTopPanel's instance rather than on this panel,
		/// which may still be inactive here. Unity cannot start a coroutine on an inactive object.
		/// </summary>
		public void Refresh() {
			// After destruction of the item already displayed
			RemoveAllItems();
			
			// Search shop at now,here.
			int shopId = SHOP_ID;
			// Acquisition of the shop item
			VsTopPanel.Instance.StartCoroutine( CoGetShopItemList( shopId ) );
			
			// Acquire display image (a failed list hides the panel again)
			VsTopPanel.Instance.StartCoroutine( CoGetDisplay() );
		}
		
		private IEnumerator CoGetShopItemList( int shopId ) {
			// Acquisition of the shop item
			Sollavo.Lib.Web.Api.Shop.Request.ShopItemList( shopId );
			// Yields one frame at a time while WebUtil.WaitCheck reports the request as pending.
			while( WebUtil.WaitCheck( true ) ) { yield return 0; }
			
			code = WebUtil.ResponseData( Sollavo.Lib.Web.Api.Shop.Response.GetShopItemList);
			// On a non-zero code, the wait panel is dropped and an error dialog shows the code.
			// The coroutine then waits for the dialog to close, hides this panel and stops, so no
			// logging or rows follow.
			if( code != 0 )
			{
				WebUtil.SetWaitPanel( false );
				main.SetErrorDialog( code );
				//strop until error dialog close
				while(main.ErrorDialogState){
					yield return 0;
				}
				Hide();
				yield break;
			}
			
			// Logging
			yield return VsTopPanel.Instance.StartCoroutine( Sollavo.Lib.Web.Api.Logging.Call( LoggingType.GameEventMarathonShop, shopId.ToString() ) );
			
			// show item
			yield return VsTopPanel.Instance.StartCoroutine( CoShow( shopId ) );
		}
		
		/// <summary>
		/// Shows the player's battle coin count and builds one row per item from the response.
		/// After one frame it hides the top panel, lays out the table, removes the wait panel and
		/// registers the back button.
		/// </summary>
		public IEnumerator CoShow( int shopId ) {
			
			// medal
			GameObject objCoin = gameObject.transform.FindChild( "MedalInfo/BattleCoinSR" ).gameObject;
			Vector3 scale = objCoin.transform.localScale;
			objCoin.transform.localScale = scale;
			string labelKey = "MedalInfo/LabelMedalNum_1";
			// The coin count comes from user data for currency VS_CURRENCY_ID, not from the shop
			// response.
			int medalNum = UserData.getUserCurrencyNumByCurrencyId( VS_CURRENCY_ID );
			main.SetLabelText( labelKey, medalNum.ToString(), gameObject );
			
			
			// item data
			List<Sollavo.Lib.Web.Api.Shop.ShopItem> shopItems = null;
			Sollavo.Lib.Web.Api.Shop.Response.shopItems.TryGetValue( shopId, out shopItems );
			
			// Rows are numbered from 1 in list order, and the number only keeps clone names
			// distinct in SetShopItem.
			int count = 0;
			foreach( Sollavo.Lib.Web.Api.Shop.ShopItem shopItem in shopItems ) {
				SetShopItem( shopItem, ++count );
			}
			// Waiting one frame lets the rows destroyed by RemoveAllItems disappear before
			// UITable.Reposition lays out the remaining children.
			yield return 0;
			
			VsTopPanel.Instance.Hide();
			gameObject.transform.FindChild( "ListRoot/Panel/UITable" ).GetComponent<UITable>().Reposition();
			WebUtil.SetWaitPanel( false ); 

			// setting
			BackButtonController.SetTarget( gameObject, "OnButtonClose" );		
		}

		/// <summary>
		/// If no object named BackgroundTop exists, the Background scene is loaded additively, and
		/// after one more frame the object is searched for with Util.FindActive. The panel is
		/// activated before the texture load so that the coroutine started on this panel can run.
		/// </summary>
		public IEnumerator CoGetDisplay() {
			// create background -> main
			_BackgroundTop = GameObject.Find("BackgroundTop");
			if (_BackgroundTop==null) {
				// load top
				AsyncOperation asyncbg = Application.LoadLevelAdditiveAsync( "Background" );
				yield return asyncbg;
				
				yield return 0;
				
				//check load background prefab
				_BackgroundTop = Util.FindActive("BackgroundTop");
			}
			Sollavo.Game.Background.Loader bckLoader = new Sollavo.Game.Background.Loader();
			gameObject.SetActive(true);
			yield return StartCoroutine( bckLoader.SetBackgroundTexture( _BackgroundTop, "/Archive/Versus/Background/main" ) );
		}
		
		/// <summary>
		/// Clones the template under the same table, copying its local transform. It fills the
		/// clone for a card or a currency reward, then sets the price, stock and button state
		/// before activating it.
		/// </summary>
		private void SetShopItem( Sollavo.Lib.Web.Api.Shop.ShopItem shopItem, int count ) {
			GameObject objBase = gameObject.transform.FindChild( "ListRoot/Panel/UITable/ItemBase" ).gameObject;
			GameObject obj = Object.Instantiate( objBase ) as GameObject;
			obj.transform.parent = objBase.transform.parent;
			obj.transform.localPosition = objBase.transform.localPosition;
			obj.transform.localRotation = objBase.transform.localRotation;
			obj.transform.localScale = objBase.transform.localScale;
			// Example: ShopItemId 37 as the second row gives "Item:37:0002". OnButtonBuy splits on
			// ':' and parses field 1, so this format is what links a button back to its item.
			obj.name = string.Format( "Item:{0}:{1:D4}", shopItem.ShopItemId, count );
			
			// reward
			if( shopItem.Reward.IsCard() ) {
				CardInfo cardInfo = MasterDBUtil.MakeCardInfo( shopItem.Reward.CardId, shopItem.Reward.CardLevel, shopItem.Reward.CardRank );
				// card image
				CardFace card = obj.transform.FindChild( "iconCard/CardFace" ).gameObject.GetComponent<CardFace>();
				card.SetCardInfo( cardInfo );
				card.SetLongTouchEvent( card.gameObject, "ShowDetail" );
				// panel
				UIPanel panel = obj.transform.FindChild( "iconCard/CardFace" ).GetComponent<UIPanel>();
				// Removes a UIPanel from the cloned card face when one is present.
				if( panel != null ) { Destroy( panel ); }
				// item image off
				obj.transform.FindChild( "iconItem" ).gameObject.SetActive( false );
			} else {
				// item image
				obj.transform.FindChild( "iconItem" ).GetComponent<UISprite>().spriteName = shopItem.Reward.CurrencyImage.image;
				// The icon size comes from the currency image's shop_list_width and
				// shop_list_height in the master data.
				obj.transform.FindChild( "iconItem" ).transform.localScale = new Vector3( MasterDB.GetCurrencyImageById( shopItem.Reward.CurrencyId ).shop_list_width, MasterDB.GetCurrencyImageById( shopItem.Reward.CurrencyId ).shop_list_height, 1f );
				// card image off
				obj.transform.FindChild( "iconCard" ).gameObject.SetActive( false );
			}
			
			//　name
			main.SetLabelText( "Labels/Name", shopItem.Reward.makeRewardSimpleText(), obj );
			// medal
			GameObject objLabelCoin = obj.transform.FindChild( "Labels/BattleCoinSR" ).gameObject;
			Vector3 scaleCoin = objLabelCoin.transform.localScale;
			objLabelCoin.transform.localScale = scaleCoin;
			main.SetLabelText( "Labels/NumCoin", "x"+shopItem.PaymentAmount, obj );
			
			// is limited ?
			if( shopItem.Stock != STOK_INFINITY ) {
				obj.transform.FindChild( "Labels/NumExchangeLimit" ).gameObject.SetActive( true );
				obj.transform.FindChild( "Labels/NumExchangeNow" ).gameObject.SetActive( true );
				obj.transform.FindChild( "Labels/LabelEx1" ).gameObject.SetActive( true );
				obj.transform.FindChild( "Labels/LabelEx2" ).gameObject.SetActive( true );
				obj.transform.FindChild( "Labels/LabelEx3" ).gameObject.SetActive( true );
				main.SetLabelText( "Labels/NumExchangeLimit", shopItem.MaxStock.ToString(), obj );
				main.SetLabelText( "Labels/NumExchangeNow", shopItem.Stock.ToString(), obj );
				
				// 在庫はあるか
				if( shopItem.ExistsStock(1) ) {
					// OK
					obj.transform.FindChild( "Button_Ok" ).gameObject.SetActive( true );
					obj.transform.FindChild( "Button_Off" ).gameObject.SetActive( false );
					// Button messages go to this panel, not to the row, so OnButtonBuy receives
					// the clicked Background object.
					main.SetButtonMessage( obj.transform.FindChild( "Button_Ok/Background" ).gameObject, "OnButtonBuy", gameObject );
				} else {
					// CANCEL 在庫切れ
					obj.transform.FindChild( "Button_Ok" ).gameObject.SetActive( false );
					obj.transform.FindChild( "Button_Off" ).gameObject.SetActive( true );
				}
			} else {
				// Infinity
				obj.transform.FindChild( "Labels/NumExchangeLimit" ).gameObject.SetActive( false );
				obj.transform.FindChild( "Labels/NumExchangeNow" ).gameObject.SetActive( false );
				obj.transform.FindChild( "Labels/LabelEx1" ).gameObject.SetActive( false );
				obj.transform.FindChild( "Labels/LabelEx2" ).gameObject.SetActive( false );
				obj.transform.FindChild( "Labels/LabelEx3" ).gameObject.SetActive( false );
				// OK
				obj.transform.FindChild( "Button_Ok" ).gameObject.SetActive( true );
				obj.transform.FindChild( "Button_Off" ).gameObject.SetActive( false );
				main.SetButtonMessage( obj.transform.FindChild( "Button_Ok/Background" ).gameObject, "OnButtonBuy", gameObject );
			}
			
			// Determine -> OK or Cancel
			// label of button
			main.SetLabelText( "Labels/LabelCoin", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_COIN_PRICE" ), obj );
			// These texts are written on every row, but they are only seen where stock is limited,
			// since otherwise their labels were hidden above.
			main.SetLabelText( "Labels/LabelEx1", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_COIN_STOCK_PRE" ), obj );
			main.SetLabelText( "Labels/LabelEx3", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_COIN_STOCK_POST" ), obj );
			main.SetLabelText( "Button_Ok/label", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_BUTTON_YES" ), obj );
			main.SetLabelText( "Button_Off/label", MasterMessage.GetMessage( MasterMessage.Situation.Versus, "SHOP_BUTTON_NO" ), obj );
			
			obj.SetActive( true );
		}
		
		public void OnButtonBuy( GameObject button ) {
			// The button is Button_Ok/Background, so its grandparent is the row named by
			// SetShopItem. The id is then looked up in master data, not in the server response.
			int shopItemId = int.Parse( button.transform.parent.parent.name.Split(':')[1] );
			MasterDBShopItem.Row shopItem = MasterDBShopItem.GetByShopItemId( shopItemId );
			VsShopExchangePanel.Instance.Show( shopItem );
		}
		
		/// <summary>
		/// Removes the back button registration, hides the panel and returns to the top panel
		/// through ShowFromShop.
		/// </summary>
		public void OnButtonClose() {
			BackButtonController.Remove();
			Hide();
			VsTopPanel.Instance.ShowFromShop();
		}
		
		/// <summary>
		/// 画面の非表示
		/// </summary>
		public void Hide() {
			// The reference is cleared after destroying, so repeated Hide calls skip the
			// background.
			if (_BackgroundTop != null) {
				Destroy (_BackgroundTop);
				_BackgroundTop = null;
			}
			gameObject.SetActive( false );
		}
	}
}
