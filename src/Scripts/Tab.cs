/*
 * Tab button whose look is recomputed every frame: the Now child shows when it is selected,
 * otherwise the Normal or Premium child according to tabType. A click reaches OnSelectTab, which
 * has the parent's TabBar mark this tab selected and the other children unselected, then runs
 * onSelect.
 */
using UnityEngine;
using System;

public class Tab : MonoBehaviour {

	//--[1]published field--------------------
	public const int TAB_TYPE_NORMAL = 1;
	public const int TAB_TYPE_PREMIUM = 2;

	//--[2]not published field----------------
	int tabType_;
	bool isSelected_;
	Action onSelect_;

	//--[3]using MonoBehavior function--------
	void Awake()
	{
		main.SetButtonMessage(gameObject, "OnSelectTab", gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		Util.Find(gameObject, "Now", true).SetActive(isSelected);
		Util.Find(gameObject, "Normal", true).SetActive(!isSelected && tabType == TAB_TYPE_NORMAL);
		// A tabType other than the two constants shows no unselected child at all.
		Util.Find(gameObject, "Premium", true).SetActive(!isSelected && tabType == TAB_TYPE_PREMIUM);
	}

	//--[4]using Unity Events -----------------
	
	//--[5]public function--------------------

	public string label { set {
			main.SetLabelText("Now/Label", value, gameObject);
			main.SetLabelText("Normal/Label", value, gameObject);
			main.SetLabelText("Premium/Label", value, gameObject);
	} }
	public int tabType { get { return tabType_; } set { tabType_ = value; } }
	public bool isSelected { get { return isSelected_; } set { isSelected_ = value; } }
	public Action onSelect { get { return onSelect_; } set { onSelect_ = value; } }

	public void OnSelectTab()
	{
		TabBar tabBar = Util.GetComponent<TabBar>(gameObject.transform.parent.gameObject, true);
		tabBar.SelectTab(gameObject);
		// onSelect has to be set before the tab is clicked, as it is invoked directly.
		onSelect();
	}
}
