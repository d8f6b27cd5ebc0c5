/*
 * An explanation popup with three sections. Each section is a title root plus title, content and
 * sub labels, taken from the inspector lists at the same index, so every list needs at least three
 * entries. Setup fills the labels from quest master messages and hides empty ones. Show opens the
 * popup, lays out the table, resets scrolling, registers the back button and refits each section's
 * collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BraleTor
{
	public class ExtraStageFesExplain : MonoBehaviour
	{
		public List<GameObject> ListTitleRoot;
		public List<UILabel> ListLabelTitle;
		public List<UILabel> ListLabelContent;
		public List<UILabel> ListLabelSub;
		public UITable UITable;
		public UIDraggablePanel UIDraggablePanel;
		
		public IEnumerator Setup()
		{
			SetupTitle(0);
			SetupTitle(1);
			SetupTitle(2);
			yield break;
		}
		public void Show()
		{
			gameObject.SetActive(true);
			// The table is repositioned before the colliders are refitted, so the bounds measured
			// in ColliderSetup reflect the current layout.
			UITable.Reposition();
			UIDraggablePanel.SetDragAmount(0, 0, true);
			BackButtonController.SetTarget(gameObject, "OnButtonClose");
			this.UIDraggablePanel.gameObject.transform.localPosition = new Vector3(this.UIDraggablePanel.gameObject.transform.localPosition.x, 64.71004f, this.UIDraggablePanel.gameObject.transform.localPosition.z);
			
			ColliderSetup (0);
			ColliderSetup (1);
			ColliderSetup (2);
		}
		
		public void SetupTitle(int index)
		{
			// Message keys are 1-based: index 0 reads EXTRA_STAGE_FES_TITLE_1,
			// EXTRA_STAGE_FES_CONTENT_1 and EXTRA_STAGE_FES_SUB_1.
			ListLabelTitle[index].text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, string.Format("EXTRA_STAGE_FES_TITLE_{0}", index + 1));
			ListLabelContent[index].text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, string.Format("EXTRA_STAGE_FES_CONTENT_{0}", index + 1));
			ListLabelSub[index].text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, string.Format("EXTRA_STAGE_FES_SUB_{0}", index + 1));
			
			
			// Despite its name, this flag turns true if any of the three labels has text. The
			// section root is hidden only when all three are empty.
			bool isExistTitleLabel = false;
			
			if(ListLabelTitle[index].text == string.Empty)
			{
				ListLabelTitle[index].gameObject.SetActive(false);
			}
			else
			{
				ListLabelTitle[index].gameObject.SetActive(true);
				isExistTitleLabel = true;
			}
			
			if(ListLabelContent[index].text == string.Empty)
			{
				ListLabelContent[index].gameObject.SetActive(false);
			}
			else
			{
				ListLabelContent[index].gameObject.SetActive(true);
				isExistTitleLabel = true;
			}
			
			if(ListLabelSub[index].text == string.Empty)
			{
				ListLabelSub[index].gameObject.SetActive(false);
			}
			else
			{
				ListLabelSub[index].gameObject.SetActive(true);
				isExistTitleLabel = true;
			}
			
			ListTitleRoot[index].SetActive(isExistTitleLabel);
			
		}

		public void ColliderSetup (int index)
		{
			// The title root must carry a BoxCollider. It is resized to the bounds of the widgets
			// under the root, measured relative to the root, and this happens for hidden sections
			// too.
			GameObject obj = ListTitleRoot [index];
			BoxCollider colider = obj.GetComponent<BoxCollider>();
			Bounds rect = NGUIMath.CalculateRelativeWidgetBounds(obj.transform);
			colider.center = rect.center;
			colider.size = rect.size;
		}

		void OnButtonClose()
		{
			// Registered in Show as the back button target; closing also removes that
			// registration.
			gameObject.SetActive(false);
			BackButtonController.Remove();
		}
	}
}
