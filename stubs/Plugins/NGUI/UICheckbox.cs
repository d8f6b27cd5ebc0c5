// Stand-in for NGUI's UICheckbox: a toggle, or one of a radio group (the checkboxes under radioButtonRoot)
// of which one stays checked unless optionCanBeNone.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UIWidget checkSprite;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	[SerializeField] bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (value || optionCanBeNone || radioButtonRoot == null)
			{
				Set(value);
			}
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}

	void Set(bool state)
	{
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot)
				{
					cb.Show(false);
				}
			}
		}
		Show(state);
	}

	void Show(bool state)
	{
		mChecked = state;
		if (checkSprite != null)
		{
			checkSprite.alpha = state ? 1f : 0f;
		}
	}

	public override string ToString()
	{
		return "UICheckbox " + (mChecked ? "on" : "off");
	}
}
