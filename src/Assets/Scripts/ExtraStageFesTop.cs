/*
 * Shows the festival icon only while at least one open, showable EXTRA_STAGE game event exists,
 * and prepares the explanation popup. Setup waits for the popup's own Setup through main.mainObj.
 * An unset inspector reference is logged and that part is skipped. OnButtonShowExpain is reached
 * by message name.
 */
using UnityEngine;
using System.Collections;

namespace BraleTor
{
	public class ExtraStageFesTop : MonoBehaviour
	{
		public GameObject FesIcon;
		public BraleTor.ExtraStageFesExplain FesExplainPopupRoot;
		
		public IEnumerator Setup()
		{
			if(FesIcon == null)
			{
				DebugTool.LogError("大乱入祭アイコンが設定されていませんので確認してください。[ FesIcon ]");
			}
			else
			{
				// A count of 0 hides the icon.
				bool isShow = 0 < MasterDBGameEvent.GetOpenShowEventsByGameEventType(GameEventType.EXTRA_STAGE).Count;
				FesIcon.SetActive(isShow);
			}

			if(FesExplainPopupRoot == null)
			{
				DebugTool.LogError("大乱入祭説明ポップアップが設定されていませんので確認してください。[ FesExplainPopupRoot ]");
			}
			else
			{
				yield return main.mainObj.StartCoroutine(FesExplainPopupRoot.Setup());
			}
		}
		
		public void Hide()
		{
			if(FesIcon == null)
			{
				DebugTool.LogError("大乱入祭アイコンが設定されていませんので確認してください。[ FesIcon ]");
			}
			else
			{
				FesIcon.SetActive(false);
			}
		}
		
		/// <summary>説明画面を表示</summary>
		void OnButtonShowExpain()
		{
			if(FesExplainPopupRoot == null)
			{
				DebugTool.LogError("大乱入祭説明ポップアップが設定されていませんので確認してください。[ FesExplainPopupRoot ]");
			}
			else
			{
				FesExplainPopupRoot.Show();
			}
		}
	}
}
