/*
 * Shows the turn-start cards. Call puts the first card of each of the first two players' current
 * characters on the matching holder and shows the HUD, and IsBusy reports whether the main panel's
 * animation is playing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelbeRex
{
	public class BattleHudInfoTurnStartCard : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			MAIN,
			MAX,
		}

		public List<BattleHudPartsLongCardHolder>	CardHolders;

		void Start()
		{
			SetEnable( false );
		}

		void Update()
		{

		}

		public void Setup()
		{

		}

		public void Call( List<BattleInfoPlayer> players )
		{
			for( int i = 0; 2 > i; ++i )
			{
				Texture2D texture = BattleLoader.GetLongCardTexture( players[ i ].CurrentCharacter.Cards[ 0 ].Card );
				CardHolders[ i ].CreateCardFace(texture);
			}

			SetEnable( true );
		}

		public bool IsBusy()
		{
			return Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying;
		}
	}
}
