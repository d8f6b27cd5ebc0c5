/*
 * Manages tabs as the children of this object. AddTab clones the TabBase template found under the
 * parent, configures its Tab component and lays out the grid again. Selection lives in each Tab's
 * isSelected flag, which SelectTab sets on the matching child and clears on the rest.
 */
using UnityEngine;
using System;

public class TabBar : MonoBehaviour {

	//--[1]published field--------------------
	public bool scroll { set {
			gameObject.GetComponent<UIDraggablePanel>().enabled = value;
	} }
	//--[2]not published field----------------

	//--[3]using MonoBehavior function--------

	//--[4]using Unity Events -----------------
	
	//--[5]public function--------------------

	public GameObject AddTab(string name, int tabType, string label, Action onSelect)
	{
		GameObject tabBase = Util.Find(gameObject.transform.parent.gameObject, "TabBase", true);
		GameObject tab = (GameObject)Instantiate(tabBase);
		Util.AddChildNormal(gameObject, tab);
		// Transform values are copied from the template after parenting, so the clone keeps the
		// template's local layout.
		tab.transform.localPosition = tabBase.transform.localPosition;
		tab.transform.localRotation = tabBase.transform.localRotation;
		tab.transform.localScale = tabBase.transform.localScale;
		tab.name = name;

		Tab tabComponent = Util.GetComponent<Tab>(tab, true);
		tabComponent.label = label;
		tabComponent.tabType = tabType;
		tabComponent.onSelect = onSelect;

		tab.SetActive(true);
		Util.GetComponent<UIGrid>(gameObject, true).Reposition();
		return tab;
	}

	public GameObject GetSelectedTab()
	{
		GameObject[] tabs = GetAllTabs();
		GameObject selectedTab = null;

		// Returns the first selected child, or null when none is selected.
		foreach (GameObject tab in tabs) {
			Tab tabComponent = Util.GetComponent<Tab>(tab, true);
			if (tabComponent.isSelected) {
				selectedTab = tab;
				break;
			}
		}

		return selectedTab;
	}

	public GameObject[] GetAllTabs()
	{
		return Util.GetAllChild(gameObject);
	}

	public void SelectTab(GameObject objSelectedTab)
	{
		GameObject[] tabs = GetAllTabs();

		foreach (GameObject tab in tabs) {
			if (tab.Equals(objSelectedTab)) {
				Util.GetComponent<Tab>(tab, true).isSelected = true;
			} else {
				Util.GetComponent<Tab>(tab, true).isSelected = false;
			}
		}
		
	}

	public void RemoveTab(GameObject objTab)
	{
		Destroy(objTab);
	}
	
	public void Clear()
	{
		GameObject[] tabs = GetAllTabs();

		// Destroy takes effect at the end of the frame, so GetAllTabs still returns these tabs
		// until then.
		foreach (GameObject tab in tabs) {
			RemoveTab(tab);
		}
	}
}
