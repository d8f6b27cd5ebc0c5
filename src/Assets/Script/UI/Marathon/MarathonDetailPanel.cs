/*
 * Keeps at most one clone of the marathon detail panel, managed through static Instantiate and
 * Destroy, and rebuilds its list of info boxes from marathon messages on every showing. Show calls
 * Refresh, which destroys the boxes from the last showing and starts CoShow on the top panel's
 * object. CoShow clones the hidden Base box once for each message that has a title, lays out the
 * table and registers the back button. OnButtonClose removes that registration again.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// マラソンの詳細画面のパネル
/// </summary>
public class MarathonDetailPanel : MonoBehaviour
{
	private static GameObject _GameObj = null;
	private static MarathonDetailPanel _Instance = null;

	public static GameObject GameObj { get { return _GameObj; } }
	public static MarathonDetailPanel Instance { get { return _Instance; } }

	public static void Instantiate(GameObject parent)
	{
		if (null != _GameObj)
		{
			return;
		}

		GameObject objResource = Util.Find("UIRootMarathon", "Camera/Anchor(Menu)/PanelMarathonDetail");
		_GameObj = UnityEngine.Object.Instantiate(objResource) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = objResource.transform.localPosition;
		_GameObj.transform.localScale = objResource.transform.localScale;
		_GameObj.name = "PanelMarathonDetail";
		_GameObj.SetActive(false);

		_Instance = _GameObj.GetComponent<MarathonDetailPanel>();
	}

	public static void Destroy()
	{
		if (null == _GameObj)
		{
			return;
		}

		GameObject.Destroy(_GameObj);
	}

	private void Awake()
	{
		// The Base box is only a template, so it is hidden here, and Refresh keeps it while
		// deleting the rest.
		transform.FindChild("Titles/Base").gameObject.SetActive(false);

		// ボタンイベント
		main.SetButtonMessage(transform.FindChild("Button_Close/Background").gameObject, "OnButtonClose", gameObject);
	}

	private void OnDestroy()
	{
		_GameObj = null;
		_Instance = null;
	}

	private void OnEnable()
	{
		
	}


	private void OnDisable()
	{
		
	}
	
	public void Show()
	{
		this.Refresh();
	}
	
	public void Refresh()
	{
		GameObject[] children = Util.GetAllChild(transform.FindChild("Titles").gameObject);
		foreach (GameObject child in children) {
			if (child.name.Equals("Base")) {
				continue;
			}
			Destroy(child);
		}

		// The coroutine runs on the top panel because this panel can still be inactive when Show
		// is called, and Unity cannot start a coroutine on an inactive object.
		MarathonTopPanel.Instance.StartCoroutine(this.CoShow());
	}

	/// <summary>
	/// 見ている内容を動的に生成します（簡易実装）
	/// </summary>
	/// <returns>The show.</returns>
	public IEnumerator CoShow()
	{
		this.gameObject.SetActive(true);

		GameObject box = transform.FindChild("Titles/Base").gameObject;

		// Keys run from BOX1 to BOX20, and a missing or empty title skips that number. With titles
		// only for 1 and 3, the clones are Title:0001 and Title:0003.
		for (int i = 1; i <= 20; i++) {
			string title = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_DETAIL_BOX" + i + "_TITLE");
			if (null == title || title.Length <= 0) {
				continue;
			}

			string body = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_DETAIL_BOX" + i + "_BODY");
			string sub = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_DETAIL_BOX" + i + "_SUB");

			GameObject clone = UnityEngine.Object.Instantiate(box) as GameObject;
			clone.transform.parent = box.transform.parent;
			clone.transform.localPosition = box.transform.localPosition;
			clone.transform.localRotation = box.transform.localRotation;
			clone.transform.localScale = box.transform.localScale;
			clone.name = string.Format("Title:{0:D4}", i);

			main.SetLabelText("Label1", title, clone);
			main.SetLabelText("Label2", body, clone);
			main.SetLabelText("Label3", sub, clone);

			clone.SetActive(true);
			NGUITools.AddWidgetCollider(clone);
		}

		// Waiting one frame lets the deferred Destroy calls from Refresh finish, so Reposition
		// lays out only the new boxes. The scroll bar is then set back to its start.
		yield return 0;

		box.transform.parent.GetComponent<UITable>().Reposition();
		transform.FindChild("ScrollBar").GetComponent<UIScrollBar>().scrollValue = 0.0f;

		// The back button is registered only once the list is built.
		BackButtonController.SetTarget(this.gameObject, "OnButtonClose");
	}

	/// <summary>
	/// 閉じるボタンが押された時
	/// </summary>
	public void OnButtonClose()
	{
		BackButtonController.Remove();
		this.Hide();
	}
	
	/// <summary>
	/// パネルを隠す
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
