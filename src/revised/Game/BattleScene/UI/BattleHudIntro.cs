/*
 * Runs the battle intro. A Setup overload prepares names, character faces, the optional stage
 * message and the enemy card-count badge behind a blackout; Call lifts the blackout and reveals
 * the panels; and a countdown decides when the intro is done. The single-team overload uses the
 * standard left character panel, while the other fills a two-character left panel with the lead
 * and the first sub character. Callers poll IsBusy until the countdown reaches zero, then call End
 * to hide the HUD.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelbeRex
{
	public class BattleHudIntro : BattleHudBase
	{
		/// <summary>
		/// Values index Panel and must follow its order.
		/// </summary>
		private enum PANEL_LABEL
		{
			BG,
			DECK_MAIN_L,
			DECK_MAIN_R,
			CHARACTER_L,
			CHARACTER_R,
			CHARACTER_LW,
			BLACKOUT,
			STAGE_EFFECT_MESSAGE,
			MAX,
		}

		/// <summary>
		/// Intro length in seconds; turbo auto mode uses the longer value.
		/// </summary>
		private static readonly float 	END_TIME			= 3;
		private static readonly float 	END_TIME_FOR_TURBO	= 4.5f;

		public UILabel	NameL = null;
		public UILabel	NameR= null;
		public UILabel	NameLSub = null;

		public List<BattleHudPartsCharacterHolder>	CharactersL = null;
		public List<BattleHudPartsCharacterHolder>	CharactersR = null;
		public List<BattleHudPartsCharacterHolder>	CharactersLDouble = null;

		public UILabel StageEffectMessage = null;
		public UISprite Attrubute3Card = null;
		public UISprite Attrubute1Card = null;
	
		
		/// <summary>
		/// Set by whichever Setup overload ran last and read by Call to choose the single or double
		/// left panel.
		/// </summary>
		bool						_DoubleTeam = false;
		float						_Timer = 0;
		bool						_StageEffectMessageDraw = false;

		void Start()
		{

		}

		void Update()
		{
			// The clamp's upper bound follows the current mode, so leaving turbo mid-intro trims a
			// remaining 4.5 s countdown to at most 3 s. Clamping at 0 makes the timer land exactly
			// on zero, which IsBusy relies on.
			if( BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.TURBO ){
				_Timer = Mathf.Clamp( _Timer - Time.deltaTime, 0, END_TIME_FOR_TURBO );
			}else{
				_Timer = Mathf.Clamp( _Timer - Time.deltaTime, 0, END_TIME );
			}
		}

		public void Setup( List<BattleInfoPlayer> players, string player_name, string enemy_name, string stage_effect_message )
		{
			// 黒塗り状態で初期化
			Panel[ ( int )PANEL_LABEL.BLACKOUT ].gameObject.SetActive( true );

			// Content panels start hidden, so nothing but the blackout shows until Call.
			Panel[ ( int )PANEL_LABEL.BG ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.DECK_MAIN_L ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.DECK_MAIN_R ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_L ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_R ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_LW ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.STAGE_EFFECT_MESSAGE ].gameObject.SetActive( false );
			
			NameL.text = player_name;
			NameR.text = enemy_name;
			NameLSub.text = string.Empty;
			StageEffectMessage.text = stage_effect_message;

			// Both players need at least one character; the left face is requested with 0 as the
			// second argument and the right face with 1.
			List<Texture2D> texture0L = BattleLoader.GetCharacterEventTexture(  ( CharacterType )players[ 0 ].Characters[ 0 ].Character.characterType, 0 );
			CharactersL[ 0 ].CreateCharacterFace( texture0L[ 0 ], texture0L[ 1 ] );

			List<Texture2D> texture0R = BattleLoader.GetCharacterEventTexture(  ( CharacterType )players[ 1 ].Characters[ 0 ].Character.characterType, 1 );
			CharactersR[ 0 ].CreateCharacterFace( texture0R[ 0 ], texture0R[ 1 ] );

			_DoubleTeam = false;
			
			// Call shows the stage message panel only for a non-null, non-empty message.
			if(string.IsNullOrEmpty(stage_effect_message))
			{
				_StageEffectMessageDraw=false;
			}else
			{
				_StageEffectMessageDraw=true;
			}

			// An enemy with exactly one character gets the one-card badge; any other count gets
			// the three-card badge.
			if(players[1].Characters.Count == 1){
				Attrubute1Card.gameObject.SetActive(true);
			}else{
				Attrubute3Card.gameObject.SetActive(true);
			}
		}

		public void Setup( List<BattleInfoPlayer> players, string player_name, string player_sub_name, string enemy_name, string stage_effect_message )
		{
			// 黒塗り状態で初期化
			Panel[ ( int )PANEL_LABEL.BLACKOUT ].gameObject.SetActive( true );
			
			Panel[ ( int )PANEL_LABEL.BG ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.DECK_MAIN_L ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.DECK_MAIN_R ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_L ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_R ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.CHARACTER_LW ].gameObject.SetActive( false );
			Panel[ ( int )PANEL_LABEL.STAGE_EFFECT_MESSAGE ].gameObject.SetActive( false );
			
			NameL.text = player_name;
			NameR.text = enemy_name;
			NameLSub.text = player_sub_name;
			StageEffectMessage.text = stage_effect_message;
	
			List<Texture2D> texture0L = BattleLoader.GetCharacterEventTexture(  ( CharacterType )players[ 0 ].Characters[ 0 ].Character.characterType, 0 );
			CharactersLDouble[ 0 ].CreateCharacterFace( texture0L[ 0 ], texture0L[ 1 ] );

			// Holder 1 takes the first character flagged IsSub; if none is flagged, it keeps
			// whatever face it already had.
			for(int i=0;i<players[0].Characters.Count;++i){
				if(players[0].Characters[i].IsSub){
					List<Texture2D> texture1L = BattleLoader.GetCharacterEventTexture(  ( CharacterType )players[ 0 ].Characters[ i ].Character.characterType, 0 );
					CharactersLDouble[ 1 ].CreateCharacterFace( texture1L[ 0 ], texture1L[ 1 ] );
					break;
				}
			}
			List<Texture2D> texture0R = BattleLoader.GetCharacterEventTexture(  ( CharacterType )players[ 1 ].Characters[ 0 ].Character.characterType, 1 );
			CharactersR[ 0 ].CreateCharacterFace( texture0R[ 0 ], texture0R[ 1 ] );

			_DoubleTeam = true;
			if(string.IsNullOrEmpty(stage_effect_message)){
				_StageEffectMessageDraw=false;
			}else{
				_StageEffectMessageDraw=true;
			}

			if(players[1].Characters.Count == 1){
				Attrubute1Card.gameObject.SetActive(true);
			}else{
				Attrubute3Card.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Turbo mode starts the countdown at 4.5 s, otherwise at 3 s.
		/// </summary>
		public void Call()
		{
			_Timer = END_TIME;
			if( BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.TURBO ){
				_Timer = END_TIME_FOR_TURBO;
			}else{
				_Timer = END_TIME;
			}
			Panel[ ( int )PANEL_LABEL.BG ].gameObject.SetActive( true );

			Panel[ ( int )PANEL_LABEL.DECK_MAIN_L ].gameObject.SetActive( true );
			Panel[ ( int )PANEL_LABEL.DECK_MAIN_R ].gameObject.SetActive( true );
			
			Panel[ ( int )PANEL_LABEL.BLACKOUT ].gameObject.SetActive( false );
			// The right character panel is shown in both cases; only the left panel depends on the
			// team type.
			if(_DoubleTeam){
				Panel[ ( int )PANEL_LABEL.CHARACTER_LW ].gameObject.SetActive( true );
				Panel[ ( int )PANEL_LABEL.CHARACTER_R ].gameObject.SetActive( true );
			}else{
				Panel[ ( int )PANEL_LABEL.CHARACTER_L ].gameObject.SetActive( true );
				Panel[ ( int )PANEL_LABEL.CHARACTER_R ].gameObject.SetActive( true );
			}
			
			Panel[ ( int )PANEL_LABEL.STAGE_EFFECT_MESSAGE ].gameObject.SetActive( _StageEffectMessageDraw );
		}

		/// <summary>
		/// True until Update has counted the timer down to exactly zero; before the first Call the
		/// timer is 0, so this reports idle.
		/// </summary>
		public bool IsBusy()
		{
			if(_Timer!=0)
			{
				return true;
			}else{
				return false;
			}
		}

		public void End()
		{
			SetEnable(false);
		}
	}
}
