/*
 * Shows the tower rewards for a game event, requested through the web API. The panel is a single
 * tracked clone of a template. Show stores the event and calls Refresh, which clears old rows and
 * starts CoGetTowerRewardList on TowerTopPanel.Instance. That coroutine sends the request and
 * waits for the reply. On failure it shows an error dialog and hides; on success it runs CoShow,
 * which adds one row per reward, activates the panel and lays out the table. Disabling the panel
 * destroys the rows, so each showing rebuilds them.
 */
using Sollavo.Lib.Web.Api.Tower;
using Object = System.Object;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class TowerRewardPanel : MonoBehaviour
	{
		private static GameObject _GameObj;
		public  static GameObject  GameObj  { get { return _GameObj; } }
		
		private static TowerRewardPanel _Instance;
		public  static TowerRewardPanel  Instance  { get { return _Instance; } }

		private MasterDBGameEvent.Row _GameEvent;
		
		public static void Instantiate (GameObject parent)
		{
			if (_GameObj != null) {
				return;
			}
			
			// プレハブのオリジナルを探す
			GameObject origin = Util.Find ("UIRootTower", "Camera/Anchor(Menu)/PanelTowerReward", true);
			_GameObj = UnityEngine.Object.Instantiate (origin) as GameObject;
			_GameObj.transform.parent = parent.transform;
			_GameObj.transform.localPosition = origin.transform.localPosition;
			_GameObj.transform.localScale = origin.transform.localScale;
			_GameObj.name = origin.name;
			_GameObj.SetActive (false);
			
			// スクリプトを取り出して起動引数に指定
			_Instance = _GameObj.GetComponent<TowerRewardPanel> ();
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
			// ItemBase is the row template; it stays hidden and is only cloned.
			transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject.SetActive(false);
			main.SetButtonMessage(transform.FindChild ("ButtonPanel/Button_Back/Background").gameObject, "OnButtonClose", this.gameObject);

			// テキスト設定
			main.SetLabelText("BG/messageTitle", MasterMessage.GetMessage( MasterMessage.Situation.Tower, "REWARD_TITLE" ), this.gameObject);
			main.SetLabelText("ListRoot/Label", MasterMessage.GetMessage( MasterMessage.Situation.Tower, "REWARD_CAUTION" ), this.gameObject);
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
			// Hiding the panel therefore also drops its rows.
			RemoveAllItems();
		}

		/// <summary>Shows this instance.</summary>
		public void Show (MasterDBGameEvent.Row gameEvent)
		{
			_GameEvent = gameEvent;
			Refresh ();
		}

		/// <summary>イベントアイテム以外を削除</summary>
		public void RemoveAllItems()
		{
			// Destroys every child of the table except the ItemBase template.
			GameObject[] l = Util.GetAllChild (transform.FindChild("ListRoot/Panel/UITable").gameObject);
			foreach (var obj in l) {
				if (obj.name.Equals ("ItemBase")) {
					continue;
				}
				Destroy (obj);
			}
		}

		/// <summary>表示更新</summary>
		public void Refresh ()
		{
			RemoveAllItems();
			TowerTopPanel.Instance.StartCoroutine (CoGetTowerRewardList ());
		}
		private IEnumerator CoGetTowerRewardList ()
		{
			Request.TowerRewardList( _GameEvent );
			// Yields one frame at a time for as long as WaitCheck reports the request as pending.
			while( WebUtil.WaitCheck( true ) ){
				yield return 0;
			}

			int code = WebUtil.ResponseData( Response.GetTowerRewardList );
			// Any nonzero code counts as an error: the wait panel is removed, the dialog stays
			// until dismissed, and then the panel hides without listing anything.
			if (code != 0 ) {
				// Error
				WebUtil.SetWaitPanel (false);
				main.SetErrorDialog (code);
				while (main.ErrorDialogState) {
					yield return 0;
				}
				Hide();
				yield break;
			}
			// 正常処理
			// 報酬情報をパネルに反映
			yield return TowerTopPanel.Instance.StartCoroutine (CoShow ());
			// The wait panel goes away only after CoShow has finished.
			WebUtil.SetWaitPanel (false);
		}
		
		private IEnumerator CoShow()
		{
			int count = 0;
			foreach (var reward in Response.towerRewards.Rewards)
			{
				// Rows are numbered from 1, so the third reward becomes Item:0003.
				int c = ++count;
				SetRewardItem(reward, c);
			}
			// One frame passes before the panel is shown and the table repositioned.
			yield return 0;

			gameObject.SetActive (true);
			
			transform.FindChild("ListRoot/Panel/UITable").GetComponent<UITable>().Reposition();
			BackButtonController.SetTarget(this.gameObject, "OnButtonClose");
		}
		
		private void SetRewardItem(TowerReward reward, int count)
		{
			// ベースの取得
			GameObject box = transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject;
			
			GameObject clone = UnityEngine.Object.Instantiate (box) as GameObject;
			clone.transform.parent = box.transform.parent;
			clone.transform.localPosition = box.transform.localPosition;
			clone.transform.localRotation = box.transform.localRotation;
			clone.transform.localScale = box.transform.localScale;
			clone.name = String.Format ("Item:{0:D4}", count);
			main.SetLabelText ("ItemTitleLabel", reward.AreaName, clone);
			main.SetLabelText ("Reward/Label", reward.Reward.makeRewardSimpleText(), clone);
			// The clear icon shows only for rewards that have been achieved.
			clone.transform.FindChild("IconClear").gameObject.SetActive(reward.IsAchieved);
			
			clone.SetActive (true);
		}
		
		/// <summary>Closes this instance.</summary>
		public void OnButtonClose ()
		{
			BackButtonController.Remove();
			Hide ();
		}
		
		/// <summary>Hides this instance.</summary>
		public void Hide ()
		{
			gameObject.SetActive (false);
		}
	}
