/*
 * Displays a per-hit damage number that shakes and then fades. UpdateDamageCount stores the hit
 * (side, amount, percentage bonus, critical flag), restarts the shake and fade timers and plays a
 * sound. Update then redraws every frame from that stored state: it picks one of five number
 * panels by amount, writes up to six digits into that tier's sprite selectors, and shows an
 * optional percentage badge. Setup hides all panels at start, and Reset clears the stored hit so
 * that Update hides everything again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelbeRex
{
	public class BattleHudInfoDamageCount : BattleHudBase
	{
		public enum ELEMENT_EFFECT
		{
			NONE,
			ADVANTAGE,
			DISADVANTAGE,
		}
		
		/// <summary>
		/// Values are used as indices into Panel, so their order must match the panel order; NUM1
		/// to NUM5 are the five damage tiers and BC holds the percentage badge.
		/// </summary>
		private enum PANEL_LABEL
		{
			NUM1,
			NUM2,
			NUM3,
			NUM4,
			NUM5,
			BC,
			MAX,
		}

        public UnityEngine.GameObject RootNode;

		/// <summary>
		/// Digit selectors for each tier panel, where index 0 is the ones digit; each list needs at
		/// least six entries because Update writes indices 0 to 5.
		/// </summary>
		public List<BattleHudPartsSpriteSelector>		Numbers1;
		public List<BattleHudPartsSpriteSelector>		Numbers2;
		public List<BattleHudPartsSpriteSelector>		Numbers3;
		public List<BattleHudPartsSpriteSelector>		Numbers4;
		public List<BattleHudPartsSpriteSelector>		Numbers5;
		public List<List<BattleHudPartsSpriteSelector>>	Numbers;

		/// <summary>
		/// Six badge variants, one for each percentage band chosen in Update; BcText needs the same
		/// six entries.
		/// </summary>
		public List<UISprite>	BcNumbers;
		public List<UILabel>	BcText;

		private static readonly float PLAYER_POSITION_X		= +80f;
		private static readonly float ENEMY_POSITION_X		= +550f;
		private static readonly float ENEMY_POSITION_SUB_X	= +580f;
		
		private static readonly float SHAKE_ANIMATION_TIME	= 0.2f;
		private static readonly float SHAKE_RADIUS			= 20f;
		private static readonly float SHAKE_POWER			= 2f;
		
		private static readonly float FADE_START_TIME		= 1.0f;
		private static readonly float FADE_ANIMATION_TIME	= 0.2f;
		
		/// <summary>
		/// Base position without shake; the shake offset is added to it each frame, so the offset
		/// never accumulates.
		/// </summary>
		Vector3 _CurrentPosition		= new Vector3();
		float	_ShakeTimer				= 0;
		float	_ShakeRotator			= 0;
		float	_FadeTimer				= 0;
		int 	_PlayerIndex			= 0;
		int		_DamageCount			= 0;
		double  _AddBcDamagePer			= 0;
		bool	_IsCritical				= false;
		
		void Start()
		{
		    
		}
		
		void Update()
		{
			// Only 0 and 1 choose a fixed x position; any other index leaves the node and its base
			// position unchanged.
			if ( _PlayerIndex == 0 )
            {
                RootNode.transform.localPosition = new Vector3( PLAYER_POSITION_X, 0, 0 );
                _CurrentPosition = RootNode.transform.localPosition;
			}
            else if ( _PlayerIndex == 1 )
            {
                RootNode.transform.localPosition = new Vector3( ENEMY_POSITION_X, 0, 0 );
                _CurrentPosition = RootNode.transform.localPosition;
			}

			// A zero count is the idle state that Reset and the initial values produce, so every
			// panel stays hidden.
			if(_DamageCount==0){
				// NoDamage.
				Panel[(int)PANEL_LABEL.BC].gameObject.SetActive(false);
				Panel[(int)PANEL_LABEL.NUM1].gameObject.SetActive(false);
				Panel[(int)PANEL_LABEL.NUM2].gameObject.SetActive(false);
				Panel[(int)PANEL_LABEL.NUM3].gameObject.SetActive(false);
				Panel[(int)PANEL_LABEL.NUM4].gameObject.SetActive(false);
				Panel[(int)PANEL_LABEL.NUM5].gameObject.SetActive(false);
			}else{
				// Same thresholds as GetSelectNumber and the sounds in UpdateDamageCount, so the
				// panel shown and the digits written stay in step; for example 2450 selects NUM3.
				int selectPanel = 0;
				if(5000<=_DamageCount){
					selectPanel = (int)PANEL_LABEL.NUM5;
				}else if(3000<=_DamageCount){
					selectPanel = (int)PANEL_LABEL.NUM4;
				}else if(2000<=_DamageCount){
					selectPanel = (int)PANEL_LABEL.NUM3;
				}else if(500<=_DamageCount){
					selectPanel = (int)PANEL_LABEL.NUM2;
				}else{
					selectPanel = (int)PANEL_LABEL.NUM1;
				}
				// A digit slot is selected only when the amount reaches its place value and is
				// reset otherwise, so leading zeros stay blank; 2450 resets slots 5 and 4 and puts
				// 2, 4, 5, 0 into slots 3 to 0. Amounts above 999999 lose their top digits,
				// because slot 5 takes the hundred-thousands digit modulo 10.
				if( 100000 <= _DamageCount ){
					int num_6 = (_DamageCount / 100000) % 10;
					GetSelectNumber(_DamageCount)[5].Select(num_6);
				}else{
					GetSelectNumber(_DamageCount)[5].Reset();
				}
				if( 10000 <= _DamageCount ){
					int num_5 = (_DamageCount / 10000) % 10;
					GetSelectNumber(_DamageCount)[4].Select(num_5);
				}else{
					GetSelectNumber(_DamageCount)[4].Reset();
				}
				if( 1000 <= _DamageCount ){
					int num_4 = (_DamageCount / 1000) % 10;
					GetSelectNumber(_DamageCount)[3].Select(num_4);
				}else{
					GetSelectNumber(_DamageCount)[3].Reset();
				}
				if( 100 <= _DamageCount ){
					int num_3 = (_DamageCount / 100) % 10;
					GetSelectNumber(_DamageCount)[2].Select(num_3);
				}else{
					GetSelectNumber(_DamageCount)[2].Reset();
				}
				if( 10 <= _DamageCount ){
					int num_2 = (_DamageCount / 10) % 10;
					GetSelectNumber(_DamageCount)[1].Select(num_2);
				}else{
					GetSelectNumber(_DamageCount)[1].Reset();
				}
				if( 0 <= _DamageCount ){
					int num_1 = _DamageCount % 10;
					GetSelectNumber(_DamageCount)[0].Select(num_1);
				}
				
				// Shake strength falls with the square of the remaining time: 20 units when the
				// timer is full at 0.2 s, 5 at 0.1 s, and 0 once it runs out, after which the node
				// rests at its base position.
				_ShakeTimer = UnityEngine.Mathf.Clamp(_ShakeTimer - UnityEngine.Time.deltaTime, 0, SHAKE_ANIMATION_TIME);
				float shakePower = SHAKE_RADIUS * UnityEngine.Mathf.Pow( UnityEngine.Mathf.Lerp(0, 1, _ShakeTimer / SHAKE_ANIMATION_TIME), SHAKE_POWER );
				// The angle advances about 650 to 840 degrees per second at a random rate each
				// frame, so the offset direction swings unevenly around the z axis.
				_ShakeRotator += UnityEngine.Time.deltaTime * 10 * UnityEngine.Mathf.Repeat( UnityEngine.Random.Range(65, 85), 360 );
				
				Vector3 shakeVec = UnityEngine.Quaternion.AngleAxis( _ShakeRotator, UnityEngine.Vector3.forward ) * ( UnityEngine.Vector3.up * shakePower );
				RootNode.transform.localPosition = _CurrentPosition + shakeVec;
				
				// The number stays opaque for 1.0 s, then alpha falls linearly to zero over 0.2 s,
				// giving 0.5 at 1.1 s; the timer stops at 1.2 s, so the panel stays active but
				// transparent until the next hit or Reset.
				_FadeTimer = UnityEngine.Mathf.Clamp(_FadeTimer + UnityEngine.Time.deltaTime, 0, FADE_START_TIME + FADE_ANIMATION_TIME);
				if( FADE_START_TIME < _FadeTimer )
	            {
					float alpha = UnityEngine.Mathf.Clamp01( 1.0f - ( _FadeTimer - FADE_START_TIME ) / FADE_ANIMATION_TIME);
					Panel[selectPanel].GetComponent<UIInternalNode>().nodeColor = new UnityEngine.Color(1f, 1f, 1f, alpha);
					Panel[(int)PANEL_LABEL.BC].GetComponent<UIInternalNode>().nodeColor = new UnityEngine.Color(1f, 1f, 1f, alpha);
				}else{
	                Panel[selectPanel].GetComponent<UIInternalNode>().nodeColor = new UnityEngine.Color(1f, 1f, 1f, 1.0f);
					Panel[(int)PANEL_LABEL.BC].GetComponent<UIInternalNode>().nodeColor = new UnityEngine.Color(1f, 1f, 1f, 1.0f);
				}
				
				Panel[selectPanel].gameObject.SetActive(true);
				
				// The badge appears only for a nonzero percentage; positive values get an explicit
				// plus sign and one decimal, so 12.5 shows as +12.5% and -25 as -25.0%.
				if(0!=_AddBcDamagePer){
					System.Text.StringBuilder addBCStr= new System.Text.StringBuilder();
					if(0<_AddBcDamagePer){
						addBCStr.Append("+");
					}
					addBCStr.Append(_AddBcDamagePer.ToString("#.0"));
					addBCStr.Append("%");
					Panel[(int)PANEL_LABEL.BC].gameObject.SetActive(true);
					// All six texts are blanked before the chosen one is filled, so a label
					// switched on earlier in another band stays active but empty.
					BcText[0].text=string.Empty;
					BcText[1].text=string.Empty;
					BcText[2].text=string.Empty;
					BcText[3].text=string.Empty;
					BcText[4].text=string.Empty;
					BcText[5].text=string.Empty;
					// Bands: 70 and above use slot 0, 30 to under 70 slot 1, above 0 slot 2, -30
					// and below slot 3, above -30 up to -20 slot 4, and between -20 and 0 slot 5;
					// for example -25 lands in slot 4.
					if( 70<=_AddBcDamagePer ){
						BcNumbers[0].gameObject.SetActive(true);
						BcNumbers[1].gameObject.SetActive(false);
						BcNumbers[2].gameObject.SetActive(false);
						BcNumbers[3].gameObject.SetActive(false);
						BcNumbers[4].gameObject.SetActive(false);
						BcNumbers[5].gameObject.SetActive(false);
						BcText[0].gameObject.SetActive(true);
						BcText[0].text=addBCStr.ToString();
					}else if(30<=_AddBcDamagePer){
						BcNumbers[0].gameObject.SetActive(false);
						BcNumbers[1].gameObject.SetActive(true);
						BcNumbers[2].gameObject.SetActive(false);
						BcNumbers[3].gameObject.SetActive(false);
						BcNumbers[4].gameObject.SetActive(false);
						BcNumbers[5].gameObject.SetActive(false);
						BcText[1].gameObject.SetActive(true);
						BcText[1].text=addBCStr.ToString();
					}else if(0<_AddBcDamagePer){
						BcNumbers[0].gameObject.SetActive(false);
						BcNumbers[1].gameObject.SetActive(false);
						BcNumbers[2].gameObject.SetActive(true);
						BcNumbers[3].gameObject.SetActive(false);
						BcNumbers[4].gameObject.SetActive(false);
						BcNumbers[5].gameObject.SetActive(false);
						BcText[2].gameObject.SetActive(true);
						BcText[2].text=addBCStr.ToString();
						
					}else if(_AddBcDamagePer <= -30){
						BcNumbers[0].gameObject.SetActive(false);
						BcNumbers[1].gameObject.SetActive(false);
						BcNumbers[2].gameObject.SetActive(false);
						BcNumbers[3].gameObject.SetActive(true);
						BcNumbers[4].gameObject.SetActive(false);
						BcNumbers[5].gameObject.SetActive(false);
						BcText[3].gameObject.SetActive(true);
						BcText[3].text=addBCStr.ToString();
					}else if(_AddBcDamagePer <= -20){
						BcNumbers[0].gameObject.SetActive(false);
						BcNumbers[1].gameObject.SetActive(false);
						BcNumbers[2].gameObject.SetActive(false);
						BcNumbers[3].gameObject.SetActive(false);
						BcNumbers[4].gameObject.SetActive(true);
						BcNumbers[5].gameObject.SetActive(false);
						BcText[4].gameObject.SetActive(true);
						BcText[4].text=addBCStr.ToString();
					}else{
						BcNumbers[0].gameObject.SetActive(false);
						BcNumbers[1].gameObject.SetActive(false);
						BcNumbers[2].gameObject.SetActive(false);
						BcNumbers[3].gameObject.SetActive(false);
						BcNumbers[4].gameObject.SetActive(false);
						BcNumbers[5].gameObject.SetActive(true);
						BcText[5].gameObject.SetActive(true);
						BcText[5].text=addBCStr.ToString();
					}
				}else{
					Panel[(int)PANEL_LABEL.BC].gameObject.SetActive(false);
				}
				
				// The critical marker is looked up by child name under the selected panel every
				// frame, so each tier panel needs a child with this name.
				GameObject pNode = Util.Find(Panel[selectPanel].gameObject, "Sprite (CriticalImg)", true);
				if (_IsCritical)
	            {
	                pNode.SetActive(true);
	            }else{
	                pNode.SetActive(false);
	            }
			}

		}
		
		/// <summary>
		/// Hides every panel and gathers the five digit lists into Numbers in tier order.
		/// </summary>
		public void Setup()
		{
			Panel[(int)PANEL_LABEL.BC].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM1].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM2].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM3].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM4].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM5].gameObject.SetActive(false);
			Numbers = new List<List<BattleHudPartsSpriteSelector>>();
			Numbers.Add(Numbers1);
			Numbers.Add(Numbers2);
			Numbers.Add(Numbers3);
			Numbers.Add(Numbers4);
			Numbers.Add(Numbers5);
		}



        /// <summary>
        /// Clears the hit so that the next Update hides all panels; the shake timer is refilled
        /// rather than zeroed.
        /// </summary>
        public void Reset(){
			_DamageCount	= 0;
			_FadeTimer		= 0;
	        _ShakeTimer		= SHAKE_ANIMATION_TIME;
	        _AddBcDamagePer	= 0;
		    _IsCritical		= false;
			Panel[(int)PANEL_LABEL.BC].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM1].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM2].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM3].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM4].gameObject.SetActive(false);
			Panel[(int)PANEL_LABEL.NUM5].gameObject.SetActive(false);
			foreach(UILabel text in BcText)
			{
				text.gameObject.SetActive(false);
				text.text=string.Empty;
			}
			foreach(UISprite number in BcNumbers)
			{
				number.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Starts a new hit, restarting fade and shake even if the previous number is still
		/// showing. A sound plays only for a positive count; a critical hit always uses the
		/// critical sound, otherwise the panel tiers apply and amounts under 500 are silent.
		/// </summary>
		public void UpdateDamageCount( int player_index,int count, double add_bc_per, bool is_cri )
		{
			_FadeTimer = 0;
			
			_ShakeTimer	= SHAKE_ANIMATION_TIME;
			
			_PlayerIndex	= player_index;
			_DamageCount	= count;
			_AddBcDamagePer = add_bc_per;
			_IsCritical = is_cri;
			if(0<_DamageCount){
				if(_IsCritical){
					AudioToolkitRequest.PlaySE( "se_btl_log_critical" );	
				}else{
					if(5000<=_DamageCount){
						AudioToolkitRequest.PlaySE( "se_btl_log04" );
					}else if(3000<=_DamageCount){
						AudioToolkitRequest.PlaySE( "se_btl_log03" );
					}else if(2000<=_DamageCount){
						AudioToolkitRequest.PlaySE( "se_btl_log02" );
					}else if(500<=_DamageCount){
						AudioToolkitRequest.PlaySE( "se_btl_log01" );
					}
				}
			}
		}
		/// <summary>
		/// Chooses the list from the stored _DamageCount, using the same thresholds as the panel
		/// choice in Update.
		/// </summary>
		public List<BattleHudPartsSpriteSelector> GetSelectNumber(int damage){
			if(5000<=_DamageCount){
				return Numbers5;
			}else if(3000<=_DamageCount){
				return Numbers4;
			}else if(2000<=_DamageCount){
				return Numbers3;
			}else if(500<=_DamageCount){
				return Numbers2;
			}else{
				return Numbers1;
			}
		}
	}
}
