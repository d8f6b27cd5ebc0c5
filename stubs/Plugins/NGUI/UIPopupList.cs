// Stand-in for NGUI's UIPopupList: a choice among items. A touch opens the list as a child object
// "Drop-down List" with one labelled child per item (named by it); touching one selects it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public OnSelectionChange onSelectionChange;
	[SerializeField] string mSelection;
	GameObject mList;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value)
			{
				return;
			}
			mSelection = value;
			if (textLabel != null)
			{
				textLabel.text = value;
			}
			if (onSelectionChange != null)
			{
				onSelectionChange(value);
			}
		}
	}

	void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		if (mList != null)
		{
			Close();
			return;
		}
		mList = new GameObject("Drop-down List");
		mList.transform.parent = transform;
		foreach (string item in items)
		{
			// Items get no font or position here; NGUI's list shows them in a column.
			GameObject go = new GameObject(item);
			go.transform.parent = mList.transform;
			go.AddComponent<UILabel>().text = item;
			string picked = item;
			go.AddComponent<UIEventListener>().onClick = delegate
			{
				Close();
				selection = picked;
			};
		}
	}

	void Close()
	{
		Destroy(mList);
		mList = null;
	}

	public override string ToString()
	{
		return "UIPopupList \"" + mSelection + "\"";
	}
}
