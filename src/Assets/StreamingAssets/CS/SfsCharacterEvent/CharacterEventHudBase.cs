/*
 * Base component for the skit HUDs. It holds an identifier tag and a set of panels, and SetEnable
 * shows or hides every panel's game object together.
 */
using System.Collections.Generic;
using UnityEngine;
using DataTable;

namespace SfsCharacterEvent
{
	[AddComponentMenu("NGUI/SfsCharacterEvent/Hud/HudBase")]
	public class CharacterEventHudBase : MonoBehaviour
	{
		public string			HudIdentifier;	// 識別タグ(アニメ再生の整理上の問題)
		public List<UIPanel>	Panel;

		public void SetEnable( bool visible )
		{
			foreach( UIPanel p in Panel ){
				p.gameObject.SetActive( visible );
			}
		}
	}
}
