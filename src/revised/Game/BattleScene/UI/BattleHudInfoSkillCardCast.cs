/*
 * Shows a long card when a skill is cast. Call loads the card texture, builds a voice label from
 * the character ID, and starts a 1.5 s countdown; Update hides the HUD once the main panel's
 * animation stops.
 */
using System;
using UnityEngine;

namespace MelbeRex
{
	public class BattleHudInfoSkillCardCast : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			MAIN,
			MAX,
		}

		private static readonly float	VOICE_REQUEST_TIME		= 1.5f;

		public BattleHudPartsLongCardHolder	CardHolder;

		private string _VoiceAudioLabel					= null;
		private float  _VoiceRequestTimer				= 0;
		
		void Start()
		{
			SetEnable( false );
		}

		void Update()
		{
			if(_VoiceRequestTimer!=0){
				_VoiceRequestTimer = Mathf.Clamp( _VoiceRequestTimer - Time.deltaTime, 0, VOICE_REQUEST_TIME );
				if(_VoiceRequestTimer==0){
				}
			}

			if( !Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying )
			{
				SetEnable( false );
			}
		}

		public void Setup()
		{

		}

		public void Call( CardInfo card )
		{
			Texture2D texture = BattleLoader.GetLongCardTexture( card );
			CardHolder.CreateCardFace(texture);
			// The ID's string form must have at least four characters or Substring throws; the
			// remainder is lowercased and placed between the vo_ prefix and the _501 suffix.
			_VoiceAudioLabel = "vo_"+card.characterID.ToString().Substring(4).ToLower()+"_501";
			_VoiceRequestTimer=VOICE_REQUEST_TIME;
			SetEnable( true );
		}

		public bool IsBusy()
		{
			return Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying;
		}
	}
}
