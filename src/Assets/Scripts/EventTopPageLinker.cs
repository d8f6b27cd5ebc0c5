/*
 * Shows or hides the "KiwamiEventTopLink" object under three quest menu panels, all together.
 * LinkUpdate runs LinkUpdateCoroutine on main.mainObj and does nothing when that object is null.
 * The coroutine switches all three links off and ends in its first step. Each setter does nothing
 * for a panel whose link object is not found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BraleTor.Event
{
	public class TopPageLinker
	{
		public static void LinkUpdate()
		{
			if(main.mainObj != null)
			{
				main.mainObj.StartCoroutine(LinkUpdateCoroutine());
			}
		}

		public static IEnumerator LinkUpdateCoroutine()
		{
			LinkOff();
			yield break;
		}

		public static void LinkOff()
		{
			SetLinkSelectMode(false);
			SetLinkSelectArea(false);
			SetLinkSelectStage(false);
		}

		public static void LinkOn()
		{
			SetLinkSelectMode(true);
			SetLinkSelectArea(true);
			SetLinkSelectStage(true);
		}

		private static void SetLinkSelectMode(bool active)
		{
			GameObject target = Util.Find(main.objectPanelMenu10Quest, "KiwamiEventTopLink", false); 
			if( target == null ) {
				return;
			}
			target.SetActive(active);
		}

		private static void SetLinkSelectArea(bool active) 
		{
			GameObject target = Util.Find(main.objectPanelMenu11Street, "KiwamiEventTopLink", false);
			if( target == null ) {
				return;
			}
			target.SetActive(active);
		}

		private static void SetLinkSelectStage(bool active)
		{
			GameObject target = Util.Find(main.objectPanelMenu12Area, "KiwamiEventTopLink", false); 
			if( target == null ) {
				return;
			}
			target.SetActive(active);
		}
	}
}
