// Stand-in for NGUI's UIButtonMessage: on the chosen touch event, sends functionName (with this object
// as argument) to target (this object if unset), or to target and all its children.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick()
	{
		On(Trigger.OnClick);
	}

	void OnDoubleClick()
	{
		On(Trigger.OnDoubleClick);
	}

	void OnPress(bool isPressed)
	{
		On(isPressed ? Trigger.OnPress : Trigger.OnRelease);
	}

	void OnHover(bool isOver)
	{
		On(isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut);
	}

	void On(Trigger t)
	{
		if (enabled && trigger == t)
		{
			Send();
		}
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject to = target != null ? target : gameObject;
		if (!includeChildren)
		{
			to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in to.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override string ToString()
	{
		return "UIButtonMessage " + functionName + (trigger != Trigger.OnClick ? " (" + trigger + ")" : "");
	}
}
