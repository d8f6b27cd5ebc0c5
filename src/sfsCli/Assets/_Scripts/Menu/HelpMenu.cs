/*
 * Keeps a stack of layer numbers starting at 1. Each display replaces the item clones with fresh
 * copies of the hidden ItemBase, one per menu row, named with the help_id for the click handler.
 * Back pops the stack or, at the top, sends OnButtonHelpEnd.
 */
using System.Collections.Generic;
using UnityEngine;

// ヘルプのメニュー (Panel(Other50help))。table_master_help_menu の階層 (layer_no) を一覧にし、
// 項目を押すと help_link の階層か、help_no のヘルプページ (TutorialPanel.openHelp) を出す
public class HelpMenu : MonoBehaviour
{
	private GameObject _ItemBase;
	private List<int> _Layers = new List<int>();	// 辿ってきた階層 (最後が表示中)

	public void InitHelpMenu(GameObject panel)
	{
		_ItemBase = Util.Find(panel, "ListRoot/Panel/UITable/ItemBase");
		_ItemBase.SetActive(false);
		_Layers.Clear();
		_Layers.Add(1);
		ShowLayer();
	}

	private void ShowLayer()
	{
		GameObject table = _ItemBase.transform.parent.gameObject;
		// DestroyImmediate, not Destroy, is used so old rows are gone before Reposition lays out
		// the table in the same frame; the template is kept.
		foreach (GameObject obj in Util.GetAllChild(table)) {
			if (obj != _ItemBase) {
				DestroyImmediate(obj);
			}
		}
		foreach (MasterDB.HelpMenu menu in MasterDB.GetHelpMenuByLayer(_Layers[_Layers.Count - 1])) {
			GameObject item = Object.Instantiate(_ItemBase) as GameObject;
			item.transform.parent = table.transform;
			item.transform.localPosition = _ItemBase.transform.localPosition;
			item.transform.localScale = _ItemBase.transform.localScale;
			item.name = "Item:" + menu.help_id;
			main.SetLabelText("Label", menu.menu_text, item);
			main.SetButtonMessage(item, "OnButtonHelpItem", gameObject);
			item.SetActive(true);
		}
		table.GetComponent<UITable>().Reposition();
	}

	void OnButtonHelpItem(GameObject obj)
	{
		Transform item = obj.transform;
		// A click can come from a child widget, so parents are walked up to the Item: object;
		// Substring(5) strips the prefix, e.g. Item:12 gives 12.
		while (!item.name.StartsWith("Item:")) {
			item = item.parent;
		}
		MasterDB.HelpMenu menu = MasterDB.GetHelpMenuById(int.Parse(item.name.Substring(5)));
		if (menu.help_link != 0) {
			_Layers.Add(menu.help_link);
			ShowLayer();
		} else {
			TutorialPanel.openHelp(menu.help_no);
		}
	}

	// 一つ上の階層へ。一番上ならヘルプを閉じる (OtherMenu.OnButtonHelpEnd)
	void OnButtonHelpBack()
	{
		if (_Layers.Count > 1) {
			_Layers.RemoveAt(_Layers.Count - 1);
			ShowLayer();
		} else {
			SendMessage("OnButtonHelpEnd");
		}
	}
}
