/*
 * Plays the animated demo for one attack turn and applies that attack's effects to battle state as
 * the demo reports hits. A constructor looks up the attacking and defending characters in
 * BattleInfoInternal and creates one BattleLwfDemoPlayer per queued demo label, each wired to
 * _HitCallback. The owner calls Update every frame, which starts the queued demos one at a time,
 * and polls IsEnd to learn when the turn is over; Pause, Resume and Destroy act on the demo in
 * progress. Each hit callback walks Effects, splitting damage and gauge gain across the total hit
 * count and applying non-damage skill effects on the first hit, then reports totals through static
 * handlers shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelbeRex {
	public class BattleTurnNormal {
		/// <summary>
		/// Raised after a clear-buff or clear-debuff skill has removed entries from a character's
		/// buffer list, so the listener can refresh anything it derives from those lists.
		/// </summary>
		public delegate void BufferChangeEventHandler();
		/// <summary>
		/// Receives the attacking player's index, the accumulated damage, the bonus percentage
		/// derived from mod_dd, and the critical flag. It is raised on the last hit of a normal
		/// attack.
		/// </summary>
		public delegate void FinalHitEventHandler(int player_index, int damage, double add_bc_per, bool is_cri);
		/// <summary>
		/// Takes the same parameters as the final-hit handler, but is raised for super-combo damage
		/// skills on their last hit, with the damage given as the per-hit share multiplied by the
		/// hit count.
		/// </summary>
		public delegate void SkillHitEventHandler(int player_index, int damage, double add_bc_per, bool is_cri);
		/// <summary>
		/// This field is static, so one registration serves every instance. _HitCallback invokes it
		/// without a null check, so it must be set before any normal attack reaches its last hit.
		/// </summary>
		static FinalHitEventHandler _FinalHitEventHandler = null;
		public static void SetFinalHitEventHandler( FinalHitEventHandler handler )
		{
			_FinalHitEventHandler = handler;
		}

		/// <summary>
		/// Also static, and invoked directly by the damage-skill branches on their last hit, so it
		/// must be registered before a super combo plays.
		/// </summary>
		static SkillHitEventHandler _SkillHitEventHandler = null;
		public static void SetSkillHitEventHandler( SkillHitEventHandler handler )
		{
			_SkillHitEventHandler = handler;
		}

		/// <summary>
		/// Invoked by the clear-buff and clear-debuff branches on the first hit of such a skill,
		/// whether or not anything was removed.
		/// </summary>
		static BufferChangeEventHandler _BufferChangeEventHandler = null;
		public static void SetBufferChangeEventHandler( BufferChangeEventHandler handler )
		{
			_BufferChangeEventHandler = handler;
		}
		
		/// <summary>
		/// Cloned once per demo label, and every clone is parented under _Parent.
		/// </summary>
		GameObject _PrefabDemoPlayer;
		GameObject _Parent;
		CharacterID _AttackCharacterID;
		CharacterID _DamageCharacterID;
		int _AttackPlayerIndex;
		int _AttackCardIndex;
		/// <summary>
		/// The copy constructor assigns the same list instance, so two turns built that way apply
		/// and see the same effect objects.
		/// </summary>
		public List<BattleEffect> Effects;
		/// <summary>
		/// Holds the demo that is currently playing. It is null before the first Update and in the
		/// moment between one demo finishing and the next starting.
		/// </summary>
		BattleLwfDemoPlayer _DemoPlayer;
		/// <summary>
		/// Holds players that were prepared in the constructor but not yet started. Update takes
		/// them from the front, in the same order as _DemoLabelList.
		/// </summary>
		List<BattleLwfDemoPlayer> _DemoPlayers;
		/// <summary>
		/// Pending labels, consumed in step with _DemoPlayers. An empty list is what ends the turn
		/// in Update.
		/// </summary>
		List<DEMO_LABEL> _DemoLabelList;
		/// <summary>
		/// An untouched copy of the labels. It is kept because _DemoLabelList is emptied during
		/// playback, while the copy constructor needs the full set.
		/// </summary>
		List<DEMO_LABEL> _DemoLabelListOrigin;
		/// <summary>
		/// Set only by Update after the last queued demo has finished. Once it is true, Update
		/// returns immediately.
		/// </summary>
		bool _IsEnd;
		/// <summary>
		/// Sound effect played each time a demo starts. A null or empty label plays nothing.
		/// </summary>
		string _SeLabel;
		/// <summary>
		/// Polled by the owner. It only becomes true through Update, so a turn that is never
		/// updated never ends.
		/// </summary>
		public bool IsEnd {
			get {
				return _IsEnd;
			}
		}

		/// <summary>
		/// Builds a turn for a single effect. The attacker is the given card of the attacking
		/// player's current character. The defender is card 0 of the other player's current
		/// character, found with (index + 1) % 2, which maps 0 to 1 and 1 to 0. Demo players are
		/// created and prepared here but are not started until Update runs.
		/// </summary>
		public BattleTurnNormal( GameObject prefab_lwf_demo_player, GameObject parent, int attack_player_index, int attack_card_index, BattleEffect effect, string se_label )
		{
			_PrefabDemoPlayer = prefab_lwf_demo_player;
			_Parent = parent;
			_AttackPlayerIndex = attack_player_index;
			_AttackCardIndex = attack_card_index;
			// Both character IDs are read once here, so later changes to the current characters do
			// not change which animation was prepared.
			_AttackCharacterID = BattleInfoInternal.Players[attack_player_index].CurrentCharacter.Cards[attack_card_index].Card.characterID;
			_DamageCharacterID = BattleInfoInternal.Players[(attack_player_index + 1) % 2].CurrentCharacter.Cards[0].Card.characterID;
			Effects = new List<BattleEffect>();
			Effects.Add( effect );
			_DemoLabelList = new List<DEMO_LABEL>();
			_DemoLabelListOrigin = new List<DEMO_LABEL>();
			_DemoLabelList.Add( effect.DemoLabel );
			_DemoLabelListOrigin.Add( effect.DemoLabel );
			_SeLabel = se_label;
			
			_DemoPlayers = new List<BattleLwfDemoPlayer>();
			// With one label queued, this loop runs once. The same loop in the copy constructor
			// takes its count from the source turn.
			for( int i = 0; i < _DemoLabelList.Count; i ++ )
			{
				GameObject go = GameObject.Instantiate( _PrefabDemoPlayer ) as GameObject;
				go.transform.parent = _Parent.transform;
				BattleLwfDemoPlayer demo_player = go.GetComponent<BattleLwfDemoPlayer>();
				// Player 1's demos are mirrored, so the same animation reads as an attack from the
				// other side.
				if( _AttackPlayerIndex == 1 )
				{
					demo_player.Flip = true;
				}
				// Passing _HitCallback means damage and skill effects are applied when the demo
				// reports hits, not when the turn is built.
				demo_player.Prepare( _AttackCharacterID, _DamageCharacterID, _DemoLabelList[i], _HitCallback );
				_DemoPlayers.Add( demo_player );
			}
		}
		
		// 連撃用
		public BattleTurnNormal( GameObject prefab_lwf_demo_player, GameObject parent, int attack_player_index, int attack_card_index, List<BattleEffect> effects, string se_label )
		{
			// The parameter is overwritten before use, so the attacking character ID always comes
			// from card 0, whatever the caller passes.
			attack_card_index = 0;	// 連撃は0固定
			_PrefabDemoPlayer = prefab_lwf_demo_player;
			_Parent = parent;
			_AttackPlayerIndex = attack_player_index;
			_AttackCardIndex = attack_card_index;
			_AttackCharacterID = BattleInfoInternal.Players[attack_player_index].CurrentCharacter.Cards[attack_card_index].Card.characterID;
			_DamageCharacterID = BattleInfoInternal.Players[(attack_player_index + 1) % 2].CurrentCharacter.Cards[0].Card.characterID;
			// The caller's list is kept by reference. Every effect in it is applied on each hit,
			// although only the first effect's demo label is played.
			Effects = effects;
			_DemoLabelList = new List<DEMO_LABEL>();
			_DemoLabelListOrigin = new List<DEMO_LABEL>();
			// Only effects[0] supplies a label, so the list must hold at least one effect; an
			// empty list throws here.
			_DemoLabelList.Add( effects[0].DemoLabel );
			_DemoLabelListOrigin.Add( effects[0].DemoLabel );
			_SeLabel = se_label;
			
			_DemoPlayers = new List<BattleLwfDemoPlayer>();
			for( int i = 0; i < _DemoLabelList.Count; i ++ )
			{
				GameObject go = GameObject.Instantiate( _PrefabDemoPlayer ) as GameObject;
				go.transform.parent = _Parent.transform;
				BattleLwfDemoPlayer demo_player = go.GetComponent<BattleLwfDemoPlayer>();
				if( _AttackPlayerIndex == 1 )
				{
					demo_player.Flip = true;
				}
				demo_player.Prepare( _AttackCharacterID, _DamageCharacterID, _DemoLabelList[i], _HitCallback );
				_DemoPlayers.Add( demo_player );
			}
		}
		
		// 再生時間情報埋め込み用
		public BattleTurnNormal( GameObject prefab_lwf_demo_player, GameObject parent, BattleTurnNormal from )
		{
			// Copies the turn data from an existing turn but builds fresh demo players, so the
			// source turn keeps ownership of its own players and destroys them itself.
			_PrefabDemoPlayer = prefab_lwf_demo_player;
			_Parent = parent;
			_AttackPlayerIndex = from._AttackPlayerIndex;
			_AttackCardIndex = from._AttackCardIndex;
			_AttackCharacterID = from._AttackCharacterID;
			_DamageCharacterID = from._DamageCharacterID;
			Effects = from.Effects;
			_SeLabel = from._SeLabel;
			_DemoLabelList = new List<DEMO_LABEL>();
			_DemoLabelListOrigin = new List<DEMO_LABEL>();
			// Labels are copied from the origin list rather than from from._DemoLabelList, so the
			// copy gets the full set even if the source has already played some or all of its
			// demos.
			for( int i = 0; i < from._DemoLabelListOrigin.Count; i ++ )
			{
				_DemoLabelList.Add( from._DemoLabelListOrigin[i] );
				_DemoLabelListOrigin.Add( from._DemoLabelListOrigin[i] );
			}
			
			_DemoPlayers = new List<BattleLwfDemoPlayer>();
			for( int i = 0; i < _DemoLabelList.Count; i ++ )
			{
				// The fresh players are prepared with this instance's _HitCallback, so when the
				// copy's demos hit, the shared Effects are applied again.
				GameObject go = GameObject.Instantiate( _PrefabDemoPlayer ) as GameObject;
				go.transform.parent = _Parent.transform;
				BattleLwfDemoPlayer demo_player = go.GetComponent<BattleLwfDemoPlayer>();
				if( _AttackPlayerIndex == 1 )
				{
					demo_player.Flip = true;
				}
				demo_player.Prepare( _AttackCharacterID, _DamageCharacterID, _DemoLabelList[i], _HitCallback );
				_DemoPlayers.Add( demo_player );
			}
		}
		
		/// <summary>
		/// Advances the turn one frame at a time. When the current demo stops, it is destroyed and
		/// the next prepared player starts in the same frame. When none remain, IsEnd becomes true.
		/// Only one demo plays at a time.
		/// </summary>
		public void Update()
		{
			if( _IsEnd ) return;
			
			if( _DemoPlayer != null )
			{
				if( _DemoPlayer.IsPlaying == false )
				{
					// The finished demo is destroyed and the field nulled first, so the check
					// below can start the next demo without waiting a frame.
					_DemoPlayer.Destroy();
					_DemoPlayer = null;
				}
			}
			if( _DemoPlayer == null )
			{
				// Labels and players are consumed together, so an empty label list means every
				// prepared player has been started and has finished.
				if( _DemoLabelList.Count == 0 )
				{
					// ターン処理終了
					_IsEnd = true;
				}
				else {
					// Taking players from the front keeps the order in which the constructor
					// prepared them.
					_DemoPlayer = _DemoPlayers[0];
					_DemoPlayers.RemoveAt(0);
					_DemoPlayer.Play();
					if( string.IsNullOrEmpty( _SeLabel ) == false )
					{
						// The sound starts together with each demo, once per demo, not once per
						// hit.
						AudioToolkitRequest.PlaySE( _SeLabel );
					}
					// The label is removed after its player starts, so the label list keeps
					// matching the players that remain.
					_DemoLabelList.RemoveAt(0);
				}
			}
		}
		
		/// <summary>
		/// Destroys every player not yet started and the one in progress. Afterwards _DemoPlayers
		/// is null, so the instance is not meant to be updated again.
		/// </summary>
		public void Destroy()
		{
			for( int i = 0; i < _DemoPlayers.Count; i ++ )
			{
				_DemoPlayers[i].Destroy();
			}
			_DemoPlayers = null;
			if( _DemoPlayer != null )
			{
				_DemoPlayer.Destroy();
				_DemoPlayer = null;
			}
		}
		
		public void Pause()
		{
			// Only a demo that is still playing is paused and hidden. A finished or absent demo is
			// left for Update to clean up.
			if( _DemoPlayer != null )
			{
				if( _DemoPlayer.IsPlaying )
				{
					_DemoPlayer.Pause();
					// Deactivating the object hides the demo while it is paused; Resume activates
					// it again.
					_DemoPlayer.gameObject.SetActive( false );
				}
			}
		}
		
		public void Resume()
		{
			if( _DemoPlayer != null )
			{
				// Uses the same IsPlaying test as Pause, so a paused demo is only resumed and
				// shown again if it still reports that it is playing.
				if( _DemoPlayer.IsPlaying )
				{
					_DemoPlayer.Resume();
					_DemoPlayer.gameObject.SetActive( true );
				}
			}
		}
		
		/// <summary>
		/// The demo player calls this with hit, the total number of hits in the demo, and
		/// current_hit, the hit just reached, counted from 1: first-hit work tests current_hit == 1
		/// and last-hit reports test hit == current_hit. Each call applies one share of every
		/// effect. Damage and gauge gain are divided by hit with truncation, so 1000 damage over 3
		/// hits deals 333 per hit and 999 in total.
		/// </summary>
		void _HitCallback( int hit, int current_hit )
		{
			int dmage_player_index;
			// The damaged side is always the attacker's opponent, matching the (index + 1) % 2
			// lookup in the constructors.
			if( _AttackPlayerIndex == 0 )
			{
				dmage_player_index = 1;
			}
			else {
				dmage_player_index = 0;
			}
			int damage_player_index = dmage_player_index;
			for( int i = 0; i < Effects.Count; i ++ )
			{
				// An effect without a damaged character is skipped entirely. This includes effects
				// such as AP_UP that only change the attacker's player.
				if( Effects[i].DamageCharacter == null ) continue;
				
				// 通常攻撃によるダメージ
				if( Effects[i].Type == BattleEffect.TYPE.NORMAL_DAMAGE )
				{
					// ダメージ計算
					int atk = Effects[i].AttackCharacter.Atk;
					atk = BattleLogicUtil.GetAtackByBuffer( Effects[i].AttackCharacter );
					// mod_dd scales both the damage floor and the main damage term below, and its
					// excess over 1 is reported as a percentage.
					float mod_dd = BattleLogicUtil.CalcModDD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleInfoInternal.Players[_AttackPlayerIndex], BattleInfoInternal.Players[damage_player_index] );
					// Example: mod_dd 1.25 gives 0.25 × 100, rounded to one decimal, and is
					// reported as 25.0. A mod_dd of 1.0 reports 0.
					double add_bc_per = System.Math.Round( ( mod_dd - 1.0f ) * 100.0f, 1 );
					float mod_atk = BattleLogicUtil.CalcAtkModA( Effects[i].AttackCharacter );
					float mod_cri = BattleLogicUtil.CalcAtkModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, Effects[i].IsCritical );
					// The attack value after buffs, the attack modifier and the critical modifier,
					// truncated to int.
					int atk_val = (int)( atk * mod_atk * mod_cri );
					
					int def = Effects[i].DamageCharacter.Def;
					
					def = BattleLogicUtil.GetDefenceByBuffer( Effects[i].DamageCharacter );
					float mod_def = BattleLogicUtil.CalcDefModA( Effects[i].DamageCharacter );
					float mod_weak = BattleLogicUtil.CalcDefModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
					// The defence value after buffs, the defence modifier and the modifier
					// computed from both characters, truncated to int.
					int def_val = (int)( def * mod_def * mod_weak );
					
					// The floor uses the buffed attack without the attack or critical modifiers,
					// scaled only by the common minimum-damage rate and mod_dd.
					int dmg_min = (int)( atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd );
					// The rate depends on which value is larger; when they are equal,
					// RateDmgDefAtk is used.
					float dmg_rate = def_val <= atk_val ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;
					
					// Example with assumed data rates: atk_val 1000, def_val 400, RateDmgOffset
					// 0.1, dmg_rate 0.5 and mod_dd 1.0 give (100 + 600 × 0.5) × 1.0 = 400. If
					// dmg_min is larger, dmg_min wins, so a high defence cannot push damage below
					// the floor.
					int dmg = Mathf.Max( dmg_min, (int)( ( atk_val * BattleLoader.GetBattleCommonData().RateDmgOffset + ( atk_val - def_val ) * dmg_rate ) * mod_dd ) );
					
					// 弱点属性攻撃効果
					if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
					{
						// StageEffectValue is in thousandths, so 500 halves the damage. This
						// scaling applies only when the attacker is player 0 and the attacker's
						// type has no advantage over the defender's.
						dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
					}
					
					// 根性効果
					if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
					{
						// Uses the same thousandths scaling, for any attacker, whenever this stage
						// effect is active.
						dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
					}
					
					// ヒット数でダメージ分割（切捨て）
					int dmg_hit = dmg / hit;
					
					// HP is reduced by this hit's share only; later hits of the same demo subtract
					// further shares.
					Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
					
					// DamageCount lives in BattleInfoInternal and builds up over the hits until a
					// final-hit report resets it. With several normal-damage effects in one chain,
					// each report covers everything added since the previous reset.
					BattleInfoInternal.DamageCount += dmg_hit;
					DebugTool.Log("DAMAGE : "+dmg_hit);
					
					// 最高ダメージ計算用に保持しておく
					BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
					
					// hit == current_hit marks the last hit, so each normal-damage effect raises
					// this report once per demo.
					if( hit == current_hit )
					{
						// 最大ヒット数回数だけコールバック
						_FinalHitEventHandler( _AttackPlayerIndex, BattleInfoInternal.DamageCount, add_bc_per, Effects[i].IsCritical );
						BattleInfoInternal.DamageCount = 0;
					}

					// The attacker's skill gauge gain is also split evenly over the hits. A speed
					// of 100 with a modifier of 1.0 over 3 hits adds 33 per hit and 99 in total.
					int guage_speed = Effects[i].AttackCharacter.Character.guageSpeed;
					float mod_sc_charge = BattleLogicUtil.CalcScChargeMod( Effects[i].AttackCharacter );
					int guage_speed_val = (int)( guage_speed * mod_sc_charge );	// 端数は今のところ切捨て
					int guage_speed_hit = guage_speed_val / hit;	// ヒット数で分割（切捨て）
					Effects[i].AttackPlayer.ScCharge += guage_speed_hit;
					
					// The defending player's gauge also fills, from the defender's own speed value
					// and modifier, split over the hits in the same way.
					int guage_speed_d = Effects[i].DamageCharacter.Character.guageSpeed_d;
					float mod_sc_charge_d = BattleLogicUtil.CalcScChargeDMod( Effects[i].DamageCharacter );
					int guage_speed_d_val = (int)( guage_speed_d * mod_sc_charge_d );	// 端数は今のところ切捨て
					int guage_speed_d_hit = guage_speed_d_val / hit;	// ヒット数で分割（切捨て）
					Effects[i].DamagePlayer.ScCharge += guage_speed_d_hit;
					
					float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
					// The clamp keeps counter damage from taking the attacker below 1 HP. If the
					// attacker is already at 0 HP the upper bound is -1 and Clamp returns -1,
					// which the check below turns back into 0.
					int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
					if( counter_damage < 0 )
					{
						counter_damage = 0;
					}
					Effects[i].AttackCharacter.CurrentHp -= counter_damage;
					
					// Called once per hit with that hit's damage share and the attacking player.
					int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
				}
				// SC発動スキルによるダメージ
				else if( Effects[i].Type == BattleEffect.TYPE.SC_SKILL )
				{
					// When the stage effect disables super combos, the whole skill effect is
					// skipped, including its non-damage parts.
					if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.SC_INVALID )
					{
						continue;
					}
					// ダメージ
					if( Effects[i].SkillType == SuperComboInfo.SkillType.DAMAGE )
					{
						// ダメージ計算
						int atk = Effects[i].AttackCharacter.Atk;
						atk = BattleLogicUtil.GetAtackByBuffer( Effects[i].AttackCharacter );
						float mod_dd = BattleLogicUtil.CalcModDD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleInfoInternal.Players[_AttackPlayerIndex], BattleInfoInternal.Players[damage_player_index] );
						double add_bc_per = System.Math.Round( ( mod_dd - 1.0f ) * 100.0f, 1 );
						// The skill value is in thousandths and is added to the attack modifier,
						// so a value of 500 turns a modifier of 1.0 into 1.5.
						float mod_atk = BattleLogicUtil.CalcAtkModA( Effects[i].AttackCharacter ) + ( BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) / 1000.0f );
						float mod_cri = BattleLogicUtil.CalcAtkModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, Effects[i].IsCritical );
						int atk_val = (int)( atk * mod_atk * mod_cri );
						
						int def = Effects[i].DamageCharacter.Def;
						
						def = BattleLogicUtil.GetDefenceByBuffer( Effects[i].DamageCharacter );
						float mod_def = BattleLogicUtil.CalcDefModA( Effects[i].DamageCharacter );
						float mod_weak = BattleLogicUtil.CalcDefModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int def_val = (int)( def * mod_def * mod_weak );
						
						int dmg_min = (int)( atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd );
						float dmg_rate = def_val <= atk_val ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;
						
						int dmg = Mathf.Max( dmg_min, (int)( ( atk_val * BattleLoader.GetBattleCommonData().RateDmgOffset + ( atk_val - def_val ) * dmg_rate ) * mod_dd ) );
						
						// 弱点属性攻撃効果
						if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// 根性効果
						if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;
						
						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						// This report fires only on the last hit, and only when the damaged
						// character's type equals that of the damaged player's current character.
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, add_bc_per, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;

						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// 固定ダメージ
					if( Effects[i].SkillType == SuperComboInfo.SkillType.DAMAGE_CONST )
					{
						// Fixed damage comes straight from the skill value, with no attack,
						// defence, critical or mod_dd step. That is why the report below passes 0
						// as the bonus percentage.
						int dmg = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
						// Stage scaling still applies. A skill value of 3000 with a
						// StageEffectValue of 500 deals 1500, which is then split over the hits.
						if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// 根性効果
						if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;
						
						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, 0, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;

						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// 貫通攻撃ダメージ
					if( Effects[i].SkillType == SuperComboInfo.SkillType.DAMAGE_PENETRATE )
					{
						// ダメージ計算
						int atk = Effects[i].AttackCharacter.Atk;
						atk = BattleLogicUtil.GetAtackByBuffer( Effects[i].AttackCharacter );
						float mod_dd = BattleLogicUtil.CalcModDD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleInfoInternal.Players[_AttackPlayerIndex], BattleInfoInternal.Players[damage_player_index] );
						double add_bc_per = System.Math.Round( ( mod_dd - 1.0f ) * 100.0f, 1 );
						float mod_atk = BattleLogicUtil.CalcAtkModA( Effects[i].AttackCharacter ) + ( BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) / 1000.0f );
						float mod_cri = BattleLogicUtil.CalcAtkModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, Effects[i].IsCritical );
						int atk_val = (int)( atk * mod_atk * mod_cri );
						
						// Defence is ignored. With def_val at 0, the rate below is RateDmgDefAtk
						// whenever atk_val is not negative, and the full atk_val enters the
						// difference term.
						int def_val = 0;
						
						int dmg_min = (int)( atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd );
						float dmg_rate = def_val <= atk_val ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;
						
						int dmg = Mathf.Max( dmg_min, (int)( ( atk_val * BattleLoader.GetBattleCommonData().RateDmgOffset + ( atk_val - def_val ) * dmg_rate ) * mod_dd ) );
						
						// 弱点属性攻撃効果
						if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// 根性効果
						if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;
						
						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, add_bc_per, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;
						
						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// ランダムダメージ
					if( Effects[i].SkillType == SuperComboInfo.SkillType.DAMAGE_RANDOM )
					{
						// 決められた値の範囲内でランダム
						float mod_rand = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) / 1000.0f;
						
						// ダメージ計算
						int atk = Effects[i].AttackCharacter.Atk;
						atk = BattleLogicUtil.GetAtackByBuffer( Effects[i].AttackCharacter );
						float mod_dd = BattleLogicUtil.CalcModDD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleInfoInternal.Players[_AttackPlayerIndex], BattleInfoInternal.Players[damage_player_index] );
						double add_bc_per = System.Math.Round( ( mod_dd - 1.0f ) * 100.0f, 1 );
						// The skill value, divided by 1000, is added to the attack modifier in the
						// same way as in the plain damage skill.
						float mod_atk = BattleLogicUtil.CalcAtkModA( Effects[i].AttackCharacter ) + mod_rand;
						float mod_cri = BattleLogicUtil.CalcAtkModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, Effects[i].IsCritical );
						int atk_val = (int)( atk * mod_atk * mod_cri );
						
						int def = Effects[i].DamageCharacter.Def;
						
						def = BattleLogicUtil.GetDefenceByBuffer( Effects[i].DamageCharacter );
						float mod_def = BattleLogicUtil.CalcDefModA( Effects[i].DamageCharacter );
						float mod_weak = BattleLogicUtil.CalcDefModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int def_val = (int)( def * mod_def * mod_weak );
						
						int dmg_min = (int)( atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd );
						float dmg_rate = def_val <= atk_val ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;
						
						int dmg = Mathf.Max( dmg_min, (int)( ( atk_val * BattleLoader.GetBattleCommonData().RateDmgOffset + ( atk_val - def_val ) * dmg_rate ) * mod_dd ) );
						
						// 弱点属性攻撃効果
						if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// 根性効果
						if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;

						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, add_bc_per, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;
						
						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// 属性メタの属性ダメージ
					if( Effects[i].SkillType == SuperComboInfo.SkillType.ELEMENT_DMAEGE )
					{
						// 攻撃値増減
						int atk_bonus = 0;
						// The bonus depends on the type matchup: skillValue1 when the attacker's
						// type has the advantage over the defender's, otherwise skillValue2. Both
						// are in thousandths, so 200 adds 0.2 to the attack modifier.
						if( BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) )
						{
							atk_bonus = Effects[i].AttackCharacter.Cards[0].Card.superCombo.skillValue1;
						}
						else
						{
							atk_bonus = Effects[i].AttackCharacter.Cards[0].Card.superCombo.skillValue2;
						}
						
						// ダメージ計算
						int atk = Effects[i].AttackCharacter.Atk;
						atk = BattleLogicUtil.GetAtackByBuffer( Effects[i].AttackCharacter );
						float mod_dd = BattleLogicUtil.CalcModDD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleInfoInternal.Players[_AttackPlayerIndex], BattleInfoInternal.Players[damage_player_index] );
						double add_bc_per = System.Math.Round( ( mod_dd - 1.0f ) * 100.0f, 1 );
						float mod_atk = BattleLogicUtil.CalcAtkModA( Effects[i].AttackCharacter ) + ( atk_bonus / 1000.0f );
						float mod_cri = BattleLogicUtil.CalcAtkModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter, Effects[i].IsCritical );
						int atk_val = (int)( atk * mod_atk * mod_cri );
						
						int def = Effects[i].DamageCharacter.Def;
						
						def = BattleLogicUtil.GetDefenceByBuffer( Effects[i].DamageCharacter );
						float mod_def = BattleLogicUtil.CalcDefModA( Effects[i].DamageCharacter );
						float mod_weak = BattleLogicUtil.CalcDefModD( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int def_val = (int)( def * mod_def * mod_weak );
						
						int dmg_min = (int)( atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd );
						float dmg_rate = def_val <= atk_val ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;
						
						int dmg = Mathf.Max( dmg_min, (int)( ( atk_val * BattleLoader.GetBattleCommonData().RateDmgOffset + ( atk_val - def_val ) * dmg_rate ) * mod_dd ) );
						
						// 弱点属性攻撃効果
						if( ( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT ) && _AttackPlayerIndex != 1 && BattleLogicUtil.IsAdvantageType((CardType)Effects[i].AttackCharacter.Character.cardType, (CardType)Effects[i].DamageCharacter.Character.cardType) == false)
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// 根性効果
						if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
						{
							dmg = (int)( dmg * ( float )BattleInfoInternal.StageEffectValue / 1000f );
						}
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;

						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, add_bc_per, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;
						
						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// HP比率攻撃
					if( Effects[i].SkillType == SuperComboInfo.SkillType.RATIO_DMAEGE )
					{
						// The skill value in thousandths is the fraction of HP removed, for
						// example 300 for 30 percent.
						float mod_rand = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) / 1000.0f;
						
						if( current_hit == 1 )
						{
							// 1ヒット目に現在のHPを記録する
							Effects[i].DamageCharacter.ScBeforeHp = Effects[i].DamageCharacter.CurrentHp;
						}
						
						// 1ヒット目に記録した現在のHPからダメージ
						int dmg = (int)( Effects[i].DamageCharacter.ScBeforeHp * mod_rand );
						
						// ヒット数でダメージ分割（切捨て）
						int dmg_hit = dmg / hit;

						// Every hit uses the HP recorded at hit 1, so the shares add up to a
						// fraction of the starting HP. With 9000 HP, a value of 300 and 3 hits,
						// each hit takes 900, 2700 in total. No stage scaling is applied in this
						// branch.
						Effects[i].DamageCharacter.CurrentHp -= dmg_hit;
						DebugTool.Log("DAMAGE : "+dmg_hit);
						
						// 最高ダメージ計算用に保持しておく
						BattleInfoInternal.Players[_AttackPlayerIndex].SetHighDamage( dmg_hit * hit );
						if( hit == current_hit && Effects[i].DamageCharacter.Character.characterType == Effects[i].DamagePlayer.CurrentCharacter.Character.characterType )
						{
							// 最大ヒット数回数だけコールバック
							_SkillHitEventHandler( _AttackPlayerIndex, dmg_hit * hit, 0, Effects[i].IsCritical );
						}

						float mod_counter = BattleLogicUtil.CalcCounterDamageMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter );
						int counter_damage = Mathf.Clamp( (int)( dmg_hit * mod_counter ), 0, Effects[i].AttackCharacter.CurrentHp - 1 );
						if( counter_damage < 0 )
						{
							counter_damage = 0;
						}
						Effects[i].AttackCharacter.CurrentHp -= counter_damage;
						
						int drain_heal = BattleLogicUtil.CalcDrainHeal( Effects[i].AttackCharacter, dmg_hit, BattleInfoInternal.Players[_AttackPlayerIndex] );
					}
					// Everything in this block applies once per demo, on the first hit, however
					// many hits the demo has. A skill type can match more than one check below;
					// AP_COST_ONE, for example, both sets the cost and adds a buffer.
					if( current_hit == 1 )
					{
						// HP固定設定
						if( Effects[i].SkillType == SuperComboInfo.SkillType.SELF_HP_CONST )
						{
							// The upper bound is the attacker's MaxHp, but the value is written to
							// the damaged character's HP. A skill value of 0 is raised to 1.
							int MaxHp = Effects[i].AttackCharacter.MaxHp;
							int skill_value = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
							skill_value = Mathf.Clamp( skill_value, 1, MaxHp );
							
							Effects[i].DamageCharacter.CurrentHp = skill_value;
						}
						// 回復
						// 対象回復
						if( Effects[i].SkillType == SuperComboInfo.SkillType.HEAL || Effects[i].SkillType == SuperComboInfo.SkillType.TARGET_HEAL )
						{
							// The heal is a fraction of the attacker's MaxHp, not the target's.
							// With MaxHp 5000 and a modifier of 0.2, the heal is 1000 before stage
							// effects.
							int MaxHp = Effects[i].AttackCharacter.MaxHp;
							
							// 回復量
							float mod_val = BattleLogicUtil.CalcHealMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) );
							int skill_value = (int)( MaxHp * mod_val );
							
							// 血ペ発動中
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.HEAL_INVALID )
							{
								skill_value = 0;
							}
							// 根性効果
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
							{
								skill_value = (int)( skill_value * ( float )BattleInfoInternal.StageEffectValue / 1000f );
							}
							
							// 死んでたら回復しません
							if( Effects[i].DamageCharacter.IsDead() )
							{
								skill_value = 0;
							}
							
							DebugTool.Log("HEAL : "+skill_value);
							
							// The heal is added to CurrentHp directly. If a blocking stage effect
							// or a dead target has zeroed it, HP is unchanged.
							Effects[i].DamageCharacter.CurrentHp += skill_value;
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.HEAL_CONST )
						{
							// A fixed heal taken straight from the skill value, with the same
							// stage and dead-target rules as the scaled heal.
							int skill_value = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.HEAL_INVALID )
							{
								skill_value = 0;
							}
							// 根性効果
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
							{
								skill_value = (int)( skill_value * ( float )BattleInfoInternal.StageEffectValue / 1000f );
							}
							
							// 死んでたら回復しません
							if( Effects[i].DamageCharacter.IsDead() )
							{
								skill_value = 0;
							}
							DebugTool.Log("HEAL : "+skill_value);
							
							Effects[i].DamageCharacter.CurrentHp += skill_value;
						}
						// 蘇生
						if( Effects[i].SkillType == SuperComboInfo.SkillType.RES )
						{
							// Revival follows the scaled heal, but the death check is reversed:
							// only a dead target gains HP, so using it on a living character adds
							// 0.
							int MaxHp = Effects[i].AttackCharacter.MaxHp;
							
							// 回復量
							float mod_val = BattleLogicUtil.CalcHealMod( Effects[i].AttackCharacter, Effects[i].DamageCharacter, BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) );
							int skill_value = (int)( MaxHp * mod_val );
							
							// 血ペ発動中
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.HEAL_INVALID )
							{
								skill_value = 0;
							}
							// 根性効果
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
							{
								skill_value = (int)( skill_value * ( float )BattleInfoInternal.StageEffectValue / 1000f );
							}
							// 死んでなかったら蘇生しません
							if( Effects[i].DamageCharacter.IsDead() == false )
							{
								skill_value = 0;
							}
							
							DebugTool.Log("HEAL : "+skill_value);
							
							Effects[i].DamageCharacter.CurrentHp += skill_value;
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.RES_CONST )
						{
							// A fixed-amount revival, with the same stage rules and the same
							// dead-only condition.
							int skill_value = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.HEAL_INVALID )
							{
								skill_value = 0;
							}
							// 根性効果
							if( BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE )
							{
								skill_value = (int)( skill_value * ( float )BattleInfoInternal.StageEffectValue / 1000f );
							}
							// 死んでなかったら蘇生しません
							if( Effects[i].DamageCharacter.IsDead() == false )
							{
								skill_value = 0;
							}
							
							DebugTool.Log("HEAL : "+skill_value);
							
							Effects[i].DamageCharacter.CurrentHp += skill_value;
						}
						// Raises the attacking player's AP ceiling by the skill value, kept within
						// BattleDefine.AP_MIN to AP_MAX.
						if( Effects[i].SkillType == SuperComboInfo.SkillType.AP_UP )
						{
							// APの上限値を増減
							Effects[i].AttackPlayer.ActionPointMax = Mathf.Clamp( ( Effects[i].AttackPlayer.ActionPointMax + BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) ), BattleDefine.AP_MIN, BattleDefine.AP_MAX );
						}
						// Lowers the defending player's AP ceiling by the skill value, within the
						// same bounds.
						if( Effects[i].SkillType == SuperComboInfo.SkillType.AP_DOWN )
						{
							// APの上限値を増減
							Effects[i].DamagePlayer.ActionPointMax = Mathf.Clamp( ( Effects[i].DamagePlayer.ActionPointMax - BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) ), BattleDefine.AP_MIN, BattleDefine.AP_MAX );
						}
						// Subtracts the skill value directly from the defending player's gauge.
						if( Effects[i].SkillType == SuperComboInfo.SkillType.SC_DOWN )
						{
							// ゲージを減らす
							Effects[i].DamagePlayer.ScCharge -= BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.AP_COST_ONE )
						{
							// A cost is replaced by the skill value only when it is above 1, so a
							// character already at cost 1 keeps its cost. The buffer branch
							// further down still adds an AP_COST_ONE buffer in both cases.
							if( Effects[i].DamageCharacter.ApCost > 1 )
							{
								// 一度元に戻せばそれ以上は効果が重ならない
								Effects[i].DamageCharacter.ApCost = BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType );
							}
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.CLEAR_DEBUFF )
						{
							// Iterating from the end lets RemoveAt run inside the loop without
							// skipping the element that slides into the removed slot.
							for( int j = Effects[i].DamageCharacter.Buffers.Count - 1; j >= 0 ; j -- )
							{
								if( Effects[i].DamageCharacter.Buffers[j].BufferType == BUFFER_TYPE.SC_DEBUFFER )
								{
									Effects[i].DamageCharacter.Buffers.RemoveAt(j);
								}
							}
							_BufferChangeEventHandler();
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.CLEAR_BUFF )
						{
							for( int j = Effects[i].DamageCharacter.Buffers.Count - 1; j >= 0 ; j -- )
							{
								// Removes SC buffs and buffers of type NONE; SC debuffs stay on
								// the character.
								if( Effects[i].DamageCharacter.Buffers[j].BufferType == BUFFER_TYPE.NONE || Effects[i].DamageCharacter.Buffers[j].BufferType == BUFFER_TYPE.SC_BUFFER )
								{
									Effects[i].DamageCharacter.Buffers.RemoveAt(j);
								}
							}
							_BufferChangeEventHandler();
						}
						// SCデバフ
						if( Effects[i].SkillType == SuperComboInfo.SkillType.ATK_DOWN ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DEF_DOWN ||
							Effects[i].SkillType == SuperComboInfo.SkillType.LOCK ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DAMAGE_OVER_TIME_CONST )
						{
							// Debuffs go on the damaged character with the skill's value, turn
							// count and icon. The last argument is 0 here, while the buff branch
							// passes the skill's targetType.
							BattleInfoBuffer buffer = new BattleInfoBuffer(
								Effects[i].SkillType,
								BUFFER_TYPE.SC_DEBUFFER,
								BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ),
								Effects[i].AttackCharacter.Cards[0].Card.superCombo.skillTurn,
								Effects[i].AttackCharacter.Cards[0].Card.superCombo.iconName,
								0 );
							Effects[i].DamageCharacter.AddBuffer( buffer );
						}
						// SCバフ
						if( Effects[i].SkillType == SuperComboInfo.SkillType.AP_RECOVER )
						{
							// With a non-negative skill value, the sum is at least the current AP,
							// so in practice the clamp caps the result at ActionPointMax. For
							// example, AP 3, value 2 and max 4 give 4.
							Effects[i].AttackPlayer.ActionPoint = Mathf.Clamp( ( Effects[i].AttackPlayer.ActionPoint + BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ) ), Effects[i].AttackPlayer.ActionPoint, Effects[i].AttackPlayer.ActionPointMax );
						}
						if( Effects[i].SkillType == SuperComboInfo.SkillType.CRI_DAMAGE_UP ||
							Effects[i].SkillType == SuperComboInfo.SkillType.KEEP_ALIVE ||
							Effects[i].SkillType == SuperComboInfo.SkillType.HEAL_OVER_TIME ||
							Effects[i].SkillType == SuperComboInfo.SkillType.HEAL_OVER_TIME_CONST ||
							Effects[i].SkillType == SuperComboInfo.SkillType.COUNTER_DAMAGE ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DRAIN_HEAL ||
							Effects[i].SkillType == SuperComboInfo.SkillType.CRI_UP_SC ||
							Effects[i].SkillType == SuperComboInfo.SkillType.AP_COST_ONE ||
							Effects[i].SkillType == SuperComboInfo.SkillType.ATK_UP_OVER_TIME ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DEF_UP_OVER_TIME ||
							Effects[i].SkillType == SuperComboInfo.SkillType.ATK_UP_FOR_ATACK ||
							Effects[i].SkillType == SuperComboInfo.SkillType.ATK_UP ||
							Effects[i].SkillType == SuperComboInfo.SkillType.ATK_UP_TO_DEF ||
							Effects[i].SkillType == SuperComboInfo.SkillType.ATK_UP_TO_HP ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DEF_UP_TO_ATK ||
							Effects[i].SkillType == SuperComboInfo.SkillType.DEF_UP_TO_HP )
						{
							// Buffs are attached to the effect's DamageCharacter, with the skill's
							// value, turn count and icon, and its targetType as the last argument.
							BattleInfoBuffer buffer = new BattleInfoBuffer(
								Effects[i].SkillType,
								BUFFER_TYPE.SC_BUFFER,
								BattleLogicUtil.GetScSkillValue( Effects[i].AttackCharacter.Cards[0].Card.superCombo, Effects[i].SkillType ),
								Effects[i].AttackCharacter.Cards[0].Card.superCombo.skillTurn,
								Effects[i].AttackCharacter.Cards[0].Card.superCombo.iconName,
								Effects[i].AttackCharacter.Cards[0].Card.superCombo.targetType );
							Effects[i].DamageCharacter.AddBuffer( buffer );
						}
					}
				}
			}
		}
	}
}
