using UnityEngine;
using System;

// メッセージとOK、またははい/いいえのボタンを出すダイアログ。ボタンを押すとonSelectを呼んで閉じる
public class DialogMessageBox : MonoBehaviour
{
	public enum Style
	{
		OK,
		YESNO,
	}
	public enum Button
	{
		OK,
		YES,
		NO,
	}
	public const string PrefabPath = "Prefab/Base/Panel(MessageBox)";

	public Action<Button> onSelect;
	private Style _Style;

	void Awake ()
	{
		SetupButton ("Button_OK", "OK", Button.OK);
		SetupButton ("Button_Yes", "YES", Button.YES);
		SetupButton ("Button_No", "NO", Button.NO);
		// Starts in OK style; the style setter switches which buttons are active.
		style = Style.OK;
	}

	void SetupButton (string path, string labelCode, Button button)
	{
		GameObject buttonObj = Util.Find (gameObject, path);
		Util.FindAndGetComponent<UILabel> (buttonObj, "Label").text = MasterDB.GetMessageButtonByCode (labelCode);
		UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener> (buttonObj);
		// Each lambda captures its own button value.
		listener.onClick += (g) => Select (button);
	}

	public Style style {
		get{ return _Style; }
		set {
			_Style = value;
			Util.Find (gameObject, "Button_OK").SetActive (value == Style.OK);
			Util.Find (gameObject, "Button_Yes").SetActive (value == Style.YESNO);
			Util.Find (gameObject, "Button_No").SetActive (value == Style.YESNO);
		}
	}

	public string messageText {
		set{ Util.FindAndGetComponent<UILabel> (gameObject, "MessageWindowType1/message").text = value; }
	}

	void Select (Button button)
	{
		// Drops the back-key target set in ShowDialogBox.
		BackButtonController.Remove ();
		// The callback is cleared first so a second click cannot run it again. It runs after
		// Destroy, which Unity defers to the end of the frame.
		Action<Button> action = onSelect;
		onSelect = null;
		Destroy (gameObject);
		if (action != null) {
			action (button);
		}
	}

	// 戻るキー: はい/いいえなら「いいえ」、OKなら「OK」
	public void CloseDialog ()
	{
		Select (_Style == Style.YESNO ? Button.NO : Button.OK);
	}

	public static DialogMessageBox ShowDialogBox (GameObject parent, string message, float z)
	{
		GameObject dObj = Util.ResourceInstantiate<GameObject> (PrefabPath);
		Util.AddChildKeepLocalParam (parent, dObj);
		Vector3 pos = dObj.transform.localPosition;
		// Only z comes from the argument; x and y keep the prefab's local position.
		pos.z = z;
		dObj.transform.localPosition = pos;

		DialogMessageBox box = Util.AddComponentIfNotExist<DialogMessageBox> (dObj);
		box.messageText = message;
		BackButtonController.SetTarget (dObj, "CloseDialog");
		return box;
	}
}
