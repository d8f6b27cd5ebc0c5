/*
 * Runs the shop dialogs for card box expansion, the boost and key item shops, and in-app gem
 * purchases. Buttons are bound by method name through main.SetButtonMessage to this GameObject, so
 * handlers run by Unity messaging rather than direct calls. The BackButtonController target is set
 * and removed in step with the dialogs shown. A gem purchase runs from OnButtonShopGem through a
 * store-readiness coroutine, an age-based spending check, a confirmation and FennefenStoreKit.Buy;
 * native code then calls DidFinishedInAppPurchase or DidFailedInAppPurchase, which send the
 * receipt to the server or show a failure. The cached panel fields, the buy_* fields and the flags
 * on ShopData.data.flag are shared across these steps and gate overlapping transactions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Text;

public class ShopMenu : MonoBehaviour
{
	/// <summary>
	/// Card box expansion panel and its three message variants, looked up again by InitMenu each
	/// time the dialog opens.
	/// </summary>
	private GameObject objectPanelMenu32CardBoxExt = null;
	private GameObject objectPanelMessage_cannotExtend = null;
	private GameObject objectPanelMessage_CardBoxExtend = null;
	private GameObject objectPanelMessage_CardBoxExtended = null;
	/// <summary>
	/// Gem counter panel; InitMenu and InitMenuGem point it at different objects, so whichever ran
	/// last is the one the close handlers hide.
	/// </summary>
	private GameObject objectPanelGemPoint = null;
	
	/// <summary>
	/// Item shop panel built from a prefab and shared by the boost and key shops; set back to null
	/// on close, so the next open instantiates it again.
	/// </summary>
	private GameObject objectPanelMenuShop = null;
	/// <summary>
	/// Callback run once when the boost or key shop closes; both shops share this one field.
	/// </summary>
	private Action _OnBoostShopClose = null;
	/// <summary>
	/// Gem shop panels, resolved and bound by InitMenuGem.
	/// </summary>
	private GameObject objectPanelMenu30ShopJem = null;
	private GameObject objectPanelMessage_Confirm = null;
	private GameObject objectPanelMessage_done = null;
	private GameObject objectPanelMessage_SelectJemSet = null;
	private GameObject objectChargingDialogue1 = null;
	private GameObject objectChargingDialogue2 = null;
	private GameObject objectChargingDialogue3 = null;
	private GameObject objectChargingDialogue4 = null;
	private GameObject objectDiffPrice = null;
	/// <summary>
	/// Zero-based index of the chosen gem pack, parsed from the button name by OnButtonSelectGem;
	/// SetPrice copies buy_gem, give_gem and buy_price from ShopData for this index.
	/// </summary>
	private int buy_id;
	private int buy_gem;
	private int give_gem;
	private int buy_price;
	/// <summary>
	/// Age bracket picked in the first charging dialog, as a SELECT_AGE value; checkPaymentLimit
	/// reads it and SetPrice saves it to PlayerPrefs.
	/// </summary>
	private int select_age;

	
	void Awake()
	{
		DebugTool.Log("shop menu awake");
	}
	
	void Start()
	{
		DebugTool.Log("shop menu start");
	}
	
	void Update()
	{

	}
	
	/// <summary>
	/// Finds the expansion panels and binds their buttons by name to this object, then shows the
	/// gem counter with thousands separators (for example 12345 becomes "12,345"). It runs on every
	/// open.
	/// </summary>
	private void InitMenu()
	{
		// from CardBoxExtend
		objectPanelMenu32CardBoxExt = Util.Find(main.objectUIRoot2D, "Panel(Menu32CardBoxExt)", true);
		objectPanelMessage_cannotExtend = Util.Find(objectPanelMenu32CardBoxExt, "Message_cannotExtend", true);
		objectPanelMessage_CardBoxExtend = Util.Find(objectPanelMenu32CardBoxExt, "Message_CardBoxExtend", true);
		objectPanelMessage_CardBoxExtended = Util.Find(objectPanelMenu32CardBoxExt, "Message_CardBoxExtended", true);

		// Only the confirm message has a Yes button; all three messages share the same back
		// handler.
		GameObject obj_Button_Yes = Util.Find(objectPanelMessage_CardBoxExtend, "Button_Yes", true); 
		main.SetButtonMessage(obj_Button_Yes, "OnButtonCardBoxExtendConfirm", gameObject);
		
		GameObject obj_Button_Back = Util.Find(objectPanelMessage_CardBoxExtend, "Button_Back", true);
		main.SetButtonMessage(obj_Button_Back, "OnButtonCardBoxExtendBack", gameObject);
		
		GameObject obj_Button_Back_cannotExtend = Util.Find(objectPanelMessage_cannotExtend, "Button_Back", true);
		main.SetButtonMessage(obj_Button_Back_cannotExtend, "OnButtonCardBoxExtendBack", gameObject);
		
		GameObject obj_Button_Back_CardBoxExtended = Util.Find(objectPanelMessage_CardBoxExtended, "Button_Back", true);
		main.SetButtonMessage(obj_Button_Back_CardBoxExtended, "OnButtonCardBoxExtendBack", gameObject);
		
		objectPanelGemPoint = Util.Find(main.objectUIRoot2D, "Panel(GemPoint)", true);
		main.SetLabelText("LabelGemPointNum", string.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
		objectPanelGemPoint.SetActive(true);
	}
	
	/// <summary>
	/// Opens the expansion dialog showing only the confirm message. The back button is routed to
	/// the same close handler the panel's buttons use.
	/// </summary>
	private void OnButtonCardBoxExtend()
	{
		InitMenu();
		
		ViewCardBoxNum();
		
		objectPanelMenu32CardBoxExt.SetActive(true);
		objectPanelMessage_CardBoxExtend.SetActive(true);
		objectPanelMessage_cannotExtend.SetActive(false);
		objectPanelMessage_CardBoxExtended.SetActive(false);
		
		BackButtonController.SetTarget(gameObject, "OnButtonCardBoxExtendBack");
	}
	
	private void OnButtonCardBoxExtendConfirm()
	{
		StartCoroutine(coCardBoxExtend());
	}
	
	/// <summary>
	/// Closes the whole expansion panel, whichever message was showing, together with the card
	/// count and gem counter.
	/// </summary>
	private void OnButtonCardBoxExtendBack()
	{
		BackButtonController.Remove();
		
		CloseCardBoxNum();
		
		objectPanelMenu32CardBoxExt.SetActive(false);
		objectPanelGemPoint.SetActive(false);
	}
	
	/// <summary>
	/// Requests the expansion, then refreshes user data before acting on the result, so the gem and
	/// capacity labels show server values. If the refresh fails, the code returns to the title flow
	/// whatever the expansion result was. Otherwise 0 shows the success message, 404 shows the
	/// cannot-extend message, and any other code closes the panel and shows an error dialog for
	/// that code.
	/// </summary>
	private IEnumerator coCardBoxExtend()
	{
		WebFunc.ShopExtraStorageA();
		// WaitCheck stays true while the request is pending; yielding 0 resumes on the next frame.
		while (WebUtil.WaitCheck())
		{
			yield return 0;
		}
		// The expansion result is read here, before the refresh request is sent, and acted on only
		// after the refresh finishes.
		int ret = WebUtil.ResponseData(WebUtil.GetComData);
		
		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			Sollavo.Lib.Web.Api.User.Data.Type.Self,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList
		);
		while (WebUtil.WaitCheck())
		{
			yield return 0;
		}
		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}
		
		main.StatusUpdate();
		
		main.SetLabelText("LabelGemPointNum", string.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
		
		ViewCardBoxNum();

		if (ret == 0)
		{
			WebUtil.SetWaitPanel(false);
			
			objectPanelMessage_CardBoxExtend.SetActive(false);
			objectPanelMessage_CardBoxExtended.SetActive(true);
		}
		else if (ret == 404)
		{
			WebUtil.SetWaitPanel(false);
			
			objectPanelMessage_CardBoxExtend.SetActive(false);
			objectPanelMessage_cannotExtend.SetActive(true);
		}
		else
		{
			// On an unexpected code the panel closes here rather than through the back handler, so
			// its back-button target is removed here too.
			BackButtonController.Remove();
			
			WebUtil.SetWaitPanel(false);
			
			objectPanelMessage_CardBoxExtend.SetActive(false);			
			objectPanelMenu32CardBoxExt.SetActive(false);
			
			main.SetErrorDialog(ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
		}
	}
	
	/// <summary>
	/// Static, so it can be called without a ShopMenu instance. The three buttons map to closing,
	/// the expansion screen and the card menu, and the card count panel is shown next to the
	/// dialog.
	/// </summary>
	public static void CardBoxError()
	{
		main.GeneralDialog3(
			string.Empty,
			MasterDB.GetMessageShopByCode("CARD_BOX_FULL"),
			MasterDB.GetMessageButtonByCode("BACK"),
			MasterDB.GetMessageButtonByCode("CARD_BOX_EXTEND"),
			MasterDB.GetMessageButtonByCode("CARD_MENU"),
			CardBoxErrorBack,
			CardBoxErrorCardBoxExtend,
			CardBoxErrorCardMenu
		);
		
		ViewCardBoxNum();
	}

    public static void CardBoxErrorBack()
    {
		main.GeneralDialogDone3();
		CloseCardBoxNum();
    }
	
    public static void CardBoxErrorCardMenu()
    {
		main.GeneralDialogDone3();
		CloseCardBoxNum();
		
        // Each handler closes the dialog and count panel first, then sends a message to the main
        // component under MainRoot to open the next screen.
        Util.GetComponent<main>(Util.Find("MainRoot", "MainObject"), true).SendMessage("OnButtonDeck");
    }
	
    public static void CardBoxErrorCardBoxExtend()
    {
		main.GeneralDialogDone3();
		CloseCardBoxNum();

		Util.GetComponent<main>(Util.Find("MainRoot", "MainObject"), true).SendMessage("OnButtonSaikyo");
    }
	
	/// <summary>
	/// Right-aligns both numbers to width 3; 45 cards with a limit of 100 gives " 45/100".
	/// </summary>
	public static void ViewCardBoxNum()
	{
		GameObject panelCardBox = Util.Find(main.objectUIRoot2D, "Panel(CardBox)");
		int card = UserData.userData.card.Count;
		int max_limit = UserData.userData.info.card_max_limit;
		main.SetLabelText("LabelCardBoxNum", string.Format("{0,3}/{1,3}", card, max_limit), panelCardBox);
		panelCardBox.SetActive(true);
	}
	
	public static void CloseCardBoxNum()
	{
		GameObject panelCardBox = Util.Find(main.objectUIRoot2D, "Panel(CardBox)");
		panelCardBox.SetActive(false);
	}

	/// <summary>
	/// OnButtonBoostShopOpen clears _OnBoostShopClose, so the callback has to be assigned after
	/// that call, not before.
	/// </summary>
	public void BoostShopOpen(Action endAction = null)
	{
		OnButtonBoostShopOpen();
		_OnBoostShopClose = endAction;
	}
	public void OnButtonBoostShopOpen()
	{
		// The prefab is instantiated only when no panel is cached. It is parented under the dialog
		// camera, given the prefab's local position and scale, and initialized with the boost shop
		// id.
		if(objectPanelMenuShop == null)
		{
			var sample = Resources.Load("Prefab/Menu/Panel(ItemShop)") as GameObject;
			objectPanelMenuShop = Instantiate(sample) as GameObject;
			objectPanelMenuShop.transform.parent		= main.objectDialogCamera.transform;
			objectPanelMenuShop.transform.localPosition	= sample.transform.localPosition;
			objectPanelMenuShop.transform.localScale	= sample.transform.localScale;
			objectPanelMenuShop.GetComponent<PanelBoostItem>().Init(PanelBoostItem.BOOST_SHOP_ID);
		}
        objectPanelMenuShop.SetActive(true);
		
		// Opening through the button alone clears any pending close callback; BoostShopOpen sets
		// it again afterwards.
		_OnBoostShopClose = null;
	}
	private void OnButtonBoostShopClose()
	{
		// Drops the cached panel, then calls and clears the callback so it runs at most once per
		// open.
		objectPanelMenuShop = null;
		if(_OnBoostShopClose != null)
		{
			_OnBoostShopClose();
			_OnBoostShopClose = null;
		}
	}

	/// <summary>
	/// Same ordering as BoostShopOpen: the open call clears the callback, so it is assigned
	/// afterwards.
	/// </summary>
	public void KeyShopOpen(Action endAction = null)
	{
		OnButtonKeyShopOpen();
		_OnBoostShopClose = endAction;
	}
	public void OnButtonKeyShopOpen()
	{
		if(objectPanelMenuShop == null)
		{
			var sample = Resources.Load("Prefab/Menu/Panel(ItemShop)") as GameObject;
			objectPanelMenuShop = Instantiate(sample) as GameObject;
			objectPanelMenuShop.transform.parent		= main.objectDialogCamera.transform;
			objectPanelMenuShop.transform.localPosition	= sample.transform.localPosition;
			objectPanelMenuShop.transform.localScale	= sample.transform.localScale;
			// Same shared panel and prefab as the boost shop, initialized with the key shop id
			// instead.
			objectPanelMenuShop.GetComponent<PanelBoostItem>().Init(PanelBoostItem.KEY_SHOP_ID);
		}
        objectPanelMenuShop.SetActive(true);
		
		_OnBoostShopClose = null;
	}
	private void OnButtonKeyShopClose()
	{
		objectPanelMenuShop = null;
		if(_OnBoostShopClose != null)
		{
			_OnBoostShopClose();
			_OnBoostShopClose = null;
		}
	}
	
	/* gem buy */
	
	private void OnButtonShopGem()
	{
		// Entry to the gem shop. Panels are bound first, then the store product check starts, and
		// coWaitStoreKitSetup shows the pack list only after the check completes.
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		InitMenuGem();
		
		objectPanelMessage_Confirm.SetActive(false);
		objectPanelMessage_done.SetActive(false);

		DebugTool.Log("ShopData.RequestCheckProduct() start");
		ShopData.RequestCheckProduct();
		DebugTool.Log("ShopData.RequestCheckProduct() end");
		
		StartCoroutine(coWaitStoreKitSetup());
		DebugTool.Log("coWaitStoreKitSetup() end");
	}
	
	/// <summary>
	/// Resolves every gem shop panel and binds all its buttons by name. objectDiffPrice is found
	/// under DialogCamera rather than inside the gem shop panel, and its texts come from
	/// MasterMessage.
	/// </summary>
	private void InitMenuGem()
	{
		DebugTool.Log(string.Empty);
		
		objectPanelMenu30ShopJem = Util.Find(main.objectUIRoot2D, "Panel(Menu30ShopJem)", true);

		objectPanelMessage_Confirm = Util.Find(objectPanelMenu30ShopJem, "Message_Confirm", true);
		objectPanelMessage_done = Util.Find(objectPanelMenu30ShopJem, "Message_done", true);
		objectPanelMessage_SelectJemSet = Util.Find(objectPanelMenu30ShopJem, "Message_SelectJemSet", true);
		objectChargingDialogue1 = Util.Find(objectPanelMenu30ShopJem, "Panel(ChargingDialogue1)", true);
		objectChargingDialogue2 = Util.Find(objectPanelMenu30ShopJem, "Panel(ChargingDialogue2)", true);
		objectChargingDialogue3 = Util.Find(objectPanelMenu30ShopJem, "Panel(ChargingDialogue3)", true);
		objectChargingDialogue4 = Util.Find(objectPanelMenu30ShopJem, "Panel(ChargingDialogue4)", true);
		
		objectDiffPrice = Util.Find("DialogCamera", "Panel(Menu99Dialog1)", true);
		main.SetLabelText("message", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DIFFCOUNTRY"), objectDiffPrice);
		main.SetLabelText("atitle", MasterMessage.GetMessage(MasterMessage.Situation.Shop, "DIFFCOUNTRY_TITLE"), objectDiffPrice);

		GameObject next_obj = Util.Find(objectPanelMessage_Confirm, "Button_Yes", true);
		main.SetButtonMessage(next_obj, "OnButtonBuyGemConfirm", gameObject);
		next_obj = Util.Find(objectPanelMessage_Confirm, "Button_Back", true);
		main.SetButtonMessage(next_obj, "OnButtonBuyGemConfirmBack", gameObject);
		next_obj = Util.Find(objectPanelMessage_done, "Button_Back", true);
		main.SetButtonMessage(next_obj, "OnButtonBuyGemDone", gameObject);
		next_obj = Util.Find(objectPanelMessage_SelectJemSet, "Button_Back", true);
		main.SetButtonMessage(next_obj, "OnButtonSelectGemBack", gameObject);
		
		next_obj = Util.Find(objectChargingDialogue1, "Button_A", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue1_Button_A", gameObject);
		next_obj = Util.Find(objectChargingDialogue1, "Button_B", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue1_Button_B", gameObject);
		next_obj = Util.Find(objectChargingDialogue1, "Button_C", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue1_Button_C", gameObject);
		
		next_obj = Util.Find(objectChargingDialogue2, "Button_A", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue2_Button_A", gameObject);
		next_obj = Util.Find(objectChargingDialogue2, "Button_B", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue2_Button_B", gameObject);

		next_obj = Util.Find(objectChargingDialogue3, "Button_A", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue3_Button_A", gameObject);
		
		next_obj = Util.Find(objectChargingDialogue4, "Button_A", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue4_Button_A", gameObject);
		next_obj = Util.Find(objectChargingDialogue4, "Button_B", true);
		main.SetButtonMessage(next_obj, "OnButtonChargingDialogue4_Button_B", gameObject);
		
		next_obj = Util.Find(objectPanelMessage_SelectJemSet, "WebTomessage0", true);
		main.SetButtonMessage(next_obj, "OnButtonWebTomessage0", gameObject);
		// The message0 text is hidden on Android and shown on every other platform.
		Util.Find(objectPanelMessage_SelectJemSet, "message0", true).SetActive(Application.platform != RuntimePlatform.Android);
		next_obj = Util.Find(objectPanelMessage_SelectJemSet, "WebTomessage1", true);
		main.SetButtonMessage(next_obj, "OnButtonWebTomessage1", gameObject);
		
		next_obj = Util.Find(objectDiffPrice, "Button_Back", true);
		main.SetButtonMessage(next_obj, "OnButtonDiffPirce", gameObject);
		
		// All charging dialogs start hidden; OnButtonSelectGem decides which one to show.
		objectChargingDialogue1.SetActive(false);
		objectChargingDialogue2.SetActive(false);
		objectChargingDialogue3.SetActive(false);
		objectChargingDialogue4.SetActive(false);
		
		InitMenuGemButton();
		
		// Points objectPanelGemPoint at the counter inside the pack list, replacing the one
		// InitMenu may have set.
		objectPanelGemPoint = Util.Find(objectPanelMessage_SelectJemSet, "PanelGemPoint", true);
		main.SetLabelText("LabelGemPointNum", string.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
		objectPanelGemPoint.SetActive(true);
	}

	/// <summary>
	/// Opens a fixed web page through Application.OpenURL.
	/// </summary>
	void OnButtonWebTomessage0(GameObject obj)
	{
		string url = "http://www.game-site.example/settlement.html";
		Application.OpenURL(url);
	}

	void OnButtonWebTomessage1(GameObject obj)
	{
		string url = "http://www.game-site.example/transaction.html";
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Dismisses the price-difference notice and shows the pack list that coWaitStoreKitSetup held
	/// back.
	/// </summary>
	void OnButtonDiffPirce(GameObject obj)
	{
		objectPanelMenu30ShopJem.SetActive(true);
		objectPanelMessage_SelectJemSet.SetActive(true);
		objectDiffPrice.SetActive(false);
	}
	
	/// <summary>
	/// Fills the pack buttons: index 0 maps to Button_OneJem, and index i-1 maps to
	/// Button_OneJem{i} for i from 2 to GetGemMenuCount(). A pack is shown only if normal_gem plus
	/// its gems and bonus stays at or below 9999. For example, with 9500 normal gems a 300+30 pack
	/// shows (9830) but a 500+50 pack hides (10050). DidFinishedCheckProduct calls this again after
	/// the store check.
	/// </summary>
	private void InitMenuGemButton()
	{
		bool isMax = true;
		GameObject objOneJam;
		
		int disp_gem_num = GetGemNumFromID(0);
		int disp_give_gem_num = GetGiveGemNumFromID(0);
		int disp_price = GetPriceFromID(0);
		int disp_price_db = GetPriceDBFromID(0);
		
		DebugTool.Log("disp(0)" 
			            + " gem num:" + disp_gem_num
			            + ", give_gem_num:" + disp_give_gem_num
			            + ", price:" + disp_price
		              );
		
		objOneJam = Util.Find(objectPanelMessage_SelectJemSet, "Button_OneJem", true);
		main.SetButtonMessage(objOneJam, "OnButtonSelectGem", gameObject);
		// The count label shows total gems including the bonus; the bonus badge appears only when
		// the bonus is above zero.
		main.SetLabelText("JemSetNum", string.Format("{0}", ( disp_gem_num + disp_give_gem_num )), objOneJam);
		main.SetLabelText("JemSetPrice", string.Format("{0:N0}", disp_price), objOneJam);
		
		GameObject objJemBonus = Util.Find(objOneJam, "JemBonus", true);
		if ( 0 < disp_give_gem_num )
		{
			main.SetLabelText("Label", disp_give_gem_num.ToString(), objJemBonus);
			objJemBonus.SetActive(true);
		}
		else
		{
			objJemBonus.SetActive(false);
		}		
		
		if ( UserData.userData.info.normal_gem + disp_gem_num  + disp_give_gem_num <= 9999 )
		{
			objOneJam.SetActive(true);
			isMax = false;
		}
		else
		{
			objOneJam.SetActive(false);
		}
		
		for(int i = 2; i <= GetGemMenuCount(); i++)
		{
			disp_gem_num = GetGemNumFromID(i-1);
			disp_give_gem_num = GetGiveGemNumFromID(i-1);
			disp_price = GetPriceFromID(i-1);
			DebugTool.Log("disp(" + (i-1) + ")" 
				            + " gem num:" + disp_gem_num
				            + ", give_gem_num:" + disp_give_gem_num
				            + ", price:" + disp_price
			              );
			
			objOneJam = Util.Find(objectPanelMessage_SelectJemSet, "Button_OneJem" + i, true);
			main.SetButtonMessage(objOneJam, "OnButtonSelectGem", gameObject);
			main.SetLabelText("JemSetNum", string.Format("{0}", ( disp_gem_num + disp_give_gem_num )), objOneJam);
			main.SetLabelText("JemSetPrice", string.Format("{0:N0}", disp_price), objOneJam);
			
			objJemBonus = Util.Find(objOneJam, "JemBonus", true);
			if ( 0 < disp_give_gem_num )
			{
				main.SetLabelText("Label", disp_give_gem_num.ToString(), objJemBonus);
				objJemBonus.SetActive(true);
			}
			else
			{
				objJemBonus.SetActive(false);
			}
			
			if ( UserData.userData.info.normal_gem + disp_gem_num  + disp_give_gem_num  <= 9999 )
			{
				objOneJam.SetActive(true);
				isMax = false;
			}
			else
			{
				objOneJam.SetActive(false);
			}
		}
		
		// Button_OneJem8 shows the shop-full message, and only when every pack was hidden, because
		// isMax stays true unless some pack is shown.
		Util.Find(objectPanelMessage_SelectJemSet, "Button_OneJem8", true).SetActive(isMax);
		main.SetLabelText("Label", MasterDB.GetMessageSystemByCode("DIALOG_GEM_SHOP_FULL"), Util.Find(objectPanelMessage_SelectJemSet, "Button_OneJem8", true));
		
		// Resets the scroll to the top and asks the grid to lay out the buttons again after their
		// visibility changed.
		UIScrollBar scroll = Util.Find(objectPanelMessage_SelectJemSet, "UIPanel (Scroll Bar)", true).GetComponent<UIScrollBar>();
		scroll.scrollValue = 0.0f;
		
		UIGrid grid = (UIGrid)Util.Find(objectPanelMessage_SelectJemSet, "Panel/JemPrice", true).GetComponent<UIGrid>();
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// A name with no suffix gives id 0, and Button_OneJem3 gives id 2. If no saved bracket reaches
	/// OVER_20 the age dialog opens; otherwise the code goes straight to confirmation without
	/// saving the age again.
	/// </summary>
	private void OnButtonSelectGem(GameObject obj)
	{
		string name = obj.name.Substring("Button_OneJem".Length);
		buy_id = (name.Length == 0 ? 0 : int.Parse(name) - 1);

		int age_save = PlayerPrefsManager.GetInt("PaymentLimit", (int)SELECT_AGE.NON);
		DebugTool.Log("PaymentLimit:" + age_save);

		if (age_save < (int)SELECT_AGE.OVER_20)
		{
			objectPanelMessage_SelectJemSet.SetActive(false);
			objectChargingDialogue1.SetActive(true);
			// Sets an empty back-button target; each first-dialog button begins by removing it.
			BackButtonController.SetTarget(null, string.Empty);
		}
		else
		{
			SetPrice(false);
		}
	}
	
	/// <summary>
	/// The over-20 choice leads to a yes/no confirmation in dialog 2; the younger choices lead to
	/// dialog 4.
	/// </summary>
	private void OnButtonChargingDialogue1_Button_A(GameObject obj)
	{
		BackButtonController.Remove();
		
		DebugTool.Log("select 20");
		select_age = (int)SELECT_AGE.OVER_20;
		objectChargingDialogue1.SetActive(false);
		objectChargingDialogue2.SetActive(true);
		
		BackButtonController.SetTarget(gameObject, "OnButtonChargingDialogue2_Button_B");
	}

	private void OnButtonChargingDialogue1_Button_B(GameObject obj)
	{
		BackButtonController.Remove();
		
		DebugTool.Log("select 16-19");
		select_age = (int)SELECT_AGE.UNDER_19;
		objectChargingDialogue1.SetActive(false);
		objectChargingDialogue4.SetActive(true);
		
		BackButtonController.SetTarget(gameObject, "OnButtonChargingDialogue4_Button_B");
	}
	
	/// <summary>
	/// Both younger brackets share dialog 4, whose A button runs the spending limit check.
	/// </summary>
	private void OnButtonChargingDialogue1_Button_C(GameObject obj)
	{
		BackButtonController.Remove();
		
		DebugTool.Log("select 15");
		select_age = (int)SELECT_AGE.UNDER_15;
		objectChargingDialogue1.SetActive(false);
		objectChargingDialogue4.SetActive(true);
		
		BackButtonController.SetTarget(gameObject, "OnButtonChargingDialogue4_Button_B");
	}
	
	private void OnButtonChargingDialogue2_Button_A(GameObject obj)
	{
		BackButtonController.Remove();
		
		DebugTool.Log("select age YES");
		objectChargingDialogue2.SetActive(false);
		SetPrice(true);
	}
	
	/// <summary>
	/// Removes two targets, this dialog's and the pack list's, because the whole gem shop closes
	/// here.
	/// </summary>
	private void OnButtonChargingDialogue2_Button_B()
	{
		BackButtonController.Remove();
		BackButtonController.Remove();

		DebugTool.Log("select age NO");
		objectChargingDialogue2.SetActive(false);
		objectPanelMenu30ShopJem.SetActive(false);
	}
	
	/// <summary>
	/// Dismisses the limit-exceeded notice and closes the whole gem shop; nothing is bought.
	/// </summary>
	private void OnButtonChargingDialogue3_Button_A()
	{
		BackButtonController.Remove();
		BackButtonController.Remove();

		DebugTool.Log("select Limit YES");
		objectChargingDialogue3.SetActive(false);
		objectPanelMenu30ShopJem.SetActive(false);
	}
	
	private void OnButtonChargingDialogue4_Button_A(GameObject obj)
	{
		BackButtonController.Remove();
		
		DebugTool.Log("select Limit NO");
		StartCoroutine(checkPaymentLimit());
	}
	
	/// <summary>
	/// Fetches the payment history, and on any error code closes the shop with no message. The
	/// total is the past amount from PaymentData plus the chosen pack's price. UNDER_15 fails above
	/// 5000 and UNDER_19 above 20000; for example, 4800 spent plus a 400 pack gives 5200, which
	/// blocks an under-15 buyer but not a 16-19 one. Other brackets never fail. On a pass, SetPrice
	/// saves the bracket and opens the confirmation.
	/// </summary>
	private IEnumerator checkPaymentLimit()
	{
		WebFunc.PaymentAndroidHistoryA();
		while (WebUtil.WaitCheck())
		{
			yield return 0;
		}
		int ret = WebUtil.ResponseData(WebUtil.GetPaymentHistory);
		WebUtil.SetWaitPanel(false);
		
		if(ret != 0)
		{
			objectChargingDialogue4.SetActive(false);
			objectPanelMenu30ShopJem.SetActive(false);
			yield break;
		}
		
		bool checkError = false;
		int total = PaymentData.getTotal();
		total += ShopData.GetPriceFromID(buy_id);
		
		switch(select_age)
		{
		case (int)SELECT_AGE.UNDER_15:
			if(total > 5000)
			{
				checkError = true;
			}
			break;
		
		case (int)SELECT_AGE.UNDER_19:
			if(total > 20000)
			{
				checkError = true;
			}
			break;
		}
			
		if(checkError == true)
		{
			objectChargingDialogue4.SetActive(false);
			objectChargingDialogue3.SetActive(true);
			
			BackButtonController.SetTarget(gameObject, "OnButtonChargingDialogue3_Button_A");
		}
		else
		{
			SetPrice(true);
		}
	}
	
	
	private void OnButtonChargingDialogue4_Button_B()
	{
		// two removes(objectChargingDialogue4, objectPanelMenu30ShopJem)
		BackButtonController.Remove();
		BackButtonController.Remove();
		
		DebugTool.Log("select 4B");
		objectChargingDialogue4.SetActive(false);
		objectPanelMenu30ShopJem.SetActive(false);
		objectPanelGemPoint.SetActive(false);
	}
	
	/// <summary>
	/// Copies the pack data for buy_id and writes the confirm and done labels; on success the done
	/// label is later overwritten with ShopData.data.BuyNum. age_save is false when the bracket was
	/// already saved, so PlayerPrefs keeps the stored value.
	/// </summary>
	private void SetPrice(bool age_save = true)
	{
		buy_gem = GetGemNumFromID(buy_id);
		give_gem = GetGiveGemNumFromID(buy_id);
		buy_price = GetPriceFromID(buy_id);
		main.SetLabelText("JemSetNum", string.Format("x {0} ", (buy_gem + give_gem)), objectPanelMessage_Confirm);
		main.SetLabelText("JemSetNum", string.Format("x {0} ", (buy_gem + give_gem)), objectPanelMessage_done);
		main.SetLabelText("JemSetPrice", string.Format("{0:N0}", buy_price), objectPanelMessage_Confirm);

		DebugTool.Log("id:" + buy_id + ",gem:" + buy_gem + ",give_gem" + give_gem + ",price:" + buy_price 
		              );
		
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		if(age_save == true)
		{
			PlayerPrefsManager.SetInt("PaymentLimit", select_age);
		}
		
		// This can be reached from the pack list, dialog 2 or dialog 4, so every dialog is hidden
		// before the confirmation opens.
		objectChargingDialogue1.SetActive(false);
		objectChargingDialogue2.SetActive(false);
		objectChargingDialogue3.SetActive(false);
		objectChargingDialogue4.SetActive(false);
		objectPanelMessage_SelectJemSet.SetActive(false);
		objectPanelMessage_Confirm.SetActive(true);
		BackButtonController.SetTarget(gameObject, "OnButtonBuyGemConfirmBack");
	}
	
	/// <summary>
	/// Thin wrappers over ShopData, indexed by the same zero-based pack id.
	/// </summary>
	private int GetGemNumFromID(int id)
	{
		return ShopData.GetGemNumFromID(id);
	}
	
	private int GetGiveGemNumFromID(int id)
	{
		return ShopData.GetGiveGemNumFromID(id);
	}
	
	private int GetPriceFromID(int id)
	{
		return ShopData.GetPriceFromID(id);
	}
	
	private int GetPriceDBFromID(int id)
	{
		return ShopData.GetPriceDBFromID(id);
	}
	
	private int GetGemMenuCount()
	{
		return ShopData.GetGemDataNum();
	}
	
	private void OnButtonSelectGemBack()
	{
		BackButtonController.Remove();
		
		objectPanelMenu30ShopJem.SetActive(false);
		objectPanelMessage_SelectJemSet.SetActive(false);
		objectPanelGemPoint.SetActive(false);
	}
	
	/// <summary>
	/// Removes the confirm and pack-list targets and sets an empty one while the purchase runs.
	/// Returns without acting if a transaction is already running or the store is not set up.
	/// IsTransaction is set before Buy, so a second tap is ignored and the callbacks know the
	/// purchase started here.
	/// </summary>
	private void OnButtonBuyGemConfirm(GameObject obj)
	{
		BackButtonController.Remove();
		BackButtonController.Remove();
		BackButtonController.SetTarget(null, string.Empty);
		
		// buy check
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		if (ShopData.data.flag.IsTransaction)
		{
			return;
		}
		
		if (!ShopData.data.flag.IsPurchaseSetuped)
		{
			return;
		}
		
		if (!FennefenStoreKit.CanPurchase())
		{
			// The message is shown only after the store setup flag becomes true.
			StartCoroutine(coPurchaseFailedDialog("　購入が許可されていません。　"));
			return;
		}

		ShopData.data.flag.IsTransaction = true;
		
		objectPanelMessage_Confirm.SetActive(false);
		
		DebugTool.Log("FennefenStoreKit.Buy() start");
		string product = ShopData.GetProductFromID(buy_id);
		int price = ShopData.GetPriceFromID(buy_id);
		
		FennefenStoreKit.Buy(product);
		DebugTool.Log("FennefenStoreKit.Buy() end : product_id(" + product + ") price(" + price + ")");
	}
	
	private void OnButtonBuyGemConfirmBack()
	{
		BackButtonController.Remove();
		
		objectPanelMessage_SelectJemSet.SetActive(true);
		objectPanelMessage_Confirm.SetActive(false);
	}
	
	/// <summary>
	/// Also clears IsProductDoing, which coGemPurchase_paymentMode waits on before it shows another
	/// done message.
	/// </summary>
	private void OnButtonBuyGemDone()
	{
		BackButtonController.Remove();
		
		objectPanelMenu30ShopJem.SetActive(false);
		objectPanelMessage_done.SetActive(false);
		objectPanelGemPoint.SetActive(false);
		
		ShopData.data.flag.IsProductDoing = false;
	}
	
	// Gem purchase //////////////////////////////////////////////////
	
	private Action onSuccessGemPurchase = null;
	/// <summary>
	/// One-shot callback, run after a purchase while IsTransaction is set and then cleared.
	/// </summary>
	public void SetOnSuccessGemPurchase(Action action)
	{
		onSuccessGemPurchase = action;
	}
	
	private void GemPurchase_paymentMode(string transaction_key, string receipt, string signature)
	{
		StartCoroutine(coGemPurchase_paymentMode(transaction_key, receipt, signature));
	}
	
	/// <summary>
	/// Sends the receipt and signature to the server, then refreshes status. IsTransaction
	/// separates a purchase started by OnButtonBuyGemConfirm from one delivered without it; only
	/// the first kind updates the gem label, runs the success callback and shows dialogs. The
	/// callback runs before the result code is checked.
	/// </summary>
	private IEnumerator coGemPurchase_paymentMode(string transaction_key, string receipt, string signature)
	{
		// For a purchase started here, sending waits until the store setup flag is set.
		if (ShopData.data.flag.IsTransaction)
		{
			while (!ShopData.data.flag.IsPurchaseSetuped)
			{
				yield return 0;
			}
		}

		WebFunc.PaymentAndroidBuyA(receipt, signature);
		while(WebUtil.WaitCheck())
		{
			yield return 0;
		}
		int ret = WebUtil.ResponseData(WebUtil.GetReceiptData);
		main.StatusUpdate();
		
		if (ShopData.data.flag.IsTransaction)
		{
			main.SetLabelText("LabelGemPointNum", string.Format("{0:N0}", UserData.userData.info.gem), objectPanelGemPoint);
			if(onSuccessGemPurchase != null)
			{
				onSuccessGemPurchase();
				onSuccessGemPurchase = null;
			}
		}

		WebUtil.SetWaitPanel(false);
		
		// Errors 911 and 912 show a dialog only for a purchase started here; other codes always
		// show one. Codes of 900 and above are passed as they are, and lower codes are mapped
		// through WebFunc.GetError.
		if (ret != 0)
		{
			DebugTool.Log("err:" + ret);
			if (ShopData.data.flag.IsTransaction || (ret != 911 && ret != 912))
			{
				if (ret >= 900)
				{
					main.SetErrorDialog(ret);
				}
				else
				{
					main.SetErrorDialog(WebFunc.GetError(ret));
				}
				while (main.ErrorDialogState)
				{
					yield return 0;
				}
			}
			
			// The store transaction is finished on 911 or 912; other error codes leave it open.
			if (ret == 911 || ret == 912)
			{
				DebugTool.Log("FennefenStoreKit.FinishBuy() start 1");
				FennefenStoreKit.FinishBuy(transaction_key);
				DebugTool.Log("FennefenStoreKit.FinishBuy() end 1");
			}
			
			if (ShopData.data.flag.IsTransaction)
			{
				DebugTool.Log("objectPanelMessage_SelectJemSet.SetActive(false)");
				// Closes the gem shop and clears IsTransaction so another purchase can begin.
				OnButtonBuyGemDone();
				
				ShopData.data.flag.IsTransaction = false;
			}
		}
		else
		{
			if (ShopData.data.flag.IsTransaction)
			{
				// Waits until any earlier done message is closed (OnButtonBuyGemDone clears
				// IsProductDoing), then claims the flag before showing this one.
				while (ShopData.data.flag.IsProductDoing)
				{
					yield return 0;
				}
				ShopData.data.flag.IsProductDoing = true;
				
				main.SetLabelText("JemSetNum", string.Format("x {0}", ShopData.data.BuyNum), objectPanelMessage_done);
				objectPanelMessage_done.SetActive(true);
				objectPanelMessage_SelectJemSet.SetActive(false);
				
				ShopData.data.flag.IsTransaction = false;
			}
			
			DebugTool.Log("FennefenStoreKit.FinishBuy() start 2");
			// On success the store transaction is finished whether or not the purchase started
			// here.
			FennefenStoreKit.FinishBuy(transaction_key);
			DebugTool.Log("FennefenStoreKit.FinishBuy() end 2");
		}
	}
	
	/// <summary>
	/// Returns the amount of the first currency entry with id 1 or 5, in list order. The asserts
	/// check that the list exists and holds such an entry; Enumerable.First throws
	/// InvalidOperationException when none matches.
	/// </summary>
	public static int gem
	{
		get
		{
			DebugTool.Assert(UserData.userData.currency != null);
			var ienum = from usercurrency in UserData.userData.currency
			            where ( usercurrency.currency_id == 1 || usercurrency.currency_id == 5)
				        select usercurrency.currency_num;
			DebugTool.Assert(ienum.Any(), "ジェム情報が無い");
			return ienum.First();
		}
	}
	
	/// <summary>
	/// Writes the friend point, gem, item and key counts to the panel held in
	/// main.objectPanelMenu30Shop2. TryGetValue sets the out value to 0 when the user has none of
	/// an item, so missing items show "0".
	/// </summary>
	public void InitSaikyoShop()
	{
		GameObject objectPanelMenu30Shop = main.objectPanelMenu30Shop2;
		
		UserData.UserInfo info = UserData.userData.info;
		int friendpoint = info.friend_point;
		int gempoint = info.gem;
		int boosthp = 0;
		info.boostItem.TryGetValue(9001, out boosthp);
		int boostap = 0;
		info.boostItem.TryGetValue(9003, out boostap);
		int boostsc = 0;
		info.boostItem.TryGetValue(9002, out boostsc);
		int key = 0;
		info.keyItem.TryGetValue(10001, out key);
		
		main.SetLabelText("LabelFriendPointNum", string.Format("{0:N0}", friendpoint), objectPanelMenu30Shop);
		main.SetLabelText("LabelGemPointNum", string.Format("{0:N0}", gempoint), objectPanelMenu30Shop);
		main.SetLabelText("LabelBoostHpNum", string.Format("{0:N0}", boosthp), objectPanelMenu30Shop);
		main.SetLabelText("LabelBoostApNum", string.Format("{0:N0}", boostap), objectPanelMenu30Shop);
		main.SetLabelText("LabelBoostScNum", string.Format("{0:N0}", boostsc), objectPanelMenu30Shop);
		main.SetLabelText("LabelKeyNum", string.Format("{0:N0}", key), objectPanelMenu30Shop);
		
		GameObject objectKeyParameter = Util.Find(objectPanelMenu30Shop, "KeyParameter", true);
		objectKeyParameter.SetActive(true);
	}
	
	
	/// <summary>
	/// A coroutine the caller runs: it fetches the product list from the server, then passes it to
	/// the store setup through ShopData.setupFennefenStoreKit.
	/// </summary>
	public IEnumerator GetPaymentList()
	{
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		WebFunc.PaymentAndroidListA();
		while(WebUtil.WaitCheck())
		{
			yield return 0;
		}
		WebUtil.ResponseData(WebUtil.GetShopData);
		
		DebugTool.Log(getShopInfo());
		ShopData.setupFennefenStoreKit();
		DebugTool.Log(getShopProductList());
	}
	
	// wait StoreKit Setup
	private IEnumerator coWaitStoreKitSetup()
	{
		// Polls ShopData.productCheck once per frame with the wait panel up. WAIT for more than
		// 300 polls shows a timeout error, ERROR shows a not-found error, and both end without
		// opening the shop; OK leaves the loop.
		int timeout_counter = 0;
		
		bool loopFlag = true;
		while ( loopFlag )
		{
			WebUtil.SetWaitPanel(true);
			
			timeout_counter++;
			
			ShopData.CheckStatus ret = ShopData.productCheck();
			DebugTool.Log("timeout_counter : " + timeout_counter + " ret : " + ret);
			switch ( ret )
			{
				case ShopData.CheckStatus.WAIT :
					if ( 300 < timeout_counter )
					{
						WebUtil.SetWaitPanel(false);
						main.SetErrorDialog(MasterDB.GetMessageSystemByCode("CONNECTION_TIMEOUT"));
						while (main.ErrorDialogState)
						{
							yield return 0;
						}
						yield break;
					}
					break;

				case ShopData.CheckStatus.OK :
					loopFlag = false;
					break;

				case ShopData.CheckStatus.ERROR :
					WebUtil.SetWaitPanel(false);
					main.SetErrorDialog(MasterDB.GetMessageSystemByCode("NOT_FOUND"));
					while ( main.ErrorDialogState )
					{
						yield return 0;
					}
					yield break;
			}

			yield return 0;
		}

		WebUtil.SetWaitPanel(false);
		
		// When IsDiffDbPrice reports a difference, the notice opens first and OnButtonDiffPirce
		// shows the pack list after it.
		if ( ShopData.IsDiffDbPrice() )
		{
			objectDiffPrice.SetActive(true);
		}
		else
		{
			objectPanelMenu30ShopJem.SetActive(true);
			objectPanelMessage_SelectJemSet.SetActive(true);
		}
		// Both paths set OnButtonSelectGemBack as the back target, because the diff notice leads
		// on to the pack list.
		BackButtonController.SetTarget(gameObject, "OnButtonSelectGemBack");
	}
	
	/// <summary>
	/// Waits for the setup flag, closes the gem shop panels, then shows the message as an error
	/// dialog and waits for it to close.
	/// </summary>
	private IEnumerator coPurchaseFailedDialog(string message)
	{
		DebugTool.Log("while start");
		while (!ShopData.data.flag.IsPurchaseSetuped)
		{
			yield return 0;
		}
		DebugTool.Log("while end");
		objectPanelMenu30ShopJem.SetActive(false);
		objectPanelMessage_done.SetActive(false);
		objectPanelGemPoint.SetActive(false);
		main.SetErrorDialog(message);
		while (main.ErrorDialogState)
		{
			yield return 0;
		}
		DebugTool.Log("ErrorDialog end");
		DebugTool.Log("SetActive(false) end");
	}
	
	// CspFennefenUnityGemShop.mmから受け取るメソッド
	public void DidFinishedCheckProduct(string info)
	{
		// Called by name from native code when the product check succeeds. It records the success
		// in ShopData and redraws the pack buttons from the updated data.
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		ShopData.successCheckProduct();
		InitMenuGemButton();
	}
	
	public void DidFailedCheckProduct(string info)
	{
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		
		// Called by name from native code when the product check fails; records the failure in
		// ShopData.
		ShopData.failedCheckProduct();
	}
	
	public void DidFinishedInAppPurchase(string info)
	{
		// info is comma-separated: field 0 is the platform, field 2 the transaction key and field
		// 3 the signature. The receipt is everything after the fourth comma, so it may contain
		// commas of its own. For "android,x,key,sig,{}" the commas sit at 7, 9, 13 and 17,
		// offsetIndex ends at 17, and the receipt is "{}". The receipt is then Base64-encoded from
		// UTF-8. At least four fields are needed, or array[3] throws.
		string[] array = CsvPerser.decodeLine(info);
		string message;
		
		string last_msg = array[3];
		
		int offsetIndex = 0;
		
		for (int i = 0; i < 4; ++i)
		{
			offsetIndex = info.IndexOf(',', offsetIndex+1);
		}
		
		string leaveStr = info.Remove(0, offsetIndex + 1);
		DebugTool.Log("0:" + leaveStr);
		message = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(leaveStr));
		
		DebugTool.Log("info[0]:"+array[0]);
		DebugTool.Log("info[1]:"+array[1]);
		DebugTool.Log("info[2]:"+array[2]);
		DebugTool.Log("info[3]:"+array[3]);
		
		
		DebugTool.Log("1:"+info);
		DebugTool.Log("2:"+message);
		DebugTool.Log("3:"+last_msg);
		DebugTool.Log("4:"+getShopInfo());
		DebugTool.Log("5:"+getShopProductList());
		DebugTool.Log("6:"+getShopFlag());
		
		// Any platform tag other than ios or android is handled as an unknown store error.
		if(array[0] != "ios" && array[0] != "android")
		{
			DidFailedInAppPurchase("SKErrorUnknown");
			return;
		}
		
		GemPurchase_paymentMode(array[2], message, last_msg);
	}
	
	/// <summary>
	/// Clears IsTransaction so a new purchase can start, then picks a message by error name.
	/// Cancellation and not-allowed each have their own message; every other name, including
	/// unrecognised ones, shows the generic failure.
	/// </summary>
	public void DidFailedInAppPurchase(string info)
	{
		DebugTool.Log("failed info:" + info);
		DebugTool.Log(getShopInfo());
		DebugTool.Log(getShopProductList());
		DebugTool.Log(getShopFlag());
		ShopData.data.flag.IsTransaction = false;
		
		if (info == "SKErrorInvalidRceipt")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
		else if (info == "SKErrorClientInvalid")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
		else if (info == "SKErrorUnknown")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
		else if (info == "SKErrorPaymentCancelled")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("CANCELED")));
		}
		else if (info == "SKErrorPaymentInvalid")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
		else if (info == "SKErrorPaymentNotAllowed")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("NO_ACCEPT")));
		}
		else if (info == "SKErrorDefault")
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
		else
		{
			StartCoroutine(coPurchaseFailedDialog(MasterDB.GetMessageShopByCode("FAILED")));
		}
	}
	
	/// <summary>
	/// Builds a multi-line log string of every shop info entry; used only for DebugTool logging.
	/// </summary>
	private string getShopInfo()
	{
		string strInfo = "shopInfo(" + ShopData.data.info.Count + "):\n";
		
		for (int i = 0; i < ShopData.data.info.Count; ++i)
		{
			strInfo = strInfo + ">>> [" + 
				ShopData.data.info[i].Product_id + "," + 
					ShopData.data.info[i].Enable + "," + 
					ShopData.data.info[i].Price + "," + 
					ShopData.data.info[i].Gem_num + 
					"],\n";
		}
		return strInfo;
	}
	
	private string getShopProductList()
	{
		string strInfo = "productList(" + ShopData.data.ProductList.Count + "):\n";
		
		for (int i = 0; i < ShopData.data.ProductList.Count; ++i)
		{
			strInfo = strInfo + ">>> [" + 
				ShopData.data.ProductList[i] + 
					"],\n";
		}
		return strInfo;
	}
	
	/// <summary>
	/// Log string of the four ShopData flags that gate the purchase flow.
	/// </summary>
	private string getShopFlag()
	{
		string strInfo = "flags:\n" +
			">>> [isPurchaseSetuped:" + ShopData.data.flag.IsPurchaseSetuped + "],\n" + 
				">>> [isProductInfoEarned:" + ShopData.data.flag.IsProductInfoEarned + "],\n" +
					">>> [isProductDoing:" + ShopData.data.flag.IsProductDoing + "],\n" + 
						">>> [isTransaction:" + ShopData.data.flag.IsTransaction + "],\n";
		return strInfo;

	}
	
	/// <summary>
	/// The order matters: OnButtonSelectGem compares values numerically, so only OVER_20 skips the
	/// age dialog. NON is the default when nothing has been saved.
	/// </summary>
	private enum SELECT_AGE : int
	{
		NON,
		UNDER_15,
		UNDER_19,
		OVER_20
	}
}
