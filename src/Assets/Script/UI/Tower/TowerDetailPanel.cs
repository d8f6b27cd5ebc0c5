/*
 * Shows a scrollable list of titled text boxes built from Tower messages. It is a single tracked
 * clone of a template, like the other tower panels. Show calls Refresh, which destroys the old
 * boxes and starts CoShow. CoShow activates the panel and clones the hidden Base box for each
 * message set. It then waits a frame, lays out the table, scrolls to the top and lets the back
 * button close the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerDetailPanel : MonoBehaviour
{
	private static GameObject _GameObj;
	public  static GameObject  GameObj  { get { return _GameObj; } }

	private static TowerDetailPanel _Instance;
	public  static TowerDetailPanel  Instance  { get { return _Instance; } }

	public static void Instantiate (GameObject parent)
	{
		if (_GameObj != null) {
			return;
		}

		// プレハブのオリジナルを探す
		GameObject origin = Util.Find ("UIRootTower", "Camera/Anchor(Menu)/PanelTowerDetail", true);
		_GameObj = UnityEngine.Object.Instantiate (origin) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = origin.transform.localPosition;
		_GameObj.transform.localScale = origin.transform.localScale;
		_GameObj.name = origin.name;
		_GameObj.SetActive (false);

		// スクリプトを取り出して起動引数に指定
		_Instance = _GameObj.GetComponent<TowerDetailPanel> ();
	}

	public static void Destroy ()
	{
		if (_GameObj == null) {
			return;
		}
		Destroy (_GameObj);
	}


	// Use this for initialization
	void Awake ()
	{
		// Base serves only as the template for cloning, so it stays hidden.
		transform.FindChild("Titles/Base").gameObject.SetActive(false);
		main.SetButtonMessage(transform.FindChild ("Button_Close/Background").gameObject, "OnButtonClose", this.gameObject);

	}

	void OnDestroy ()
	{
		_GameObj = null;
		_Instance = null;
	}

	void OnEnable ()
	{
	}
	void OnDisable ()
	{
	}

	/// <summary>Shows this instance.</summary>
	public void Show ()
	{
		Refresh ();
	}

	// 表示更新
	public void Refresh ()
	{
		GameObject[] l = Util.GetAllChild (transform.FindChild("Titles").gameObject);
		foreach (var obj in l) {
			// Base is kept so that CoShow can clone it again.
			if (obj.name.Equals ("Base")) {
				continue;
			}
			Destroy (obj);
		}
		// The coroutine runs on TowerTopPanel.Instance because this panel may still be inactive,
		// and Unity cannot start a coroutine on an inactive object.
		TowerTopPanel.Instance.StartCoroutine (CoShow ());
	}

	public IEnumerator CoShow()
	{
		gameObject.SetActive (true);
		// ベースの取得
		GameObject box = transform.FindChild("Titles/Base").gameObject;
		for (int i = 1; i <= 20; i++)
		{
			string title = MasterMessage.GetMessage( MasterMessage.Situation.Tower, "TOP_DETAIL_BOX" + i + "_TITLE" );
			// Boxes without a title are skipped; if only box 3 has one, a single clone named
			// Title:0003 is made.
			if( title == null || title.Length <= 0 )  continue;
			string body = MasterMessage.GetMessage( MasterMessage.Situation.Tower, "TOP_DETAIL_BOX" + i + "_BODY" );
			string sub = MasterMessage.GetMessage( MasterMessage.Situation.Tower, "TOP_DETAIL_BOX" + i + "_SUB" );

			GameObject clone = UnityEngine.Object.Instantiate (box) as GameObject;
			clone.transform.parent = box.transform.parent;
			clone.transform.localPosition = box.transform.localPosition;
			clone.transform.localRotation = box.transform.localRotation;
			clone.transform.localScale = box.transform.localScale;
			clone.name = String.Format ("Title:{0:D4}", i);

			// コンテンツの作成
			main.SetLabelText ("Label1", title, clone);	// タイトル
			main.SetLabelText ("Label2", body, clone);	// 本文
			main.SetLabelText ("Label3", sub, clone);	// 説明

			clone.SetActive (true);

			// コライダーの設定
			NGUITools.AddWidgetCollider( clone );
		}

		// The wait also lets the Destroy calls from Refresh finish, since Unity defers them to the
		// end of the frame, so Reposition sees only the new boxes.
		yield return 0;

		// 文字列のサイズ設定後にテーブル整列
		box.transform.parent.GetComponent<UITable>().Reposition();

		// スクロールバーの初期化
		gameObject.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>().scrollValue = 0.0f;

		BackButtonController.SetTarget(this.gameObject, "OnButtonClose");

	}

	/// <summary>Closes this instance.</summary>
	public void OnButtonClose ()
	{
		// Unregisters the back button target that CoShow set.
		BackButtonController.Remove();
		Hide ();
	}

	/// <summary>Hides this instance.</summary>
	public void Hide ()
	{
		gameObject.SetActive (false);
	}
}
