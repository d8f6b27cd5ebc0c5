// Stand-in for NGUI's UIButton: a button that can be disabled. As in NGUI, being enabled is its collider's
// state (a disabled collider takes no touches); disabling a button without one gives it a widget-sized one.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Init();
			Collider col = GetComponent<Collider>();
			if (col == null)
			{
				if (value)
				{
					return;
				}
				col = NGUITools.AddWidgetCollider(gameObject);
			}
			col.enabled = value;
			SetColor(value ? mDefaultColor : disabledColor);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			base.OnPress(isPressed);
		}
	}

	public override string ToString()
	{
		return isEnabled ? "UIButton" : "UIButton disabled";
	}
}
