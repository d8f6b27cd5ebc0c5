/*
 * Shows a post-skill resume overlay: Call enables it, Update disables it whenever the main panel's
 * animation is not playing, and IsBusy reports whether that animation is running.
 */
using UnityEngine;

namespace MelbeRex
{
	public class BattleHudPostSkillTimeResume : BattleHudBase
	{
		// パネルパーツ
		private enum PANEL_LABEL
		{
			MAIN = 0,			// アニメ

			MAX,
		}
		
		void Start()
		{
			SetEnable( false );
		}
		
		void Update()
		{
			if( Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying == false )
			{
				SetEnable( false );
			}
		}
		
		public void Setup()
		{
			SetEnable( false );
		}
		
		public void Call(  )
		{
			SetEnable( true );
		}
		
		public bool IsBusy()
		{
			return Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying;
		}
	}
}
