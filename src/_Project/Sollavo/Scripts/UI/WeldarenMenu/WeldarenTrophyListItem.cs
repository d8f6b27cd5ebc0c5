/*
 * Fills one content row of the trophy list. It counts the achievements whose Bit is set against
 * the total, and shows a receive notice when any achievement has GetPresent. It also wires the
 * row's button to call back into the menu with its ContentInfo. ContentInfo must be set before
 * UpdateView runs.
 */
using Weldaren.Data;
using UnityEngine;

namespace Weldaren
{
	public class WeldarenTrophyListItem : MonoBehaviour
	{
		public WeldarenContentInfo ContentInfo;

		private WeldarenMenu _WeldarenMenu;

		public void UpdateView(WeldarenMenu weldarenMenu)
		{
			if (ContentInfo == null) {
				DebugTool.LogError ("コンテンツ情報が設定されていない、ありえない");
				return;
			}

			_WeldarenMenu = weldarenMenu;

			bool presentFlag = false;

			int maxCount = 0;
			int clearCount = 0;

			// Example: five achievements with Bit set on two give a clearCount of 2 and a maxCount
			// of 5, shown as 2/5.
			maxCount = ContentInfo.AchievementList.Count;

			foreach (WeldarenAchievementInfo info in ContentInfo.AchievementList) {
				if (info.Bit) {
					clearCount++;
				}
				if(info.GetPresent){
					presentFlag = true;
				}
			}

			UnityEngine.GameObject obj = Util.Find (base.gameObject, "LabelTitle", true);
			obj.SetActive (true); 
			Util.GetComponent<UILabel> (obj, true).text = ContentInfo.ContentFullname;

			obj = Util.Find (base.gameObject, "LabelReceive", true);
			if (presentFlag) {
				obj.SetActive(true);
				Util.GetComponent<UILabel>(obj, true).text =  MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_LIST_ANNOUNCE");
			} else {
				obj.SetActive(false);
			} 

			obj = Util.Find (base.gameObject, "LabelSituation", true);
			obj.SetActive (true); 
			Util.GetComponent<UILabel> (obj, true).text =  MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_LIST_SITUATION_LABEL");

			obj = Util.Find (base.gameObject, "NumSituation", true);
			obj.SetActive (true); 
			Util.GetComponent<UILabel> (obj, true).text = string.Format ("{0}/{1}", clearCount, maxCount);

			obj = Util.Find (base.gameObject, "Btn", true);
			obj.SetActive (true); 
			Util.FindAndGetComponent<UILabel> (obj, "Label").text =  MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_LIST_BUTTON");

			// The handler reads ContentInfo at click time, and assigning onClick replaces any
			// earlier handler on the reused listener.
			var listener = Util.AddComponentIfNotExist<UIEventListener> (obj);
			listener.onClick = (UnityEngine.GameObject p) => {
				_WeldarenMenu.OnButtonCaptrophyItem(ContentInfo);
			};


		}
	}
}
