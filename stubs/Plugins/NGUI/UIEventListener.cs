// Stand-in for NGUI's UIEventListener: turns the touch messages that its object receives into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Relays only click, press, select and drag; NGUI's listener also relays hover, drop, key and
	/// scroll.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
		{
			onPress(gameObject, isPressed);
		}
	}

	void OnSelect(bool selected)
	{
		if (onSelect != null)
		{
			onSelect(gameObject, selected);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null)
		{
			onDrag(gameObject, delta);
		}
	}

	public override string ToString()
	{
		return "UIEventListener";
	}
}
