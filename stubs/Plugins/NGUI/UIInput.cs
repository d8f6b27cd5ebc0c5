// Stand-in for NGUI's UIInput: a text field shown through its label (the default text while empty and
// not selected). Typing arrives as the OnInput message, as NGUI's camera sends it: characters are
// added (up to maxChars), a backspace deletes the last one, a line end submits (onSubmit gets the text).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public int maxChars;
	public KeyboardType type = KeyboardType.Default;
	public OnSubmit onSubmit;
	string mText = "";
	string mDefaultText;
	bool mSelected;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars)
			{
				mText = mText.Substring(0, maxChars);
			}
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public bool selected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			UpdateLabel();
		}
	}

	void OnSelect(bool isSelected)
	{
		selected = isSelected;
	}

	void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0)
				{
					mText = mText.Substring(0, mText.Length - 1);
				}
			}
			else if (c == '\n' || c == '\r')
			{
				Submit();
			}
			else if (maxChars <= 0 || mText.Length < maxChars)
			{
				mText += c;
			}
		}
		UpdateLabel();
	}

	public void Submit()
	{
		mSelected = false;
		if (onSubmit != null)
		{
			onSubmit(mText);
		}
		UpdateLabel();
	}

	// An input without its label takes its child's, as NGUI's does; the label's first text is the default text, unless one is given.
	void Init()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (mDefaultText == null)
		{
			mDefaultText = label != null ? label.text : "";
		}
	}

	void UpdateLabel()
	{
		Init();
		if (label != null)
		{
			label.text = mText.Length == 0 && !mSelected ? mDefaultText : mText;
		}
	}

	public override string ToString()
	{
		return "UIInput \"" + mText + "\"" + (mSelected ? " selected" : "");
	}
}
