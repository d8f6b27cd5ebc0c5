using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The gem purchase through the store: the store stand-in answers unpaid, and the game's own purchase code refuses it.
public class StoreTest
{
	[Fact]
	public void AnUnpaidGemPurchaseIsRefusedAsCancelledWithNoGemsAdded()
	{
		World.Reset();
		Loopback.UseSrc();
		PlayerPrefs.DeleteAll();
		int buys = 0;
		using var server = new Loopback(request =>
		{
			if (request.Url.AbsolutePath == "/Payment/PaymentAndroidBuy")
			{
				Interlocked.Increment(ref buys);
				return "{\"code\":0,\"add_currency_gem\":100,\"total_currency_gem\":150}";
			}
			return request.Url.AbsolutePath == "/Payment/PaymentAndroidList"
				? "{\"code\":0,\"payment_list\":[{\"product_id\":\"gem100\",\"gem_num\":100,\"give_gem_num\":0,\"price\":980}]}"
				: null;
		});
		GameSetting.serverURL = server.Url;
		UserData.Init();
		ShopData.Init();
		UserData.userData.info.normal_gem = 50;
		FennefenStoreKit.SetProductPrice("gem100", 980);

		// The main scene just loaded over the title (main waits for its Init); the screens inside are the scene's
		// placeholders. MenuInit's part, the UI root and the modal panel, is set as it sets them.
		ShopMenu shop = null;
		World.Scenes["StoreTest"] = () =>
		{
			new GameObject("TitleRoot");
			new GameObject("BackButtonController").AddComponent<BackButtonController>();
			Transform root = new GameObject("MainRoot").transform;
			root.Find("DialogCamera");
			GameObject mainObject = root.Find("MainObject").gameObject;
			mainObject.AddComponent<main>();
			mainObject.AddComponent<WebUtil>();
			shop = mainObject.AddComponent<ShopMenu>();
			main.objectUIRoot2D = root.Find("UI Root (2D)").gameObject;
			main.objectPanelModal = root.Find("UI Root (2D)/Anchor(Menu)/Panel(Modal)").gameObject;
		};
		Application.LoadLevel("StoreTest");
		bool messages = false;
		World.Step();
		AssetResource.Initialize();
		MasterMessage.Initialize(() => messages = true);
		shop.StartCoroutine(shop.GetPaymentList());
		try
		{
			Assert.True(Loopback.StepUntil(() => messages && ShopData.data.ProductList.Count == 1));
			shop.SendMessage("OnButtonShopGem");
			Assert.True(Loopback.StepUntil(() => ShopData.data.flag.IsPurchaseSetuped));
			GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Menu30ShopJem)");
			foreach (string button in new[] { "Message_SelectJemSet/Button_OneJem", "Panel(ChargingDialogue1)/Button_A",
				"Panel(ChargingDialogue2)/Button_A", "Message_Confirm/Button_Yes" })
			{
				panel.transform.Find(button).gameObject.SendMessage("OnClick");
			}
			Assert.True(Loopback.StepUntil(() => main.ErrorDialogState));

			DialogMessageBox box = main.objectPanelModal.GetComponentInChildren<DialogMessageBox>();
			Assert.Equal(MasterDB.GetMessageShopByCode("CANCELED"), box.transform.Find("MessageWindowType1/message").GetComponent<UILabel>().text);
			Assert.False(panel.activeSelf);
			Assert.False(ShopData.data.flag.IsTransaction);
			Assert.Equal(50, UserData.userData.info.gem);
			Assert.Equal(0, buys);
		}
		finally
		{
			main.ErrorDialogState = false;
			FennefenStoreKit.SetPaid(false);
		}
	}
}
