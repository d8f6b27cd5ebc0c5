/*
 * Shop menu screen: Awake wires each fixed button once, OnEnable decides which rows are visible
 * every time the screen opens, and the back button returns to the other menu. The purchase buttons
 * send their messages to the main object rather than to this panel, so their handlers live there;
 * only the back button targets this panel.
 */
using UnityEngine;
using Sollavo.Game.Common;

public class PanelShop2 : MonoBehaviour {
	void Awake() {
		GameObject b = null;
		b = Util.Find(gameObject, "Button_Back", true);
		main.SetButtonMessage(b, "OnButtonBack", gameObject);

		// 魔石の購入ボタン
		b = Util.Find(gameObject, "ScrollList/UITable/GridItem1/Button01", true);
		main.SetButtonMessage(b, "OnButtonShopGem", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_GEM"), b);

		b = Util.Find(gameObject, "ScrollList/UITable/GridItem2/Button02", true);
		main.SetButtonMessage(b, "OnButtonShopRecoverSP", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_SP"), b);

		b = Util.Find(gameObject, "ScrollList/UITable/GridItem3/Button03", true);
		main.SetButtonMessage(b, "OnButtonShopRecoverBP", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_BP"), b);

		b = Util.Find(gameObject, "ScrollList/UITable/GridItem4/Button04", true);
		main.SetButtonMessage(b, "OnButtonCardBoxExtend", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_BOX"), b);

		b = Util.Find(gameObject, "ScrollList/UITable/GridItem5/Button05", true);
		main.SetButtonMessage(b, "OnButtonBoostShopOpen", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_BOOST"), b);

		b = Util.Find(gameObject, "ScrollList/UITable/GridItem6/Button06", true);
		main.SetButtonMessage(b, "OnButtonKeyShopOpen", main.mainObj.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SHOP_KEY"), b);
	}
	void Start() {}
	void Update() {}

	/// <summary>
	/// Row visibility depends on current state, so it is computed again on each enable rather than
	/// once in Awake; GridItem5 and GridItem6 are always shown.
	/// </summary>
	void OnEnable() {

		// BP回復
		transform.FindChild("ScrollList/UITable/GridItem3").gameObject.SetActive(GameContext.IsActiveBP);
		// カード枠
		transform.FindChild("ScrollList/UITable/GridItem4").gameObject.SetActive(UserData.userData.info.enable_extra_card);

		// マグナブーストアイテム
		transform.FindChild("ScrollList/UITable/GridItem5").gameObject.SetActive(true);
		transform.FindChild("ScrollList/UITable/GridItem6").gameObject.SetActive(true);

		// Lays the table out again after rows are hidden or shown, so hidden rows leave no gaps.
		transform.FindChild("ScrollList/UITable").GetComponent<UITable>().Reposition();

		BackButtonController.SetTarget(gameObject, "OnButtonBack");
	}
	void OnDisable() {}

	/// <summary>
	/// Resets BackButtonController before leaving the screen.
	/// </summary>
	void OnButtonBack() {
		BackButtonController.Reset();
		main.GoToOther();
	}
}
