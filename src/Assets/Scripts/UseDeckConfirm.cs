/*
 * Fills a deck confirmation window per deck row with card face, character stand, assist slot,
 * character type, and an HP number and two HP bars derived from max HP and the first user's damage
 * in a battle result. Setup(deck, result) has to run first, because it builds the per-row flags
 * and battle player data that every later step reads. HpRecoverAnimeStart takes start damage from
 * a plane result and end damage from the stored result, draws the start state and shows the
 * window. Update then waits, interpolates the recovery bar and HP number, writes the end state and
 * shows Back again. Hide resets rows to the stored result and runs a one-shot callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Battle;
using static WebFunc;

class UseDeckConfirm : MonoBehaviour
{
	#region --- vpeBp[^ ---
	/// <summary>
	/// SerializeField covers only the next field, so only the animation length is editable in the
	/// Inspector; the 0.5 s wait before it stays fixed.
	/// </summary>
	[SerializeField]
	private	float	_HpRecoverAnimeTime	= 0.5f;
	private float	_HpRecoverAnimeWaite	= 0.5f;
	#endregion

	#region --- IuWFNg ---
	/// <summary>
	/// Local x-scale of an HP bar at full HP; bars scale linearly, so a rate of 0.4 gives 60.
	/// </summary>
	protected const float	HP_BAR_SCALE_X_MAX = 150f;

	protected Deck		_Deck;
	protected BattleInfo2.BattleResult		_Result;
	/// <summary>
	/// One flag per row from SetParameter: true when max HP minus the result's damage is above
	/// zero, false when no HP is left or the Team object is missing; it picks the colors and the
	/// rows that animate.
	/// </summary>
	protected List<bool>	_IsDead;

	/// <summary>
	/// Start damage, max HP and end damage per row, all indexed 0 to DECK_ROW_MAX-1 like _IsDead.
	/// </summary>
	protected List<int>	_PlaneDamages;
	protected List<int>	_PlaneSetHp;
	protected List<int>	_RecoveredDamages;

	/// <summary>
	/// Run once by Hide, then cleared.
	/// </summary>
	protected Action		_HideAction;
	protected float		_AnimeTransTime;
	protected float		_WaitTransTime;
	protected bool		_IsAnimePlay;

	protected MelbeRex.BattleInfoPlayer	_BattleInfoPlayer;
	#endregion

	#region --- MonoBehaviourbh ---
	private void Start()
	{
		UILabel	label;
		label = Util.FindAndGetComponent<UILabel>( gameObject, "Window/Frame/LabelTitle" );
		label.text = MasterDB.GetMessageVersusByCode( "DECK_CONFIRM" );

		label = Util.FindAndGetComponent<UILabel>( gameObject, "Window/Button_Back/label" );
		label.text = MasterDB.GetMessageButtonByCode( "BACK" );
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		if ( _IsAnimePlay ) {
			if ( _WaitTransTime < _HpRecoverAnimeWaite ) {
				_WaitTransTime += Time.deltaTime;
			} else {
				if ( _AnimeTransTime >= _HpRecoverAnimeTime ) {
					// Final
					_IsAnimePlay = false;
					// Writes the exact end values, since the last interpolated frame can stop
					// short of rate 1.
					SetAnimeParamFinal();

					GameObject	obj = Util.Find( gameObject, "Button_Back", false );
					if ( obj == null ) {
						return;
					}
					obj.SetActive( true );
				} else {
					// The rate is taken before this frame's delta is added, so the first frame
					// draws rate 0; a zero animation length skips interpolation and reaches the
					// final branch on the next frame.
					if ( _HpRecoverAnimeTime != 0 ) {
						float	rate = _AnimeTransTime / _HpRecoverAnimeTime;
						rate = ( rate > 1 ) ? 1 : rate;
						rate = ( rate < 0 ) ? 0 : rate;
						SetAnimeParam( rate );
					}

					_AnimeTransTime += Time.deltaTime;
				}
			}
		}
	}
	#endregion

	#region --- vCx[g ---
	/// <summary>
	/// Only the recovery bar and number move; the HP bar keeps its start width. Example: max 1000,
	/// start damage 600, end damage 200, rate 0.5 gives damage 600 + (int)(-400 * 0.5) = 400, HP
	/// 600, recovery scale 150 * 0.6 = 90.
	/// </summary>
	protected void SetAnimeParam( float rate )
	{
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			int	rowPos = n+1;

			CardInfo	CardInfo = _Deck.GetCardInfo( 1, rowPos, 1 );

			if ( CardInfo == null ) {
				continue;
			}
			if ( _IsDead[n] == false ) {
				continue;
			}

			int	setHp		= _PlaneSetHp[n];
			int	planeDamage	= _PlaneDamages[n];
			int	diffDamage	= _RecoveredDamages[n] - _PlaneDamages[n];

			int	damage		= planeDamage + (int)( diffDamage * rate );
			int	hpValue		= setHp - damage;

			if ( setHp != 0 ) {
				SetHpBarRecovery( rowPos, (float)hpValue / setHp );
			}

			SetHp( rowPos, hpValue.ToString() );
		}
	}
	/// <summary>
	/// End HP is max HP minus end damage, not clamped at zero as SetParameter's displayed value is.
	/// </summary>
	protected void SetAnimeParamFinal()
	{
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			if ( _IsDead[n] == false ) {
				continue;
			}

			int	rowPos = n+1;

			CardInfo	CardInfo = _Deck.GetCardInfo( 1, rowPos, 1 );

			if ( CardInfo == null ) {
				continue;
			}
			int	setHp	= _PlaneSetHp[n];
			int	hp		= _RecoveredDamages[n];
			int	hpValue	= setHp - hp;

			if ( setHp != 0 ) {
				SetHpBarRecovery( rowPos, (float)hpValue / setHp );
			}

			SetHp( rowPos, hpValue.ToString() );
		}
	}
	/// <summary>
	/// Sets both bars to the start HP so the recovery bar begins level with the HP bar and grows
	/// past it as damage falls. It reads _PlaneDamages, which needs a plane result given
	/// beforehand.
	/// </summary>
	protected void SetStartParam()
	{
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			if ( _IsDead[n] == false ) {
				continue;
			}

			int	rowPos = n+1;

			CardInfo	CardInfo = _Deck.GetCardInfo( 1, rowPos, 1 );

			if ( CardInfo == null ) {
				continue;
			}

			int	setHp	= _PlaneSetHp[n];
			int	planeDamage	= _PlaneDamages[n];
			int	hpValue		= setHp - planeDamage;

			if ( setHp != 0 ) {
				float	rate = (float)hpValue / setHp;
				SetHpBar( rowPos, rate );
				SetHpBarRecovery( rowPos, rate );
			}

			SetHp( rowPos, hpValue.ToString() );
		}
	}
	/// <summary>
	/// Redraws flagged rows from _Result, replacing the animated values; the returned flag is
	/// ignored, so _IsDead keeps its Setup values.
	/// </summary>
	protected void ResetParam()
	{
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			if ( _IsDead[n] == false ) {
				continue;
			}

			int	rowPos = n+1;

			CardInfo	CardInfo = _Deck.GetCardInfo( 1, rowPos, 1 );

			if ( CardInfo == null ) {
				continue;
			}

			SetParameter( CardInfo, 1, rowPos );
		}
	}
	/// <summary>
	/// Every row uses set 1 and priority 1; rows are 1-based while the lists are 0-based, and each
	/// row appends one flag.
	/// </summary>
	protected void Setup()
	{
		int	setId = 1;
		int	priority = 1;
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			int	rowPos = n+1;

			CardInfo	CardInfo = _Deck.GetCardInfo( setId, rowPos, priority );

			int	userCardId = _Deck.GetCardId( setId, rowPos, priority );

			SetCardfase( CardInfo, userCardId, rowPos );

			SetCharacterStand( CardInfo, rowPos );

			SetSupportInfo( CardInfo, setId, rowPos );

			bool	isDead = SetParameter( CardInfo, setId, rowPos );
			
			_IsDead.Add( isDead );
		}

		GameObject	backButton;
		// Makes the Back button background call Hide on this object, reusing an existing
		// messenger.
		backButton = gameObject.transform.Find("Window/Button_Back/Background").gameObject;

		var	messenger = backButton.GetComponent<UIButtonMessage>();
		if ( messenger == null ) {
			messenger = backButton.AddComponent<UIButtonMessage>();
		}

		messenger.target = gameObject;
		messenger.functionName = "Hide";
	}
	protected void SetCardfase( CardInfo cardinfo, int userCardId, int rowPos )
	{
		// Card objects are numbered from zero with two digits, so row 1 maps to Card_00, while
		// Team objects use the row itself, as in Team1.
		GameObject	card_obj = Util.Find( gameObject, string.Format("Card_{0:00}", rowPos-1), false );
		if ( card_obj == null ) {
			return;
		}
		if ( cardinfo == null ) {
			card_obj.SetActive(false);
			return;
		}
		card_obj.SetActive( true );
		main.SetCardFaceDirect( card_obj, cardinfo, true, null );

		main.DestroyDicardsFromCardFace( card_obj );

		main.SetLongTouchEvent( card_obj, "ShowUserCardDetail", card_obj ) ;

		DeckSelectCard	deckcard = card_obj.GetComponent<DeckSelectCard>();
		if ( deckcard == null ) {
			deckcard = card_obj.AddComponent<DeckSelectCard>();
		}
		deckcard.UserCardId = userCardId;
		deckcard.CardInfo = cardinfo;
	}
	protected void SetCharacterStand( CardInfo CardInfo, int rowPos )
	{
		GameObject	stand = Util.Find( gameObject , string.Format("Team{0}/CharaStand", rowPos), true );
		if ( stand != null ) {
			if ( CardInfo == null ) {
				stand.SetActive( false );
			} else {
				stand.SetActive( true );
				MascotCharaController	mascotcharacont = Util.AddComponentIfNotExist<MascotCharaController>( stand );
				mascotcharacont.SetAtlas( CardInfo );
			}
		}
	}

	protected void SetSupportInfo( CardInfo CardInfo, int setId, int rowPos )
	{
		GameObject	supportUI = Util.Find( gameObject, string.Format("Team{0}", rowPos), false );
		if ( supportUI == null ) {
			return;
		}
		supportUI = Util.Find( supportUI, "Assist", false );
		if ( supportUI == null ) {
			return;
		}
		if ( CardInfo == null ) {
			supportUI.SetActive( false );
			return;
		}

		var	select = supportUI.GetComponent<SupportSelectObject>();
		if ( select == null ) {
			select = supportUI.AddComponent<SupportSelectObject>();
		}
		select.SetDeckPos( 0, setId, rowPos );
	}

	/// <summary>
	/// Returns true when HP remains after the result's damage. Example: max 800, damage 900 shows
	/// 0, hides both bars and returns false; with no result the damage is 0.
	/// </summary>
	protected bool SetParameter( CardInfo CardInfo, int setId, int rowPos )
	{
		GameObject	team = Util.Find( gameObject, string.Format("Team{0}", rowPos), false );
		if ( team == null ) {
			return	false;
		}
		// The type label stays "-" unless the card, its character record and the type record are
		// all found.
		int characterType = -1;
		int characterID = -1;
		if ( CardInfo != null ) {
			MasterDB.CardCharacter	chara = MasterDB.GetCharacterById( (int)CardInfo.characterID );

			if ( chara != null ) {
				characterID = chara.character_type;
				MasterDB.CardCharacterName	charType = MasterDB.GetCharacterTypeById( chara.character_type );
				if ( charType != null ) {
					characterType = charType.chara_type;
				}
			}
		}
		GameObject	obj;
		UILabel		label;
		obj = Util.Find( team, "Type", true );
		if ( obj != null ) {
			label = obj.gameObject.GetComponent<UILabel>();
			if ( label != null ) {
				if ( characterType < 0 ) {
					label.text = "-";
				} else {
					label.text = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, string.Format("CHARA_TYPE_{0}", characterType));
				}
			}
		}

		// Max HP comes from the battle player data built in the public Setup, indexed by row minus
		// one.
		int	hpValue = ( CardInfo != null ) ? _BattleInfoPlayer.Characters[rowPos-1].MaxHp : 0;

		int	damage = 0;
		if ( _Result != null ) {
			damage = _Result.Users[0].Damage[rowPos-1];
		}

		int damageValue = hpValue - damage;
		// Only the displayed value is clamped; the return value uses the raw difference.
		damageValue = ( damageValue < 0 ) ? 0 : damageValue;

		obj = Util.Find( team, "NumHP", true );
		if ( obj != null ) {
			label = obj.gameObject.GetComponent<UILabel>();
			if ( label != null ) {
				if ( CardInfo == null ) {
					label.text = "-";
				} else {
					label.text = damageValue.ToString();
				}
			}
		}

		float	hpBarRate = 0.0f;
		if ( hpValue != 0 ) {
			hpBarRate = (float)damageValue / hpValue;
		}
		SetHpBar( rowPos, hpBarRate );
		SetHpBarRecovery( rowPos, hpBarRate );
		return	( ( hpValue - damage ) > 0 );
	}

	/// <summary>
	/// White for rows whose flag is true and gray otherwise, on both the card and its Team node.
	/// </summary>
	protected void SetColors( bool isWin, int rowPos )
	{
		GameObject	card = Util.Find( gameObject, string.Format("Card_{0:00}", rowPos-1), false );
		if ( card != null ) {
			UIInternalNode	intenalnode = card.GetComponent<UIInternalNode>();
			if ( intenalnode != null ) {
				if ( isWin ) {
					intenalnode.nodeColor = Color.white;
				} else {
					intenalnode.nodeColor = Color.gray;
				}
			}
		}

		GameObject	team = Util.Find( gameObject, string.Format("Team{0}", rowPos), false );
		if ( team != null ) {
			UIInternalNode	intenalnode = team.GetComponent<UIInternalNode>();
			if ( intenalnode != null ) {
				if ( isWin ) {
					intenalnode.nodeColor = Color.white;
				} else {
					intenalnode.nodeColor = Color.gray;
				}
			}
		}
	}
	/// <summary>
	/// A rate of exactly 0 hides the bar rather than scaling it to zero width; only x scale
	/// changes.
	/// </summary>
	protected void SetHpBar( int rowPos, float rate )
	{
		GameObject	team = Util.Find( gameObject , string.Format("Team{0}", rowPos), false );
		if ( team == null ) {
			return;
		}

		GameObject	obj;
		obj = Util.Find( team, "HPBar", true );
		if ( obj != null ) {
			if ( rate == 0.0f ) {
				obj.SetActive( false );
			} else {
				obj.SetActive( true );
				float	scaleX = HP_BAR_SCALE_X_MAX * rate;
				obj.transform.localScale = 
					new Vector3(
							scaleX,
							obj.transform.localScale.y,
							obj.transform.localScale.z
							);
			}
		}
	}
	protected void SetHp( int rowPos, string hp )
	{
		GameObject	team = Util.Find( gameObject, string.Format("Team{0}", rowPos), false );
		if ( team == null ) {
			return;
		}

		GameObject	obj;
		UILabel		label;
		obj = Util.Find( team, "NumHP", true );
		if ( obj != null ) {
			label = obj.GetComponent<UILabel>();
			if ( label != null ) {
				label.text = hp;
			}
		}
	}
	protected void SetHpBarRecovery( int rowPos, float rate )
	{
		GameObject	team = Util.Find( gameObject, string.Format("Team{0}", rowPos), false );
		if ( team == null ) {
			return;
		}

		GameObject	obj;
		obj = Util.Find( team, "HPBarRecovery", true );
		if ( obj != null ) {
			if ( rate == 0.0f ) {
				obj.SetActive( false );
			} else {
				obj.SetActive( true );
				float	scaleX = HP_BAR_SCALE_X_MAX * rate;
				obj.transform.localScale = 
					new Vector3(
							scaleX,
							obj.transform.localScale.y,
							obj.transform.localScale.z
							);
			}
		}
	}
	#endregion

	#region --- pu->v---
	/// <summary>
	/// Creates a fresh _IsDead before the rows append to it, so calling again does not mix old
	/// flags with new ones.
	/// </summary>
	public void Setup( Deck deck, BattleInfo2.BattleResult result )
	{
		_Deck = deck;
		_Result = result;
		_IsDead = new List<bool>();

		_BattleInfoPlayer = Sollavo.Lib.Battle.Util.MakeBattleInfoPlayer( _Deck );

		Setup();
	}
	/// <summary>
	/// Copies the first user's per-row damage as the animation start values.
	/// </summary>
	public void SetPlaneResult( BattleInfo2.BattleResult result )
	{
		_PlaneDamages = new List<int>();
		foreach ( int damage in result.Users[0].Damage ) {
			_PlaneDamages.Add( damage );
		}
	}
	/// <summary>
	/// Also sends the device back button to Hide while the window is shown.
	/// </summary>
	public void Show()
	{
		for ( int n=0; n<_IsDead.Count; n++ ) {
			SetColors(_IsDead[n], n+1);
		}

		gameObject.SetActive( true );

		BackButtonController.SetTarget( gameObject, "Hide" );
	}

	/// <summary>
	/// Resets before deactivating so the window holds result values afterwards; the callback is
	/// cleared after it runs, so it fires at most once.
	/// </summary>
	public void Hide()
	{
		BackButtonController.Remove();

		ResetParam();

		gameObject.SetActive( false );

		if ( _HideAction != null ) {
			_HideAction();
			_HideAction = null;
		}
	}

	/// <summary>
	/// Null arguments leave the plane damage and hide callback from an earlier call in place.
	/// </summary>
	public void HpRecoverAnimeStart( List<CharacterInfo> charaInfoList = null, Action hideAction = null, BattleInfo2.BattleResult planeResult = null )
	{
		if ( planeResult != null ) {
			SetPlaneResult( planeResult );
		}

		if ( hideAction != null ) {
			_HideAction = hideAction;
		}

		_PlaneSetHp	= new List<int>();
		_RecoveredDamages	= new List<int>();
		for ( int n = 0 ; n < Deck.DECK_ROW_MAX ; ++n ) {
			int	hpMax	= _BattleInfoPlayer.Characters[n].MaxHp;
			_PlaneSetHp.Add( hpMax );

			int	damege	= _Result.Users[0].Damage[n];
			_RecoveredDamages.Add( damege );
		}

		SetStartParam();
		Show();

		// Back stays hidden during the animation; if the object is absent the method returns
		// before the flags are set, so no animation runs.
		GameObject	obj = Util.Find( gameObject, "Button_Back", false );
		if ( obj == null ) {
			return;
		}
		obj.SetActive( false );

		_AnimeTransTime = 0.0f;
		_WaitTransTime = 0.0f;
		_IsAnimePlay	= true;
	}
	#endregion
}
