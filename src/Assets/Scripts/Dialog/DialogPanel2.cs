/*
 * Two-button NGUI dialog in which Button_B is the left choice and Button_A the right, for labels,
 * sounds and clicks alike. A click, or the back button, which counts as Left, records
 * selectedButton, raises onSelect once and then clears it. ShowConfirmDialog runs a coroutine on a
 * given behaviour. That coroutine shows the dialog with NO and YES labels, maps the choice to one
 * of two actions, waits until a choice is recorded and then destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using System;

public class DialogPanel2 : MonoBehaviour
{
	public enum Button
	{
		NONE,
		Left,
		Right
	}

	public event Action<Button> onSelect;

	void Awake ()
	{
		GameObject ButtonAObj = Util.Find (gameObject, "Button_A/Background");
		GameObject ButtonBObj = Util.Find (gameObject, "Button_B/Background");

		UIEventListener listener;
		listener = Util.AddComponentIfNotExist<UIEventListener> (ButtonBObj);
		listener.onClick += OnClickButtonLeft;
		listener = Util.AddComponentIfNotExist<UIEventListener> (ButtonAObj);
		listener.onClick += OnClickButtonRight;

		selectedButton = Button.NONE;
	}

	public void SetButtonText (string left, string right)
	{
		Util.FindAndGetComponent<UILabel> (gameObject, "Button_A/Label").text = right;
		Util.FindAndGetComponent<UILabel> (gameObject, "Button_B/Label").text = left;
	}
	public string messageText {
		set{ Util.FindAndGetComponent<UILabel> (gameObject, "MessageWindowType1/message").text = value; }
	}

	public void SetRightButtonSound (string audioId)
	{
		var button = Util.FindAndGetComponent<UIButtonSound> (gameObject, "Button_A/Background");
		// Nothing happens if that background has no UIButtonSound.
		if(button != null)
			button.AudioLabel = audioId;
	}

	public void SetLeftButtonSound (string audioId)
	{
		var button = Util.FindAndGetComponent<UIButtonSound> (gameObject, "Button_B/Background");
		if(button != null)
			button.AudioLabel = audioId;
	}

	public void OnClickButtonLeft (GameObject g)
	{
		selectedButton = Button.Left;
		DebugTool.Log (string.Format ("selectedButton:{0}", selectedButton));
		if (onSelect != null) {
			onSelect (Button.Left);
			onSelect = null;
		}
		
		BackButtonController.Remove ();
	}

	public void OnClickButtonRight (GameObject g)
	{
		selectedButton = Button.Right;
		DebugTool.Log (string.Format ("selectedButton:{0}", selectedButton));
		if (onSelect != null) {
			onSelect (Button.Right);
			onSelect = null;
		}
		
		BackButtonController.Remove ();
	}
	
	public void CloseDialog ()
	{
		// The back button behaves as the left choice, so in ShowConfirmDialog it runs actLeft.
		selectedButton = Button.Left;
		if (onSelect != null) {
			onSelect (Button.Left);
			onSelect = null;
		}
		
		BackButtonController.Remove ();
	}
	
	public Button selectedButton { get ; private set; }

	public static DialogPanel2 ShowDialogBox (GameObject parent)
	{
		GameObject prefab = Util.ResourceLoad<GameObject> ("Prefab/Base/Panel(Dialogue2)");
		
		GameObject dObj = Util.Instantiate<GameObject> (prefab);
		Util.AddChildKeepLocalParam (parent, dObj);
		
		BackButtonController.SetTarget (dObj, "CloseDialog");
		return Util.GetComponent<DialogPanel2> (dObj);
	}
	
	static IEnumerator coShowDialog2 (string text, 
	                                  string buttonLeft, 
	                                  string buttonRight, 
	                                  Action actLeft = null, 
	                                  Action actRight = null, 
	                                  string leftBtnAudioId = null, 
	                                  string rightBtnAudioId = null)
	{
		// The dialog is parented under the active object named DialogCamera, found through
		// Util.FindActive.
		var dialog = ShowDialogBox (Util.FindActive ("DialogCamera"));
		dialog.messageText = text;
		dialog.SetButtonText (buttonLeft, buttonRight);
		// Left and Right each run their action when one was given; this class never raises
		// onSelect with NONE.
		dialog.onSelect += (button) => {
			if (button == Button.Left) {
				if (actLeft != null) {
					actLeft ();
				}
			} else if (button == Button.Right) {
				if (actRight != null) {
					actRight ();
				}
			}
		};

		if(leftBtnAudioId != null)
			dialog.SetLeftButtonSound(leftBtnAudioId);
		
		if(rightBtnAudioId != null)
			dialog.SetRightButtonSound(rightBtnAudioId);
		
		BackButtonController.SetTarget (dialog.gameObject, "CloseDialog");
		
		// Polls once per frame. selectedButton leaves NONE only through a click handler or
		// CloseDialog.
		while (dialog.selectedButton == Button.NONE) {
			yield return 0;
		}
		
		BackButtonController.Remove ();
		
		// The dialog is destroyed whichever way it closed, so callers need not keep a reference to
		// it.
		GameObject.Destroy (dialog.gameObject);
	}
	
	public static void ShowConfirmDialog (MonoBehaviour parent, 
	                                      string text, 
	                                      Action actLeft = null, 
	                                      Action actRight = null, 
	                                      string leftBtnAudioId = null, 
	                                      string rightBtnAudioId = null)
	{
		string no = MasterDB.GetMessageButtonByCode ("NO");
		string yes = MasterDB.GetMessageButtonByCode ("YES");
		
		// Left shows the NO label and right shows YES. The coroutine runs on parent, so it stops
		// if parent's GameObject is deactivated or destroyed.
		parent.StartCoroutine (coShowDialog2 (text, no, yes, actLeft, actRight, leftBtnAudioId, rightBtnAudioId));
	}
}
