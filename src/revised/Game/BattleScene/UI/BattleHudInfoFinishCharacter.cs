/*
 * Shows the finishing character faces. Start hides the HUD, Setup fills up to three face holders
 * from one player's characters, Call shows the HUD, and IsBusy reports whether the main panel's
 * animation is still playing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
	public class BattleHudInfoFinishCharacter : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			MAIN,
			MAX,
		}

		public List<BattleHudPartsCharacterHolder> CharacterHolders;

		void Start()
		{
			SetEnable( false );
		}

		void Update()
		{

		}

		public void Setup( BattleInfoPlayer player )
		{
			// With no sub start index, the first three characters fill holders 0 to 2 in order and
			// unused holders are hidden. Otherwise holder 0 shows the first character, holder 1
			// shows the character at SubStartIndex, and holder 2 is hidden.
			if( player.SubStartIndex == BattleDefine.INVALID_ID )
			{
				for( int i = 0; 3 > i; ++i)
				{
					if( i < player.Characters.Count )
					{
						List<Texture2D> texture = BattleLoader.GetCharacterEventTexture( player.Characters[ i ].Cards[ 0 ].Card.characterID, 0 );
						CharacterHolders[ i ].CreateCharacterFace( texture[ 0 ], texture[ 1 ] );
						CharacterHolders[ i ].gameObject.SetActive( true );
					}
					else
					{
						CharacterHolders[ i ].gameObject.SetActive( false );
					}
				}
			}
			else
			{
				List<Texture2D> texture0 = BattleLoader.GetCharacterEventTexture( player.Characters[ 0 ].Cards[ 0 ].Card.characterID, 0 );
				CharacterHolders[ 0 ].CreateCharacterFace( texture0[ 0 ], texture0[ 1 ] );
				CharacterHolders[ 0 ].gameObject.SetActive( true );

				List<Texture2D> texture1 = BattleLoader.GetCharacterEventTexture( player.Characters[ player.SubStartIndex ].Cards[ 0 ].Card.characterID, 0 );
				CharacterHolders[ 1 ].CreateCharacterFace( texture1[ 0 ], texture1[ 1 ] );
				CharacterHolders[ 1 ].gameObject.SetActive( true );

				CharacterHolders[ 2 ].gameObject.SetActive( false );
			}
		}

		public void Call()
		{
			SetEnable( true );
		}

		public bool IsBusy()
		{
			return Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying;
		}
	}
}
