/*
 * Single-button NGUI dialog built from a prefab. ShowDialogBox instantiates it under a parent and
 * registers CloseDialog as the back-button action. A click on Button_A reports Decide through
 * onSelect once. Both paths leave selectedButton at Decide, so callers can poll it.
 */
using UnityEngine;
using System;

public class DialogPanel1 : MonoBehaviour
{
	public enum Button
	{
		NONE,
		Decide,
	}
	public DialogPanel1 ()
	{
	}
	public event Action<Button> onSelect;

	void Awake ()
	{
		GameObject buttonObj = Util.Find (gameObject, "Button_A/Background");
		UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener> (buttonObj);
		listener.onClick += OnClickButton;

		selectedButton = Button.NONE;
	}

	public void SetButtonText (string text)
	{
		Util.FindAndGetComponent<UILabel> (gameObject, "Button_A/Label").text = text;
	}
	public string messageText {
		set{ Util.FindAndGetComponent<UILabel> (gameObject, "MessageWindowType1/message").text = value; }
	}

	public void OnClickButton (GameObject g)
	{
		selectedButton = Button.Decide;
		DebugTool.Log (string.Format ("selectedButton:{0}", selectedButton));
		if (onSelect != null) {
			onSelect (Button.Decide);
			// Clearing the event makes each subscriber run at most once.
			onSelect = null;
		}
		BackButtonController.Remove ();
	}
	public Button selectedButton { get ; private set; }

	public void CloseDialog ()
	{
		// The back button sets the result without raising onSelect.
		selectedButton = Button.Decide;
		BackButtonController.Remove ();
	}

	public static DialogPanel1 ShowDialogBox (GameObject parent)
	{
		GameObject prefab = Util.ResourceLoad<GameObject> ("Prefab/Base/Panel(Dialogue1)");
		
		GameObject dObj = Util.Instantiate<GameObject> (prefab);
		Util.AddChildKeepLocalParam (parent, dObj);
		DialogPanel1 dPanel = dObj.GetComponent<DialogPanel1> ();
		
		BackButtonController.SetTarget (dObj, "CloseDialog");
		return dPanel;
	}
}
