/*
 * Wires the child Input and Button_ok in Awake, then on each click trims the typed text and passes
 * it to onSubmit only when it is not empty.
 */
using UnityEngine;
using System;

// 名前入力パネル (子に Input と Button_ok)。OKで空でない名前をonSubmitに渡す
public class DialogNameInput : MonoBehaviour
{
	public Action<string> onSubmit;
	private UIInput _Input;

	void Awake ()
	{
		GameObject inputObj = Util.Find (gameObject, "Input");
		_Input = Util.GetComponent<UIInput> (inputObj);
		Util.UIInputSetupCommonChecker (inputObj, null);

		GameObject buttonObj = Util.Find (gameObject, "Button_ok");
		UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener> (buttonObj);
		listener.onClick += OnClickButtonOk;
	}

	void OnClickButtonOk (GameObject g)
	{
		// Trimming first means input made only of spaces counts as empty and is logged and
		// ignored.
		string name = _Input.text.Trim ();
		if (string.IsNullOrEmpty (name)) {
			DebugTool.Log ("名前が入力されていない");
			return;
		}
		if (onSubmit != null) {
			onSubmit (name);
		}
	}
}
