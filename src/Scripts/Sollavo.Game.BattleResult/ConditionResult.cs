/*
 * Shows the quest-clear dialog that lists an area's conditions, with a check on the ones already
 * cleared. Instance loads the panel prefab under the dialog camera, keeps it hidden and adds this
 * component. Play fills the panel and shows it. The back button calls OnButtonConfirm, which hides
 * the panel, runs the close callback and destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sollavo.Game.BattleResult
{
	/// <summary>
	/// クエストクリア時の攻略条件の達成状況
	/// </summary>
	public class ConditionResult : MonoBehaviour
	{
		/// <summary>
		/// 生成メソッド
		/// </summary>
		public static ConditionResult Instance()
		{
			var prefab = Util.ResourceLoad<GameObject>("Prefab/BattleResult/Panel(Menu91ConditionResult)");
			var camera = Util.FindActive("DialogCamera", true);
			// If no active DialogCamera is found, main.objectDialogCamera is used instead.
			if (camera == null)
			{
				camera = main.objectDialogCamera;
			}
			var obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = camera.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0, 0, 50f);
			obj.SetActive(false);

			return obj.AddComponent<ConditionResult>();
		}

		/// <summary>
		/// エリアの攻略条件を、達成済みのものにチェックを付けて表示する
		/// </summary>
		public void Play(List<MasterDBQuestCondition.QuestCondtion> conditions, Action closeAction)
		{
			_CloseAction = closeAction;
			main.SetLabelText("LabelTitle", MasterMessage.GetMessage(MasterMessage.Situation.Quest, "STAGE_INFO_CONDITION"), gameObject);
			main.SetButtonMessage(Util.Find(gameObject, "Button_Back/Background", true), "OnButtonConfirm", gameObject);

			GameObject itemBase = Util.Find(gameObject, "ConditionInfo", true);
			for (int i = 0; i < conditions.Count; i++)
			{
				var condition = conditions[i];
				List<int> cleared = BraleTor.PlayStatusManager.GetAreaConditionStatus(condition.quest_id, condition.area_number);
				// Each condition gets a copy of the ConditionInfo template placed under the same
				// parent. The template itself is hidden after the loop.
				GameObject item = Util.Instantiate<GameObject>(itemBase);
				item.transform.parent = itemBase.transform.parent;
				item.transform.localScale = itemBase.transform.localScale;
				item.transform.localPosition = itemBase.transform.localPosition;
				// Names are zero-padded by index, so index 3 gives condition_00003.
				item.name = string.Format("condition_{0:00000}", i);
				main.SetLabelText("Label", MelbeRex.BattleInfoCondition.getConditionDetail(condition), item);
				// The check is on only when the play status returns a list containing this
				// condition_id; a null list leaves the box unchecked.
				Util.Find(item, "CheckBox/ON", true).SetActive(cleared != null && cleared.Contains(condition.condition_id));
				item.SetActive(true);
			}
			itemBase.SetActive(false);
			// repositionNow asks the table to lay out the newly added rows.
			Util.GetComponent<UITable>(itemBase.transform.parent.gameObject, true).repositionNow = true;

			AudioToolkitRequest.PlaySE("se_sucs_syokaku");
			gameObject.SetActive(true);
		}

		/// <summary>
		/// 枠外ボタンをクリックした時の処理
		/// </summary>
		private void OnButtonConfirm()
		{
			gameObject.SetActive(false);
			// The callback runs before Destroy, while the panel still exists but is hidden.
			if (_CloseAction != null) _CloseAction();
			Destroy(gameObject);
		}

		private Action _CloseAction;
	}
}
