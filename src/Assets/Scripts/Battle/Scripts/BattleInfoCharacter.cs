/*
 * Holds one combatant's battle state: stats summed from its character and cards, hit points, a
 * one-slot special stock and a list of timed buffers. The constructor adds the main card in full
 * and the other cards at a reduced rate. It then subtracts carried damage and registers the
 * initial buffers through AddBuffer, so the per-type stack limit applies from the start. Every hit
 * point change goes through CurrentHp, which clamps the value, records healing for HealHp to hand
 * out once, and clears buffers on death. TurnBuffer applies per-turn heal and damage through that
 * same setter and ages the buffers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
	public class BattleInfoCharacter
	{
	    public BattleInfoCharacter(CharacterInfo character, List<CardInfo> cards, int initial_damage, bool is_sub, List<BattleInfo2.BattleBcBuffer> bc_buffer)
		{
			this._StunValue = 0;
			this.Buffers = new List<BattleInfoBuffer>();
			this.Character = character;

			// カード情報を登録
			this.Cards = new List<BattleInfoCard>();
			// Only slots below CHARACTER_CARD_MAX are read and null entries are skipped, so a null
			// at slot 0 makes the next non-null card the main card, while BattleInfoCard keeps the
			// original slot index i.
			for(int i=0;i<BattleDefine.CHARACTER_CARD_MAX;++i)
			{
				if(i < cards.Count && cards[i] != null)
				{
					this.Cards.Add(new BattleInfoCard(cards[i], i));
				}
			}

			// ステータスを合計
			this.MaxHp = this.Character.hp;
			this._Atk = this.Character.atk;
			this._Def = this.Character.def;
			this.Cri = this.Character.cri;

			// The first registered card counts in full; the remaining cards are added below at
			// SUPPORT_ARTS_RATE.
			this.MaxHp += this.Cards[0].Card.hp;
			this._Atk += this.Cards[0].Card.atk;
			this._Def += this.Cards[0].Card.def;

			for(int i=1;i<this.Cards.Count;++i)
			{
				// Each support stat is truncated separately by the int cast: with a rate of 0.5, a
				// card with 15 atk adds 7.
				this.MaxHp += (int)(this.Cards[i].Card.hp *  BattleDefine.SUPPORT_ARTS_RATE);
				this._Atk += (int)(this.Cards[i].Card.atk * BattleDefine.SUPPORT_ARTS_RATE);
				this._Def += (int)(this.Cards[i].Card.def * BattleDefine.SUPPORT_ARTS_RATE);
			}

			// Carried damage cannot push StartHp below 0: MaxHp 1000 with 1200 initial damage
			// starts at 0.
			this.StartHp = Mathf.Clamp(this.MaxHp - initial_damage, 0, this.MaxHp);

			this._CurrentHp = this.StartHp;
			this._HealHp = 0;
			for(int i=0;i<bc_buffer.Count;++i)
			{
				this.AddBuffer(new BattleInfoBuffer((ComboSkillInfo.SkillType)bc_buffer[i].SkillType, BUFFER_TYPE.BC_BUFFER, bc_buffer[i].SkillValue, bc_buffer[i].SkillIcon, 0));
			}
			this.IsSub = is_sub;
			this.ScStock = 0;
		}

		public int Atk
		{
			// Boosts are added on read, so changing AtkBoost or DefBoost never alters the base
			// values summed in the constructor.
			get{return this._Atk + this.AtkBoost;}
		}

		public int Def
		{
			get{return this._Def + this.DefBoost;}
		}

	    public int MaxHp, StartHp, ScBeforeHp;
	    private int _CurrentHp, _HealHp, _StunValue;

	    private int _Atk, _Def;
	    public int Cri, AtkBoost, DefBoost;

		public CharacterInfo Character;

		public List<BattleInfoCard> Cards;

		public List<BattleInfoCard> CombinationCards;
		public List<BattleInfoCard> AttackSkillCards;
		public List<BattleInfoCard> DefenseSkillCards;

		public List<BattleInfoBuffer> Buffers;

		public int ApCost;

		public bool IsSub;

		private int _ScStock;

		public int CurrentHp{
			get{return this._CurrentHp;}
			set
			{
				bool b = false;
				// dif is taken from the requested value before clamping, so healing past MaxHp is
				// still counted in full: at 90 of 100, setting 120 stores 100 but adds 30 to
				// _HealHp.
				int dif = value - this._CurrentHp;
				foreach (BattleInfoBuffer buf in this.Buffers) {
					if (buf.SkillType == 2005) {
						b = true;
						break;
					}
				}
				// While any buffer of skill type 2005 is present the floor is 1 instead of 0, so
				// this setter cannot bring the character to 0 and its buffers are kept.
				if (b) {
					this._CurrentHp = Mathf.Clamp(value, 1, this.MaxHp);
				} else {
					this._CurrentHp = Mathf.Clamp(value, 0, this.MaxHp);
					if(this._CurrentHp == 0)
					{
						// Reaching 0 HP drops every buffer, including ones with infinite turns.
						this.ClearBuffer();
					}
				}
				if (0 < dif) {
					this._HealHp += dif;
				}
			}
		}

		public int HealHp{
			get
			{
				// Returns the total healed since the previous read and resets it, so each amount
				// is handed out only once.
				int hp = this._HealHp;
				this._HealHp = 0;
				return hp;
			}
		}

		public int ScStock
		{
			get{return this._ScStock;}
			set
			{
				// Stock is clamped to 0 or 1: setting 3 stores 1, and setting -2 stores 0.
				this._ScStock = value;
				if(this._ScStock < 0)
				{
					this._ScStock = 0;
				}
				if(1 < this._ScStock)
				{
					this._ScStock = 1;
				}
			}
		}

		public BattleInfoCard MainCard
		{
			get{return this.Cards[0];}
		}

		public bool IsDead()
		{
			if(this._CurrentHp <= 0)
			{
				return true;
			}

			return false;
		}

		public bool IsLock()
		{
			foreach (BattleInfoBuffer buf in this.Buffers) {
				if (buf.SkillType == 2004) {
					return true;
				}
			}
			return false;

		}

		public void AddBuffer(BattleInfoBuffer buffer)
		{
			this.Buffers.Add(buffer);

			// ＢＣバフの上限管理
			this.CheckBcBufferCount((ComboSkillInfo.SkillType)buffer.SkillType);
		}

		public int GetBufferCount(int skill_type)
		{
			int count = 0;
			for(int i=0;i<this.Buffers.Count;++i)
			{
				if(this.Buffers[i].SkillType == skill_type)
				{
					++count;
				}
			}
			return count;
		}

		//----------------------------------------
		// ＢＣバフの上限管理
		//----------------------------------------
		private void CheckBcBufferCount(ComboSkillInfo.SkillType type)
		{
			// Skill types above 999 have no stack limit.
			if(999 < (int)type)
			{
				return;
			}

			// Each pass removes the buffer of this type with the smallest SkillValue, taking the
			// earliest one on ties because only a strictly smaller value replaces the pick, until
			// the count is within BC_SKILL_STACK_MAX.
			while(BattleDefine.BC_SKILL_STACK_MAX < this.GetBufferCount((int)type))
			{
				int remove_index = BattleDefine.INVALID_ID;
				for(int i=0;i<this.Buffers.Count;++i)
				{
					if(this.Buffers[i].SkillType == (int)type)
					{
						if(remove_index == BattleDefine.INVALID_ID)
						{
							remove_index = i;
						}
						else if(this.Buffers[i].SkillValue < this.Buffers[remove_index].SkillValue)
						{
							remove_index = i;
						}
					}
				}
				this.Buffers.RemoveAt(remove_index);
			}
		}

		public void TurnBuffer()
		{
			// Walks backward so that RemoveAt does not shift entries not yet visited.
			for(int i = this.Buffers.Count - 1;0 <= i;--i)
			{
				if(this.Buffers[i].SkillType == 2006 || this.Buffers[i].SkillType == 2007)//HP自動回復
				{
					int heal = this.Buffers[i].SkillValue;
					if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE) {
						// StageEffectValue is in thousandths: 800 turns a heal of 100 into 80.
						heal = (int)((float)heal * BattleInfoInternal.StageEffectValue / 1000.0f);	//回復ダメージが変わる
					}
					this.CurrentHp += heal;
				}
				if(this.Buffers[i].SkillType == 2008)//HP自動ダメージ
				{
					int dmg = this.Buffers[i].SkillValue;
					if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE) {
						dmg = (int)((float)dmg * BattleInfoInternal.StageEffectValue / 1000.0f);	//回復ダメージが変わる
					}
					// Damage is capped at CurrentHp - 1 so a tick never kills: at 50 HP a tick of
					// 80 removes 49 and leaves 1.
					this.CurrentHp -= Mathf.Clamp(dmg, 0, this.CurrentHp - 1);
				}
				// Buffers with INFINITY_VALUE turns never count down, so they are never removed
				// here; all others are removed once Turn reaches 0.
				if(this.Buffers[i].Turn != BattleDefine.INFINITY_VALUE)
				{
					--this.Buffers[i].Turn;
				}
				if(0 < this.Buffers[i].BaseTurn)
				{
					--this.Buffers[i].BaseTurn;
				}
				if(this.Buffers[i].Turn <= 0)
				{
					this.Buffers.RemoveAt(i);
				}
			}
		}

		public void ClearBuffer()
		{
			// Assigns a new list instead of emptying the old one, so any reference to the previous
			// list keeps its entries.
			this.Buffers = new List<BattleInfoBuffer>();
		}
	}
}
