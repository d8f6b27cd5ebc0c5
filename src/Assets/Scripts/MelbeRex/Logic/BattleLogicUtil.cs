/*
 * Static helpers for the battle rules: they build attack and super-combo effects, pick skill
 * targets and values, roll criticals, and fold each character's Buffers into per-mille damage,
 * heal and charge multipliers. They also simulate a normal hit, assign AP costs, and choose enemy
 * or auto-play actions. CreateSp splits a compound skill type into parts, asks GetScSkillTargets
 * for each part's targets, and emits one BattleEffect per target. SimulateNormalDamage combines
 * CalcModDD, CalcAtkModA/D and CalcDefModA/D, and the Simulate* methods feed its numbers into
 * LotNextAttacker's choice. Shared state is read from BattleInfoInternal (players, turn, tutorial
 * pattern, stage effect) and from BattleLoader's common data; ApplyApCost and CalcDrainHeal are
 * the methods here that write values back into characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;  // OrderByに必要

namespace MelbeRex
{
	/// <summary>
	/// バトルロジック関連の小さい処理を纏めたユーティリティ.
	/// </summary>
	public static class BattleLogicUtil
	{
		/// <summary>
		/// 通常ダメージエフェクト生成.
		/// </summary>
		public static BattleEffect CreateNormalDamage(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			BattleInfoPlayer attack_player,
			BattleInfoPlayer damage_player
			)
		{
			// Normal hits use label BASE_ATTACK_1 with the critical flag false. The arguments go
			// players first and then characters, unlike this method's own parameter order.
			BattleEffect result = BattleEffect.CreateAttackEffect(
				attack_player, damage_player,
				attack_character, damage_character,
				DEMO_LABEL.BASE_ATTACK_1,
				false
				);

			return result;
		}

		/// <summary>
		/// 会心のダメージエフェクト生成.
		/// </summary>
		public static BattleEffect CreateCriticalDamage(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			BattleInfoPlayer attack_player,
			BattleInfoPlayer damage_player
			)
		{

			// Same call as CreateNormalDamage except for label BASE_ATTACK_2 and the critical flag
			// set to true.
			BattleEffect result = BattleEffect.CreateAttackEffect(
				attack_player, damage_player,
				attack_character, damage_character,
				DEMO_LABEL.BASE_ATTACK_2,
				true
				);

			return result;

		}


		/// <summary>
		/// SPによるエフェクト生成.
		/// </summary>
		public static List<BattleEffect> CreateSp(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			BattleInfoPlayer attack_player,
			BattleInfoPlayer damage_player
			)
		{

			// The combo is read from the first card of attack_player's current character, not from
			// the attack_character parameter, which is only passed on as the effect's source.
			SuperComboInfo super_combo = attack_player.Characters[attack_player.CurrentCharacterIndex].Cards[0].Card.superCombo;



			// One effect per (skill part, target) pair accumulates here in skill order, so the
			// effects of a DAMAGE part come before those of its secondary part.
			List<BattleEffect> result = new List<BattleEffect>();

			// スキルを分解.
			List<SuperComboInfo.SkillType> skills = new List<SuperComboInfo.SkillType>();
			// Compound types are split into parts because GetScSkillTargets handles only single
			// types and just logs an error for compound ones. Each compound becomes DAMAGE
			// followed by its secondary effect. Example: DAMAGE_AP_UP becomes [DAMAGE, AP_UP], so
			// the damage hits the opposing side while AP_UP targets damage_player's current
			// character.
			switch ((SuperComboInfo.SkillType)super_combo.skillType)
			{
				case SuperComboInfo.SkillType.DAMAGE_HEAL:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.HEAL);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_RES:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.RES);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_CLEAR_BUFF:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.CLEAR_BUFF);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_CLEAR_DEBUFF:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.CLEAR_DEBUFF);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_AP_COST_ONE:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.AP_COST_ONE);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_DEF_DOWN:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.DEF_DOWN);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_AP_UP:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.AP_UP);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_CRI_DAMAGE_UP:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.CRI_DAMAGE_UP);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_ATK_DOWN:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.ATK_DOWN);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_HEAL_OVER_TIME:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.HEAL_OVER_TIME);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_HEAL_CONST:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.HEAL_CONST);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_KEEP_ALIVE:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.KEEP_ALIVE);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_RES_CONST:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.RES_CONST);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_CRI_UP_SC:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.CRI_UP_SC);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_TARGET_HEAL:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.TARGET_HEAL);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_DRAIN_HEAL:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.DRAIN_HEAL);
					}break;
				//--
				case SuperComboInfo.SkillType.SELF_HP_CONST_DAMAGE:
					{
						// This is the one pairing whose secondary part comes first: SELF_HP_CONST
						// is listed before DAMAGE, so its effects precede the damage effects in
						// the result.
						skills.Add(SuperComboInfo.SkillType.SELF_HP_CONST);
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
					}break;
				case SuperComboInfo.SkillType.DAMEGE_ATK_UP_FOR_ATACK:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.ATK_UP_FOR_ATACK);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_ATK_UP_OVER_TIME:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.ATK_UP_OVER_TIME);
					}break;
				case SuperComboInfo.SkillType.DAMEGE_COUNTER_DAMAGE:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.COUNTER_DAMAGE);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_ATK_UP_TO_DEF:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.ATK_UP_TO_DEF);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_DEF_UP_TO_ATK:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.DEF_UP_TO_ATK);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_ATK_UP_TO_HP:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.ATK_UP_TO_HP);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_DEF_UP_TO_HP:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.DEF_UP_TO_HP);
					}break;
				case SuperComboInfo.SkillType.DAMAGE_AP_RECOVER:
					{
						skills.Add(SuperComboInfo.SkillType.DAMAGE);
						skills.Add(SuperComboInfo.SkillType.AP_RECOVER);
					}break;
				default:
					// Any other value, single types included, passes through as the only part. An
					// unrecognised value also gets here; GetScSkillTargets then returns no targets
					// and one effect with a null target is produced.
					skills.Add((SuperComboInfo.SkillType)super_combo.skillType); break;
			}




			// スキル毎にエフェクト生成.
			for (int i = 0; i < skills.Count; ++i)
			{
				//ターゲットリストを生成.
				List<BattleInfoCharacter> skill_target_list = GetScSkillTargets(attack_player, damage_player, skills[i], (SuperComboInfo.TargetType)super_combo.targetType);


				// エフェクトラベル.
				DEMO_LABEL skill_label = (DEMO_LABEL)(super_combo.demoId < 3 ? DEMO_LABEL.SC_DEFINE_1 + super_combo.demoId
																			 : DEMO_LABEL.SC_ENEMY_1 + super_combo.demoId - 3);
																			// 敵の掛け声は、SC_ENRMY_1..3まで.

				if (skill_target_list.Count != 0)
				{
					// Every target of this part gets its own effect, all with the same skill_label
					// taken from demoId. Values 0 to 2 map to SC_DEFINE_1 plus demoId, and larger
					// values map to SC_ENEMY_1 plus demoId minus 3, so demoId 4 gives SC_ENEMY_1 +
					// 1. All parts share the combo's single targetType.
					for (int j = 0; j < skill_target_list.Count; ++j)
					{
						result.Add(BattleEffect.CreateSpEffect(attack_player, damage_player,
													attack_character, skill_target_list[j],
													skill_label, skills[i],
													super_combo.demoEffectId, super_combo.demoFaceId, super_combo.demoMessage, super_combo.demoVoiceLabel));
					}
				}
				else
				{
					// With no targets (for example a RES part with ALL when nobody is dead), one
					// effect with a null target is still added, so every skill part yields at
					// least one effect.
					result.Add(BattleEffect.CreateSpEffect(attack_player, damage_player,
															attack_character, null,
															skill_label, skills[i],
															super_combo.demoEffectId, super_combo.demoFaceId, super_combo.demoMessage, super_combo.demoVoiceLabel));
				}

			}


			// Never empty: every switch branch adds at least one part, and every part adds at
			// least one effect.
			return result;
		}


		///<summary>
		/// 会心の抽選を行う.
		///</summary>
		public static bool LotCritical(BattleInfoCharacter character, BattleInfoCard card)
		{
			// チュートリアル会心が起きない場合
			if (BattleInfoInternal.TutorialPattern != 0)
			{
				// Any nonzero TutorialPattern disables criticals outright, before buffs are summed
				// and before any BattleRandom draw is made.
				return false;
			}

			// 会心値は BI_CharacterのCri値とMasterの会心色の値を足して1/1024.
			int cri = character.Cri;
			// The base Cri gets every B_1_1_CRI and ATTACK_TARGET_CRI buff value added, so stacked
			// buffs sum. Example: Cri 30 plus buffs of 20 and 50 gives 100.
			foreach (var item in character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.B_1_1_CRI ||
					item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.ATTACK_TARGET_CRI)
				{
					cri += item.SkillValue;
				}
			}

			// cri is compared with a draw from BattleRandom.Range(0, 1000). With cri 100 the roll
			// succeeds whenever the draw is below 100, so higher cri raises the chance directly.
			if (BattleRandom.Range(0, 1000) < cri)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// スキル名からターゲットリストを取得.
		/// </summary>
		public static List<BattleInfoCharacter> GetScSkillTargets(
			BattleInfoPlayer attack_player,
			BattleInfoPlayer damage_player,
			SuperComboInfo.SkillType skill_type,
			SuperComboInfo.TargetType target_type
			)
		{

			// An empty list means no targets; CreateSp then emits a single effect with a null
			// target for that part.
			List<BattleInfoCharacter> result = new List<BattleInfoCharacter>();

			switch (skill_type)
			{
				// 相手側がターゲット.
				case SuperComboInfo.SkillType.AP_UP:
				// These opponent-side effects ignore target_type and always take damage_player's
				// current character, with no dead check.
				case SuperComboInfo.SkillType.AP_DOWN:
				case SuperComboInfo.SkillType.SC_DOWN:
					{
						result.Add(damage_player.CurrentCharacter);
					}break;

				// 蘇生系.
				case SuperComboInfo.SkillType.RES:
				case SuperComboInfo.SkillType.RES_CONST:
					{
						// Revival only picks dead members of attack_player. FORWARD takes the
						// first dead one in Characters order, and any target type other than
						// FORWARD or ALL yields an empty list.
						if (target_type == SuperComboInfo.TargetType.FORWARD)
						{
							// All dead members are collected only so the first can be taken; with
							// nobody dead, nothing is added.
							List<BattleInfoCharacter> list = new List<BattleInfoCharacter>();

							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (attack_player.Characters[i].IsDead())
								{
									list.Add(attack_player.Characters[i]);
								}
							}

							if (list.Count != 0)
							{
								result.Add(list[0]);
							}
						}
						else if (target_type == SuperComboInfo.TargetType.ALL)
						{
							// ALL revives every dead member of the attacking side, in Characters
							// order.
							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (attack_player.Characters[i].IsDead())
								{
									result.Add(attack_player.Characters[i]);
								}
							}
						}
					}break;

				//defenis--
				case SuperComboInfo.SkillType.DAMAGE:
				case SuperComboInfo.SkillType.DAMAGE_CONST:
				case SuperComboInfo.SkillType.DAMAGE_PENETRATE:
				case SuperComboInfo.SkillType.DAMAGE_RANDOM:
				case SuperComboInfo.SkillType.ELEMENT_DMAEGE:
				case SuperComboInfo.SkillType.RATIO_DMAEGE:
				case SuperComboInfo.SkillType.ATK_DOWN:
				case SuperComboInfo.SkillType.DEF_DOWN:
				case SuperComboInfo.SkillType.LOCK:
				case SuperComboInfo.SkillType.DAMAGE_OVER_TIME_CONST:
				case SuperComboInfo.SkillType.CLEAR_BUFF:
					{
						// 相手陣営がターゲット.
						if (target_type == SuperComboInfo.TargetType.FORWARD)
						{
							// FORWARD takes damage_player's current character without a dead
							// check. The ALL and colour branches below take only living members,
							// and the colour filters compare Character.cardType with the CardType
							// value.
							result.Add(damage_player.CurrentCharacter);
						}
						else if (target_type == SuperComboInfo.TargetType.ALL)
						{
							// ALL takes every living member of the opposing side, in Characters
							// order.
							for (int i = 0; i < damage_player.Characters.Count; ++i)
							{
								if (!damage_player.Characters[i].IsDead())
								{
									result.Add(damage_player.Characters[i]);
								}
							}
						}
						else if (target_type == SuperComboInfo.TargetType.ALL_RED)
						{
							// ALL_RED, ALL_GREEN and ALL_BLUE narrow ALL to living members of that
							// card type. Any other target type leaves the list empty.
							for (int i = 0; i < damage_player.Characters.Count; ++i)
							{
								if (!damage_player.Characters[i].IsDead() &&
									damage_player.Characters[i].Character.cardType == (int)CardType.Red)
								{
									result.Add(damage_player.Characters[i]);
								}
							}
						}
						else if (target_type == SuperComboInfo.TargetType.ALL_GREEN)
						{
							for (int i = 0; i < damage_player.Characters.Count; ++i)
							{
								if (!damage_player.Characters[i].IsDead() &&
									damage_player.Characters[i].Character.cardType == (int)CardType.Green)
								{
									result.Add(damage_player.Characters[i]);
								}
							}
						}
						else if (target_type == SuperComboInfo.TargetType.ALL_BLUE)
						{
							for (int i = 0; i < damage_player.Characters.Count; ++i)
							{
								if (!damage_player.Characters[i].IsDead() &&
									damage_player.Characters[i].Character.cardType == (int)CardType.Blue)
								{
									result.Add(damage_player.Characters[i]);
								}
							}
						}
					}break;
					//attackers-
				case SuperComboInfo.SkillType.HEAL:
				case SuperComboInfo.SkillType.HEAL_CONST:
				case SuperComboInfo.SkillType.DRAIN_HEAL:
				case SuperComboInfo.SkillType.SELF_HP_CONST:
				case SuperComboInfo.SkillType.ATK_UP_TO_DEF:
				case SuperComboInfo.SkillType.DEF_UP_TO_ATK:
				case SuperComboInfo.SkillType.ATK_UP_TO_HP:
				case SuperComboInfo.SkillType.DEF_UP_TO_HP:
				case SuperComboInfo.SkillType.AP_RECOVER:
				case SuperComboInfo.SkillType.COUNTER_DAMAGE:
				case SuperComboInfo.SkillType.CRI_DAMAGE_UP:
				case SuperComboInfo.SkillType.KEEP_ALIVE:
				case SuperComboInfo.SkillType.HEAL_OVER_TIME:
				case SuperComboInfo.SkillType.HEAL_OVER_TIME_CONST:
				case SuperComboInfo.SkillType.ATK_UP_OVER_TIME:
				case SuperComboInfo.SkillType.DEF_UP_OVER_TIME:
				case SuperComboInfo.SkillType.CRI_UP_SC:
				case SuperComboInfo.SkillType.ATK_UP:
				case SuperComboInfo.SkillType.CLEAR_DEBUFF:
				case SuperComboInfo.SkillType.AP_COST_ONE:
					{
						// 味方陣営がターゲット.
						if (target_type == SuperComboInfo.TargetType.FORWARD)
						{
							// Same target rules as the opposing-side group, applied to
							// attack_player instead: FORWARD is the side's own current character,
							// and ALL and the colour types take living allies.
							result.Add(attack_player.CurrentCharacter);
						}
						else if (target_type == SuperComboInfo.TargetType.ALL)
						{
							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (!attack_player.Characters[i].IsDead())
								{
									result.Add(attack_player.Characters[i]);
								}
							}
						}


						// SP新スキル追加--
						else if(target_type == SuperComboInfo.TargetType.ALL_RED)
						{
							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (!attack_player.Characters[i].IsDead() &&
										attack_player.Characters[i].Character.cardType == (int)CardType.Red)
								{
									result.Add(attack_player.Characters[i]);
								}
							}
						}
						else if(target_type == SuperComboInfo.TargetType.ALL_GREEN)
						{
							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (!attack_player.Characters[i].IsDead() &&
										attack_player.Characters[i].Character.cardType == (int)CardType.Green)
								{
									result.Add(attack_player.Characters[i]);
								}
							}
						}
						else if (target_type == SuperComboInfo.TargetType.ALL_BLUE)
						{
							for (int i = 0; i < attack_player.Characters.Count; ++i)
							{
								if (!attack_player.Characters[i].IsDead() &&
										attack_player.Characters[i].Character.cardType == (int)CardType.Blue)
								{
									result.Add(attack_player.Characters[i]);
								}
							}
						}

					}break;

				// TARGET_HEAL picks the single living ally with the lowest HP percentage and
				// ignores target_type. The search starts at 100 and uses a strict less-than, so a
				// team at full HP yields no target, and on a tie the earlier character in
				// Characters wins. Example: allies at 500/1000 (50%) and 300/1000 (30%) give the
				// 30% one.
				case SuperComboInfo.SkillType.TARGET_HEAL:

					// HP割合が最も低い味方がターゲット.
					float target_hp_rate = 100.0f;
					BattleInfoCharacter target = null;
					for (int i = 0; i < attack_player.Characters.Count; ++i)
					{
						if (!attack_player.Characters[i].IsDead())
						{
							// The percentage is computed in float, so 300 of 1000 HP gives 30.0
							// rather than an integer-truncated 0.
							float rate = ((float)attack_player.Characters[i].CurrentHp / (float)attack_player.Characters[i].MaxHp) * 100.0f;
							if (rate < target_hp_rate)
							{
								target_hp_rate = rate;
								target = attack_player.Characters[i];
							}
						}
					}
					if (target != null)
					{
						result.Add(target);
					}
					break;

				// 特殊.
				case SuperComboInfo.SkillType.ATK_UP_FOR_ATACK:
					{
						// アタッカーのみ.
						for (int i = 0; i < attack_player.Characters.Count; ++i)
						{
							// Only living allies whose charaType equals CharaType.Attack are
							// chosen; target_type plays no part in this case.
							if (!attack_player.Characters[i].IsDead() &&
								attack_player.Characters[i].Character.charaType == (int)CharaType.Attack)
							{
								result.Add(attack_player.Characters[i]);
							}
						}
					}break;

				case SuperComboInfo.SkillType.DAMAGE_HEAL:
				case SuperComboInfo.SkillType.DAMAGE_RES:
				case SuperComboInfo.SkillType.DAMAGE_CLEAR_BUFF:
				case SuperComboInfo.SkillType.DAMAGE_CLEAR_DEBUFF:
				case SuperComboInfo.SkillType.DAMAGE_AP_COST_ONE:
				case SuperComboInfo.SkillType.DAMAGE_DEF_DOWN:
				case SuperComboInfo.SkillType.DAMAGE_AP_UP:
				case SuperComboInfo.SkillType.DAMAGE_CRI_DAMAGE_UP:
				case SuperComboInfo.SkillType.DAMAGE_ATK_DOWN:
				case SuperComboInfo.SkillType.DAMAGE_HEAL_OVER_TIME:
				case SuperComboInfo.SkillType.DAMAGE_HEAL_CONST:
				case SuperComboInfo.SkillType.DAMAGE_KEEP_ALIVE:
				case SuperComboInfo.SkillType.DAMAGE_RES_CONST:
				case SuperComboInfo.SkillType.DAMAGE_CRI_UP_SC:
				case SuperComboInfo.SkillType.DAMAGE_TARGET_HEAL:
				case SuperComboInfo.SkillType.DAMAGE_DRAIN_HEAL:
					// Compound types must be split before this call, as CreateSp does. Reaching
					// here only logs an error and returns an empty list.
					DebugTool.LogError("Wrong Operation : BattleLogicUtil GetScSkillTargets");
					break;
			}

			return result;
		}

		/// <summary>
		/// Picks targets for a ComboSkillInfo skill, always on attack_player's side. The ALL and
		/// colour filters follow the same living-member and cardType rules as GetScSkillTargets.
		/// </summary>
		public static List<BattleInfoCharacter> GetBcSkillTargets(
			BattleInfoPlayer attack_player,
			ComboSkillInfo.SkillType skill_type,
			ComboSkillInfo.TargetType target_type
			)
		{

			List<BattleInfoCharacter> result = new List<BattleInfoCharacter>();


            // 味方陣営がターゲット.
            if (target_type == ComboSkillInfo.TargetType.FORWARD)
            {
                // FORWARD prefers the next character whenever NextCharacterIndex is not
                // BattleDefine.INVALID_ID and otherwise falls back to the current one. Neither
                // choice is checked for death.
                if(attack_player.NextCharacterIndex != BattleDefine.INVALID_ID)
                {
                    result.Add(attack_player.NextCharacter);
                }
                else
                {
                    result.Add(attack_player.CurrentCharacter);
                }
                
            }
            else if (target_type == ComboSkillInfo.TargetType.ALL)
            {
                for (int i = 0; i < attack_player.Characters.Count; ++i)
                {
                    if (!attack_player.Characters[i].IsDead())
                    {
                        result.Add(attack_player.Characters[i]);
                    }
                }
            }


            // SP新スキル追加--
            else if (target_type == ComboSkillInfo.TargetType.ALL_RED)
            {
                for (int i = 0; i < attack_player.Characters.Count; ++i)
                {
                    if (!attack_player.Characters[i].IsDead() &&
                            attack_player.Characters[i].Character.cardType == (int)CardType.Red)
                    {
                        result.Add(attack_player.Characters[i]);
                    }
                }
            }
            else if (target_type == ComboSkillInfo.TargetType.ALL_GREEN)
            {
                for (int i = 0; i < attack_player.Characters.Count; ++i)
                {
                    if (!attack_player.Characters[i].IsDead() &&
                            attack_player.Characters[i].Character.cardType == (int)CardType.Green)
                    {
                        result.Add(attack_player.Characters[i]);
                    }
                }
            }
            else if (target_type == ComboSkillInfo.TargetType.ALL_BLUE)
            {
                for (int i = 0; i < attack_player.Characters.Count; ++i)
                {
                    if (!attack_player.Characters[i].IsDead() &&
                            attack_player.Characters[i].Character.cardType == (int)CardType.Blue)
                    {
                        result.Add(attack_player.Characters[i]);
                    }
                }
            }


			// Unlisted target types return an empty list.
			return result;
		}

		/// <summary>
		/// SCのスキルの発動値取得.
		/// </summary>
		public static int GetScSkillValue(SuperComboInfo skill, SuperComboInfo.SkillType type)
		{
			// Damage types read skillValue1, and heal, revive and self-HP types read skillValue2,
			// whether or not the combo is compound.
			switch (type)
			{
				case SuperComboInfo.SkillType.DAMAGE:
				case SuperComboInfo.SkillType.DAMAGE_CONST:
				case SuperComboInfo.SkillType.DAMAGE_PENETRATE:
				case SuperComboInfo.SkillType.RATIO_DMAEGE:
					return skill.skillValue1;
				case SuperComboInfo.SkillType.HEAL:
				case SuperComboInfo.SkillType.HEAL_CONST:
				case SuperComboInfo.SkillType.RES:
				case SuperComboInfo.SkillType.RES_CONST:
				case SuperComboInfo.SkillType.TARGET_HEAL:
				case SuperComboInfo.SkillType.DRAIN_HEAL:
				case SuperComboInfo.SkillType.SELF_HP_CONST:
					return skill.skillValue2;
				case SuperComboInfo.SkillType.ATK_UP_TO_DEF:
				case SuperComboInfo.SkillType.DEF_UP_TO_ATK:
				case SuperComboInfo.SkillType.ATK_UP_TO_HP:
				case SuperComboInfo.SkillType.DEF_UP_TO_HP:
				case SuperComboInfo.SkillType.AP_RECOVER:
                case SuperComboInfo.SkillType.ATK_DOWN:
				case SuperComboInfo.SkillType.DEF_DOWN:
				case SuperComboInfo.SkillType.CRI_DAMAGE_UP:
				case SuperComboInfo.SkillType.HEAL_OVER_TIME:
				case SuperComboInfo.SkillType.HEAL_OVER_TIME_CONST:
				case SuperComboInfo.SkillType.DAMAGE_OVER_TIME_CONST:
				case SuperComboInfo.SkillType.ATK_UP_OVER_TIME:
				case SuperComboInfo.SkillType.DEF_UP_OVER_TIME:
				case SuperComboInfo.SkillType.CRI_UP_SC:
				case SuperComboInfo.SkillType.ATK_UP_FOR_ATACK:
				case SuperComboInfo.SkillType.ATK_UP:
				case SuperComboInfo.SkillType.AP_UP:
				case SuperComboInfo.SkillType.AP_COST_ONE:
				case SuperComboInfo.SkillType.AP_DOWN:
				case SuperComboInfo.SkillType.SC_DOWN:
				case SuperComboInfo.SkillType.COUNTER_DAMAGE:
					// Here the field depends on whether the combo's own skillType is exactly the
					// requested type. A single-effect DEF_DOWN combo reads skillValue1, while the
					// DEF_DOWN part split out of DAMAGE_DEF_DOWN reads skillValue2, because that
					// combo's skillValue1 serves its DAMAGE part.
					return ((int)skill.skillType == (int)type) ? skill.skillValue1 : skill.skillValue2;

				case SuperComboInfo.SkillType.DAMAGE_RANDOM:
					// DAMAGE_RANDOM draws between skillValue1 and skillValue2 through
					// BattleRandom.PseudoRange, so repeated calls may return different amounts.
					return BattleRandom.PseudoRange(skill.skillValue1, skill.skillValue2);
				default:
					// Every other type, such as LOCK, CLEAR_BUFF, CLEAR_DEBUFF, KEEP_ALIVE or
					// ELEMENT_DMAEGE, has no value here and gets 0.
					return 0;
			}
		}

		//--

		/// <summary>
		/// 相性有利かどうか.
		/// </summary>
		public static bool IsAdvantageType(CardType attack_type, CardType damage_type)
		{
			// Advantage is the cycle Red over Green, Green over Blue and Blue over Red. The same
			// colour, or any other CardType value, counts as neither advantage nor disadvantage.
			if (attack_type == CardType.Red && damage_type == CardType.Green)
			{
				return true;
			}
			if (attack_type == CardType.Green && damage_type == CardType.Blue)
			{
				return true;
			}
			if (attack_type == CardType.Blue && damage_type == CardType.Red)
			{
				return true;
			}
			return false;
		} 

		/// <summary>
		/// 相性不利かどうか.
		/// </summary>
		public static bool IsDisAdvantageType(CardType attack_type, CardType damage_type)
		{
			// The exact reverse of IsAdvantageType, so for any pair at most one of the two returns
			// true.
			if (attack_type == CardType.Red && damage_type == CardType.Blue)
			{
				return true;
			}
			if (attack_type == CardType.Green && damage_type == CardType.Red)
			{
				return true;
			}
			if (attack_type == CardType.Blue && damage_type == CardType.Green)
			{
				return true;
			}
			return false;
		}



		/// <summary>
		/// スキルのアイコン名をバフのアイコン名に変換する.
		/// </summary>
		public static string SkillIconNameToBufferIconName(string skill_icon_name)
		{
			// Replaces every occurrence of "SK" with "ST", not only a leading one.
			return skill_icon_name.Replace("SK", "ST");
		}


		/// <summary>
		/// DDのダメージ補正値を計算する.
		/// </summary>
		public static float CalcModDD(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			BattleInfoPlayer attack_player,
			BattleInfoPlayer damage_player
			)
		{
			// The multiplier starts at 1.0 and moves by per-mille buff values, so a SkillValue of
			// 200 shifts it by 0.2. Attacker buffs raise it and defender buffs lower it. The total
			// is clamped at 0 from below, so SimulateNormalDamage can scale damage down to zero
			// but never below.
			float result = 1.0f;

			// 味方ダメージ上昇バフ.
			foreach (var item in attack_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_PLUS)
				{
					result += item.SkillValue / 1000.0f;
				}


				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_PLUS_WITH_HP)
				{
					// This bonus scales with the attacker's remaining HP: at 500/1000 HP, a buff
					// of 200 adds 0.1.
					float current_rate = (float)attack_character.CurrentHp / (float)attack_character.MaxHp;
					result += current_rate * item.SkillValue / 1000.0f;
				}

				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_PLUS_WITH_HP_INV)
				{
					// This bonus scales inversely, growing as the attacker's HP falls: at 250/1000
					// HP, a buff of 200 adds 0.15.
					float current_rate = 1.0f - ((float)attack_character.CurrentHp / (float)attack_character.MaxHp);


					// At exactly 1 HP the rate is forced to the full 1.0, so the whole buff value
					// applies instead of, say, 0.999 with 1000 MaxHp.
					if (attack_character.CurrentHp == 1){
						current_rate = 1;
					}

					result += current_rate * item.SkillValue / 1000.0f;
				}
	
				else if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_PLUS_WITH_MTA)
				{
					// Half the buff always applies, and the other half scales with ActionPointMax
					// over BattleDefine.AP_MAX. With ActionPointMax at half of AP_MAX, a buff of
					// 200 adds 0.05 + 0.1 = 0.15.
					float current_rate = (float)attack_player.ActionPointMax / (float)BattleDefine.AP_MAX;
					float buffer_rate = item.SkillValue / 1000.0f;

					// ap最大値による変化分＋初期値.
					result += (current_rate * 0.5f) * buffer_rate + 0.5f * buffer_rate;
				}
				// The colour-limited bonuses test the defender's card type, so a RED_PLUS buff
				// only counts against red targets.
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_RED_PLUS && damage_character.Character.cardType == (int)CardType.Red)
				{
					result += item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_GREEN_PLUS && damage_character.Character.cardType == (int)CardType.Green)
				{
					result += item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_BLUE_PLUS && damage_character.Character.cardType == (int)CardType.Blue)
				{
					result += item.SkillValue / 1000.0f;
				}



			}

			// 相手ダメージ下降バフ.
			foreach (var item in damage_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_MINUS)
				{
					result -= item.SkillValue / 1000.0f;
				}

				 if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_MINUS_WITH_HP)
				{
					// The plain WITH_HP reduction uses the defender's missing HP, so the more hurt
					// the defender, the larger the cut; 1 HP again forces the full value. Example:
					// 250/1000 HP with a buff of 200 subtracts 0.15.
					float current_rate = 1.0f - ((float)damage_character.CurrentHp / (float)damage_character.MaxHp);

					if (damage_character.CurrentHp == 1)
					{
						current_rate = 1;
					}

					result -= current_rate * item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_MINUS_WITH_HP_INV)
				{
					// The _INV reduction uses remaining HP instead: a defender at full HP with a
					// buff of 200 subtracts the whole 0.2.
					float current_rate = (float)damage_character.CurrentHp / (float)damage_character.MaxHp;
					result -= current_rate * item.SkillValue / 1000.0f;
				}
				else if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_MINUS_WITH_MTA)
				{
					// Same half-fixed, half-scaled formula as on the attacker side, but using
					// damage_player's ActionPointMax.
					float current_rate = (float)damage_player.ActionPointMax / (float)BattleDefine.AP_MAX;
					float buffer_rate = item.SkillValue / 1000.0f;

					// ap最大値による変化分＋初期値.
					result -= (current_rate * 0.5f) * buffer_rate + 0.5f * buffer_rate;
				}

				// The colour-limited reductions test the attacker's card type, the reverse of the
				// attacker-side bonuses.
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_RED_MINUS &&
					attack_character.Character.cardType == (int)CardType.Red)
				{
					result -= item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_GREEN_MINUS &&
                    attack_character.Character.cardType == (int)CardType.Green)
				{
					result -= item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DD_MOD_D_ONLY_BLUE_MINUS && 
                    attack_character.Character.cardType == (int)CardType.Blue)
				{
					result -= item.SkillValue / 1000.0f;
				}


			}

			// Bounded only at 0; there is no upper limit.
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;

		/// <summary>
		/// AtkのA補正値.
		/// </summary>
		public static float CalcAtkModA(BattleInfoCharacter attack_character)
		{
			// Starts at 1.0. ATK_MOD_A_MINUS buffs subtract, and ATTACK_UP_TAG or B_1_1_ATK buffs
			// add, each per mille and all stacking.
			float result = 1.0f;

			foreach (var item in attack_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.ATK_MOD_A_MINUS)
				{
					result -= item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.ATTACK_UP_TAG ||
					item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.B_1_1_ATK)
				{
					result += item.SkillValue / 1000.0f;
				}

				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.OVERTIME_ATK)
				{
					// Turns elapsed since the buff began, measured as Turn minus BaseTurn.
					int tern = item.Turn - item.BaseTurn;
					if (tern == 0) { tern = item.SkillValue; }
					else
					{
						// Integer division makes the bonus step up every two turns: 0 or 1 elapsed
						// turns give 1x SkillValue, 2 or 3 give 2x, and 4 gives 3x. With
						// SkillValue 50 and 4 elapsed turns, 0.15 is added.
						tern = (tern / 2 + 1) * item.SkillValue;
					}
					result += tern / 1000.0f;
				}

			}

			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;


		/// <summary>
		/// AtkのD補正値.
		/// </summary>
		public static float CalcAtkModD(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			bool is_critical
			)
		{

			// The colour and critical corrections are added to the 1.0 base, not multiplied; their
			// sizes and signs come from BattleLoader's common data.
			float result = 1.0f;

			// 相性補正.
			if (IsAdvantageType((CardType)attack_character.Character.cardType, (CardType)damage_character.Character.cardType))
			{
				// Applies when the attacker's colour beats the defender's according to
				// IsAdvantageType.
				result += BattleLoader.GetBattleCommonData().ModAdvElemAtk;
			}
			if (IsDisAdvantageType((CardType)attack_character.Character.cardType, (CardType)damage_character.Character.cardType))
			{
				result += BattleLoader.GetBattleCommonData().ModDisadvElemAtk;
			}

			//会心補正.
			if (is_critical)
			{
				// The critical bonus is ModCritAtk scaled by 1 plus the summed B_1_1_CDA buffs.
				// With ModCritAtk 0.5 and one buff of 200, 0.6 is added.
				float mod_crt = 1.0f;

				foreach (var item in attack_character.Buffers)
				{
					if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.B_1_1_CDA)
					{
						mod_crt += item.SkillValue / 1000.0f;
					}
				}

				result += BattleLoader.GetBattleCommonData().ModCritAtk * mod_crt;
			}

			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;



		/// <summary>
		/// DefのA補正値.
		/// </summary>
		public static float CalcDefModA(BattleInfoCharacter damage_character)
		{
			// Mirrors CalcAtkModA for defence: DEF_MOD_A_MINUS lowers the value, and OVERTIME_DEF
			// raises it in the same two-turn steps.
			float result = 1.0f;
			foreach (var item in damage_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DEF_MOD_A_MINUS)
				{
					result -= item.SkillValue / 1000.0f;
				}
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.OVERTIME_DEF)
				{
					int tern = item.Turn - item.BaseTurn;
					if (tern == 0) { tern = item.SkillValue; }
					else
					{
						tern = (tern / 2 + 1) * item.SkillValue;
					}
					result += tern / 1000.0f;
				}

			}
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;


		/// <summary>
		/// DefのD補正値.
		/// </summary>
		public static float CalcDefModD(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character
			)
		{
			// Roles are swapped relative to CalcAtkModD: the defender's colour is tested against
			// the attacker's, so a defender whose colour beats the attacker's gets ModAdvElemDef.
			float result = 1.0f;

			// 相性補正.
			if (IsAdvantageType((CardType)damage_character.Character.cardType, (CardType)attack_character.Character.cardType))
			{
				result += BattleLoader.GetBattleCommonData().ModAdvElemDef;
			}
			if (IsDisAdvantageType((CardType)damage_character.Character.cardType, (CardType)attack_character.Character.cardType))
			{
				result += BattleLoader.GetBattleCommonData().ModDisadvElemDef;
			}
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);

			return result;
		} // func;

		/// <summary>
		/// 回復補正.
		/// </summary>
		public static float CalcHealMod(BattleInfoCharacter attack_character, BattleInfoCharacter damage_character, int skill_value)
		{
			float result = 1.0f;
			// The result is (1 + skill_value/1000) times RateHeal, clamped at 0. skill_value 500
			// with RateHeal 1.0 gives 1.5.
			result += skill_value / 1000.0f;
			result *= BattleLoader.GetBattleCommonData().RateHeal;
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);

			return result;
		} // func;

		/// <summary>
		/// SC充電補正.
		/// </summary>
		public static float CalcScChargeMod(BattleInfoCharacter character)
		{
			// The result is 1.0 plus each CHARGE_UP buff per mille, so two buffs of 100 give 1.2.
			float result = 1.0f;

			foreach (var item in character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHARGE_UP)
				{
					result += item.SkillValue / 1000.0f;
				}
			}
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;


		/// <summary>
		/// SCダメージ補正.
		/// </summary>
		public static float CalcScChargeDMod(BattleInfoCharacter character)
		{
			// Same shape as CalcScChargeMod, but it sums CHARGE_UP_BY_ATTACK buffs instead.
			float result = 1.0f;

			foreach (var item in character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHARGE_UP_BY_ATTACK)
				{
					result += item.SkillValue / 1000.0f;
				}
			}
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);
			return result;
		} // func;


		/// <summary>
		/// 反撃ダメージ計算補正.
		/// </summary>
		public static float CalcCounterDamageMod(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character)
		{
			// Starts at 0, not 1, so a defender without COUNTER_DAMAGE buffs yields 0, while a
			// single buff of 300 yields 0.3.
			float result = 0.0f;

			foreach (var item in damage_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.COUNTER_DAMAGE)
				{
					result += item.SkillValue / 1000.0f;
				}
			}
			result = Mathf.Clamp(result, 0.0f, float.MaxValue);

			return result;
		} // func;


		/// <summary>
		/// ドレインヒール数値.
		/// </summary>
		public static int CalcDrainHeal(BattleInfoCharacter attack_character, int damage, BattleInfoPlayer player)
		{
			float result = 0.0f;

			bool is_team_damage = false;

			// Only the first DRAIN_HEAL_MOD buff counts, because the loop breaks on it. With
			// damage 999 and SkillValue 500, the heal is 499.5.
			foreach (var item in attack_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.DRAIN_HEAL_MOD)
				{
					result = damage * (item.SkillValue / 1000.0f);
					// A buff whose TargetType is SuperComboInfo.TargetType.ALL spreads the heal
					// over the team instead of the attacker alone.
					if (item.TargetType == (int)SuperComboInfo.TargetType.ALL)
					{
						is_team_damage = true;
					}

					break;
				}
			}


			// 対象が味方陣営の場合は、味方全体に回復量を加算.
			if (is_team_damage)
			{
				// Each living member of player gains the full amount, not a share of it, and
				// CurrentHp is written directly here.
				foreach (var item in player.Characters)
				{
					if (!item.IsDead())
					{
						item.CurrentHp += (int)result;
					}
				}
			}
			else
			{
				// Without the team flag, only the attacker gains the heal.
				attack_character.CurrentHp += (int)result;
			}
			// Returns the per-character amount truncated to int, so the 499.5 example gives 499;
			// it is 0 when no drain buff exists.
			return (int)result;
		} // func;




		/// <summary>
		/// 通常攻撃のダメージ計算時に参照する攻撃力.
		/// </summary>
		public static int GetAtackByBuffer(BattleInfoCharacter attack_character)
		{
			// Returns base Atk unless a swap buff applies. The buffs are scanned in order and the
			// last CHANGE_ATTACK_DEF or CHANGE_ATTACK_MAXHP decides, so [DEF swap, MAXHP swap]
			// yields MaxHp.
			int result = attack_character.Atk;

			// バフをループ.
			foreach (var item in attack_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHANGE_ATTACK_DEF)
				{
					result = attack_character.Def;

				}
				else if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHANGE_ATTACK_MAXHP)
				{
					result = attack_character.MaxHp;
				}
			}

			// バフを修正した攻撃力を返す.
			return result;
		} // func;

		/// <summary>
		/// 通常攻撃防御時に参照する計算用防御力.
		/// </summary>
		public static int GetDefenceByBuffer(BattleInfoCharacter damage_character)
		{
			// Mirror of GetAtackByBuffer for defence: the last CHANGE_DEFENCE_ATK or
			// CHANGE_DEFENCE_MAXHP buff in list order decides.
			int result = damage_character.Def;

			foreach (var item in damage_character.Buffers)
			{
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHANGE_DEFENCE_ATK)
				{
					result = damage_character.Atk;

				}
				else if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.CHANGE_DEFENCE_MAXHP)
				{
					result = damage_character.MaxHp;
				}
			}

			// バフを修正した防御力を返す.
			return result;
		} // func;




		/// <summary>
		/// バッファのAP変動補正を計算して反映させる.
		/// </summary>
		public static int getApCostByBuffer(List<BattleInfoBuffer> buffers, int random)
		{
			// バフをループ.
			foreach (var item in buffers)
			{
				// The first BI_3_4_FIXED_AP buff fixes the cost to its SkillValue, overriding the
				// rolled value. Without such a buff, the passed value is returned unchanged.
				if (item.SkillType == (int)BATTLE_BUFFER_SKILL_TYPE.BI_3_4_FIXED_AP)
				{
					return item.SkillValue;
				}
			}

			return random;
		} // func;

		///<summary>
		/// APコストを設定する.
		///</summary>
		public static void ApplyApCost(BattleInfoPlayer player, bool isTag)
		{

			// Tutorial patterns 1 to 3 hard-set the first three characters' costs on particular
			// turns and return early; these branches need at least three characters. On their
			// other turns, and with pattern 0, control falls through to the list-based block
			// below.
			if (BattleInfoInternal.TutorialPattern == 1)
			{
				switch (BattleInfoInternal.CurrentTurn)
				{
					case 0:
						player.Characters[0].ApCost = 2;
						player.Characters[1].ApCost = 2;
						player.Characters[2].ApCost = 3;
						return;
					case 2:
						player.Characters[0].ApCost = 3;
						player.Characters[1].ApCost = 1;
						player.Characters[2].ApCost = 2;
						return;
				}

			}
			else if (BattleInfoInternal.TutorialPattern == 2)
			{
				switch (BattleInfoInternal.CurrentTurn)
				{
					case 0:
						player.Characters[0].ApCost = 2;
						player.Characters[1].ApCost = 3;
						player.Characters[2].ApCost = 3;
						return;
					case 2:
						player.Characters[0].ApCost = 2;
						player.Characters[1].ApCost = 2;
						player.Characters[2].ApCost = 3;
						return;
					case 4:
						player.Characters[0].ApCost = 2;
						player.Characters[1].ApCost = 3;
						player.Characters[2].ApCost = 1;
						return;
				}

            }
            else if (BattleInfoInternal.TutorialPattern == 3)
            {
                switch (BattleInfoInternal.CurrentTurn)
                {
                    case 0:
                        player.Characters[0].ApCost = 2;
                        player.Characters[1].ApCost = 3;
                        player.Characters[2].ApCost = 2;
                        return;
                }
            }
			{
				// ルールでみたリストを使う.
				var ap_cost_list = BattleLoader.GetApCostList(isTag);

				// タッグの場合・ターン一致の場合は全部上から入れ替えるだけ.
				if (isTag && BattleInfoInternal.CurrentTurn % 2 == 1)
				{

					// Tag battles on odd turns assign every character from the list in order, so
					// turn 3 with four characters uses list entries 0 to 3.
					for (int i = 0; i < player.Characters.Count; ++i)
					{
						// A list shorter than Characters logs an error and stops, leaving the
						// remaining characters' ApCost as it was.
						if (i >= ap_cost_list.Count)
						{
							DebugTool.LogError("AP配列の長さが足りません：" + ap_cost_list.Count);
							break;
						}

						// バフ効果適用.
						player.Characters[i].ApCost = getApCostByBuffer(player.Characters[i].Buffers, ap_cost_list[i]);

					}
				}
				// short / single
				else
				{

					// short or tagの前衛タッグ.
					int loop_count;
					// Otherwise a non-tag battle covers every character, while a tag battle first
					// covers only the indices below SubStartIndex.
					if (isTag)
					{
						loop_count = player.SubStartIndex;
					}
					else
					{
						loop_count = player.Characters.Count;
					}

					//--

					for (int i = 0; i < loop_count; ++i)
					{
						if (i >= ap_cost_list.Count)
						{
							DebugTool.LogError("AP配列の長さが足りません：" + ap_cost_list.Count);
							break;
						}
						player.Characters[i].ApCost = getApCostByBuffer(player.Characters[i].Buffers, ap_cost_list[i]);

					}

					// tag.
					if (isTag)
					{
						// The characters from SubStartIndex on take their costs from a second
						// GetApCostList fetch, starting again at entry 0. With SubStartIndex 3,
						// characters 3, 4 and so on use entries 0, 1 and so on.
						var apcost_list = BattleLoader.GetApCostList(isTag);

						loop_count = player.Characters.Count - player.SubStartIndex;

						for (int i = 0; i < loop_count; ++i)
						{
							if (i >= apcost_list.Count)
							{
								DebugTool.LogError("AP配列の長さが足りません：" + apcost_list.Count);
								break;
							}

							player.Characters[i + player.SubStartIndex].ApCost = getApCostByBuffer(player.Characters[i + player.SubStartIndex].Buffers, apcost_list[i]);

						}
					}
				}
			}

		} // func;


		/// <summary>
		/// 敵のキャラを変更するかどうか.
		/// </summary>
		public static int LotEnemyCharacterChange(BattleInfoPlayer player)
		{
			// Candidates are characters other than the current one that are neither locked nor
			// dead and whose ApCost fits within ActionPoint.
			List<int> characters = new List<int>();

			for (int i = 0; i < player.Characters.Count; i++)
			{

				// キャラチェンしない場合.
				if (i == player.CurrentCharacterIndex)
				{
					continue;
				}
				// ロックされていた場合.
				if (player.Characters[i].IsLock())
				{
					continue;
				}
				// 死んでいるキャラだった場合.
				if (player.Characters[i].IsDead())
				{
					continue;
				}
				// チェンジするにはAPが足りない場合.
				if (player.ActionPoint < player.Characters[i].ApCost)
				{
					continue;
				}

				characters.Add(i);


			} // for

			// ひとりもチェンジ対象がいなかったら.
			if (characters.Count == 0)
			{
				return BattleDefine.INVALID_ID;
			}

			// UnityEngine.Random.Range with int arguments excludes the upper bound, so each
			// candidate is equally likely. This uses Unity's generator, not BattleRandom.
			return characters[UnityEngine.Random.Range(0, characters.Count)];

		} // func;


		/// <summary>
		/// 敵がスーパーコンボを実行するかどうか.
		/// </summary>
		public static bool LotEnemyScExec(BattleInfoPlayer player)
		{
			// In tutorial battles the enemy never fires its super combo.
			if (BattleInfoInternal.TutorialPattern != 0)
			{
				return false;
			}

			// チュートリアル以外の場合.

			// スキルがそもそもない場合.
			if (player.CurrentCharacter.Cards[0].Card.superCombo == null)
			{
				return false;
			}
			// A skillType of 0 is treated as having no combo.
			if (player.CurrentCharacter.Cards[0].Card.superCombo.skillType == 0)
			{
				return false;
			}


			// APが足りない場合.
			if (player.ScCharge < player.CurrentCharacter.Cards[0].Card.superCombo.skillCost)
			{
				// ScCharge must reach the combo's skillCost before the rate roll is made.
				return false;
			}

			// 確率が低い場合.
			if (BattleInfoInternal.EnemyScRate[player.CurrentCharacterIndex] <= UnityEngine.Random.Range(0, 1000))
			{
				// Fires when the draw in [0, 1000) is below EnemyScRate for the current index. A
				// rate of 300 fires 30% of the time, 0 never fires, and 1000 or more always fires.
				return false;
			}
			return true;

		} // func;






		//---------------------------------------------------------

		/// <summary>
		/// 通常攻撃のAI.
		/// </summary>
		public static int LotNextAttacker()
		{
			// Players[0] is the side choosing a character to switch to, and Players[1] is the
			// opponent. The result is a character index of Players[0], or BattleDefine.INVALID_ID
			// when no switch is chosen.
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];
			BattleInfoPlayer damage_player = BattleInfoInternal.Players[1];

			// チェンジしてもいいキャラ.
			List<int> can_change_character = new List<int>();

			for (int i = 0; i < attack_player.Characters.Count; i++)
			{
				// チェンジできない可能性がある状態のキャラ.

				// キャラチェンしない場合.
				if (i == attack_player.CurrentCharacterIndex)
				{
					continue;
				}
				// ロックされていた場合.
				if (attack_player.Characters[i].IsLock())
				{
					continue;
				}
				// 死んでいるキャラだった場合.
				if (attack_player.Characters[i].IsDead())
				{
					continue;
				}
				// チェンジするにはAPが足りない場合.
				if (attack_player.ActionPoint < attack_player.Characters[i].ApCost)
				{
					continue;
				}
				// Uses the same eligibility rules as LotEnemyCharacterChange. This list only
				// decides whether any switch is possible; the later steps recheck AP on their own.
				can_change_character.Add(i);

			} // for


			// どっちもチェンジできない場合は、無効な値を返す.
			if (can_change_character.Count == 0)
			{
				return BattleDefine.INVALID_ID;
			}

			// 敵の残りメンバーを算出.
			int dead_members = 0;
			// Counts the opponent's dead members; the lethal check below runs only while at most
			// two are dead.
			for (int i = 0; i < damage_player.Characters.Count; i++)
			{
				if (damage_player.Characters[i].IsDead())
				{
					dead_members++;
				}
			}

			// 取得.
			BattleInfoCharacter dmgchara = damage_player.CurrentCharacter;
			int current_damage_hp = dmgchara.CurrentHp;

			// 最後のキャラ or ２体しかいないときは適当に削っていく.
			if (dead_members <= 2)
			{
				// Lethal check: SimulateDamageCharacters gives each own living, unlocked
				// character's simulated hit on the opponent's current character. The first one
				// whose damage reaches that character's CurrentHp, and which is not current and is
				// affordable, is returned at once.
				Dictionary<int, float> results = SimulateDamageCharacters();

				// ダメージ量がHPを上回るキャラがいたら.
				foreach (var item in results)
				{
					if ((item.Value >= current_damage_hp) && (item.Key != attack_player.CurrentCharacterIndex) &&
							attack_player.Characters[item.Key].ApCost <= attack_player.ActionPoint)
					{
						return item.Key;
					}
				}

			} // if.

			//-------

			// 一番ダメージが大きいキャラ.
			Dictionary<int, float> simulate_results;
			if (BattleInfoInternal.IsVs)
			{
				// In VS mode each character's score is Def times CurrentHp. Otherwise it is the
				// fraction of HP the character would keep after a simulated hit from the
				// opponent's current character. Either way, a higher score means the character
				// loses less.
				simulate_results = SimulateLastCharacterIndexForVS();
			}
			else
			{
				simulate_results = SimulateLastCharacterIndex();
			}

			// The highest score wins by strict greater-than, so the first key seen keeps a tie,
			// and an empty map leaves the current index. The current character itself is scored
			// whenever it is alive and unlocked.
			int max_damage_index = attack_player.CurrentCharacterIndex;
			float max_damage_value = -1.0f;

			foreach (KeyValuePair<int, float> keyValue in simulate_results)
			{

				// 現タゲは保持しておく.
				if (keyValue.Value > max_damage_value)
				{
					max_damage_value = keyValue.Value;

					max_damage_index = keyValue.Key;
				}
			}


			// 一番DPAが大きいキャラ. ただし、max_damage_indexと同じ場合はやり直し.

			Dictionary<int, float> simulate_dpa_results = SimulateBestDPACharacterIndex(max_damage_index);

			// DPA candidates exclude max_damage_index and the current character. The best damage
			// per AP wins, and a tie goes to the lower ApCost. With no candidates the index stays
			// current, which the check below rejects.
			int max_dpa_index = attack_player.CurrentCharacterIndex;
			float max_dpa_value = -1.0f;

			foreach (KeyValuePair<int, float> keyValue in simulate_dpa_results)
			{

				// 現タゲは保持しておく.
				if (keyValue.Value > max_dpa_value)
				{
					max_dpa_value = keyValue.Value;
					max_dpa_index = keyValue.Key;
					continue;
				}

				// 同値判定.
				if (keyValue.Value == max_dpa_value)
				{
					// APが低い方が優先.
					if (attack_player.Characters[keyValue.Key].ApCost < attack_player.Characters[max_dpa_index].ApCost)
					{
						max_dpa_value = keyValue.Value;
						max_dpa_index = keyValue.Key;
						continue;
					}

				}


			}


			// 両方のAPが足りているなら、DPAが大きいキャラを選ぶ.
			if ((attack_player.Characters[max_damage_index].ApCost + attack_player.Characters[max_dpa_index].ApCost) <=
					attack_player.ActionPoint &&
					attack_player.CurrentCharacterIndex != max_dpa_index)
			{
				// Chosen only when ActionPoint covers max_damage_index's and max_dpa_index's costs
				// together (costs 2 and 1 need 3 AP) and the pick differs from the current
				// character.
				return max_dpa_index;
			}




			// APが最小のキャラ. ただし、すでにmax_damage_indexとmax_dpa_indexに当てはまっているなら除外.
			Dictionary<int, int> simulate_ap_results = SimulateBestApCharacterIndex(max_damage_index);

			// AP candidates use the same exclusions. min_ap_value starts at 4, so only costs below
			// 4 can ever be picked.
			int min_ap_index = attack_player.CurrentCharacterIndex;
			int min_ap_value = 4;

			foreach (KeyValuePair<int, int> keyValue in simulate_ap_results)
			{

				// 現タゲは保持しておく.
				if (keyValue.Value < min_ap_value)
				{
					min_ap_value = keyValue.Value;
					min_ap_index = keyValue.Key;
					continue;
				}


				// 同値判定.
				if (keyValue.Value == min_ap_value)
				{
					// ダメージが大きい方が優先.
					float max_dmax = 0f;
					// On equal cost the candidate replaces the pick when its DPA is larger. The
					// comparison runs inside the scan over simulate_dpa_results, using the two
					// values found so far.
					float dmax = 0f;
					foreach (KeyValuePair<int, float> dpa in simulate_dpa_results)
					{
						// index ごとに対応する DPA の値を取り出す
						if (dpa.Key == min_ap_index)
						{
							max_dmax = dpa.Value;
						}
						else if (dpa.Key == keyValue.Key)
						{
							dmax = dpa.Value;
						}

						if (dmax > max_dmax)
						{
							min_ap_value = keyValue.Value;
							min_ap_index = keyValue.Key;
							continue;
						}
					}

				}
			}


			// 両方のAPが足りているなら、APが小さいキャラを選ぶ.
			if ((attack_player.Characters[max_damage_index].ApCost + attack_player.Characters[min_ap_index].ApCost) <=
					attack_player.ActionPoint &&
					attack_player.CurrentCharacterIndex != min_ap_index)
			{
				// Uses the same combined-AP test as the DPA pick.
				return min_ap_index;
			}




			// ダメージが最大のキャラと現在のキャラが同じ場合 or ダメージ最大のキャラのAPが足りない場合 は、何もしない.

			if (attack_player.CurrentCharacterIndex == max_damage_index)
			{
				// No switch if the top-scoring character is already the current one.
				return BattleDefine.INVALID_ID;
			}


			if (attack_player.Characters[max_damage_index].ApCost <= attack_player.ActionPoint)
			{
				// Otherwise switch to the top scorer if its own cost is affordable.
				return max_damage_index;
			}


			// ダメージ量が低いと判定してるなら、現行と同じダメージを出せるAPの少ないキャラを出す.

			// ダメージ順にソート.
			var results_simulate_for_damage_sorted = simulate_results.OrderByDescending(x => x.Value);   // 大きいほうが最初.

            // 現行キャラのダメージ.
            float current_damge = 0f;
			// current_damge stays 0 when the current character has no entry (dead or locked), so
			// any affordable non-current character qualifies below.
			if (simulate_results.TryGetValue(attack_player.CurrentCharacterIndex, out current_damge)){}


			// Scans from the highest score down and returns the first affordable non-current
			// character scoring at least as much as the current one.
			foreach (var item in results_simulate_for_damage_sorted)
			{
				if (item.Value >= current_damge && (attack_player.Characters[item.Key].ApCost <= attack_player.ActionPoint) &&
					attack_player.CurrentCharacterIndex != item.Key)
				{
					return item.Key;
				}
			}

			return BattleDefine.INVALID_ID;
		} // func;

		//==================================================
		// 各キャラのダメージシュミレーション
		//==================================================

		/// <summary>
		/// 死んでいない与ダメージが最大のキャラのIndex.
		/// </summary>
		public static Dictionary<int, float> SimulateLastCharacterIndex()
		{
			// Here the opponent's current character is the attacker and each own character is the
			// target. attack_player_index 1 makes SimulateNormalDamage use Players[1] for
			// CalcModDD and skip the ONLY_WEAKPOINT scaling.
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];
			BattleInfoPlayer damage_player = BattleInfoInternal.Players[1];
			BattleInfoCharacter attack_character = damage_player.CurrentCharacter;




			// 各キャラへのダメージ記録.
			Dictionary<int, float> damage_characters = new Dictionary<int, float>();

			// 死んでいない味方全員に仮想通常攻撃する.
			int character_index = 0;
			// Keys are positions in Characters. Dead or locked members are skipped but still
			// advance the index, so the keys can have gaps.
			foreach (var item in attack_player.Characters)
			{
				if (item.IsDead() || item.IsLock())
				{
					character_index++;
					continue;
				}

				// The value is the fraction of HP the character keeps: 800 HP taking 200 gives
				// 0.75, and it goes negative when the hit exceeds HP.
				float result = SimulateNormalDamageRate(attack_character, item, 1, attack_player);

				// 結果を記録.
				damage_characters.Add(character_index, result);
				character_index++;

			}//

			return damage_characters;

		}// func;


		/// <summary>
		/// 対戦モード限定.
		/// 自分の配列での未行動キャラクターの最低のIndex.
		/// </summary>
		public static Dictionary<int, float> SimulateLastCharacterIndexForVS()
		{
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];
			BattleInfoPlayer damage_player = BattleInfoInternal.Players[1];
			BattleInfoCharacter attack_character = damage_player.Characters[0];




			// 各キャラへのダメージ記録.
			Dictionary<int, float> damage_characters = new Dictionary<int, float>();

			// 死んでいない味方全員に仮想通常攻撃する.
			int character_index = 0;
			foreach (var item in attack_player.Characters)
			{
				if (item.IsDead() || item.IsLock())
				{
					character_index++;
					continue;
				}

				// VS scoring uses no damage simulation: 100 Def at 500 CurrentHp scores 50000.
				float result = item.Def * item.CurrentHp;

				// 結果を記録.
				damage_characters.Add(character_index, result);
				character_index++;

			}//

			return damage_characters;

		}// func;







		/// <summary>
		/// 死んでいない与ダメージが最大のキャラのIndex.
		/// </summary>
		public static Dictionary<int, float> SimulateDamageCharacters()
		{
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];
			BattleInfoPlayer damage_player = BattleInfoInternal.Players[1];
			BattleInfoCharacter attack_character = damage_player.CurrentCharacter;


			// 各キャラへのダメージ記録.
			Dictionary<int, float> damage_characters = new Dictionary<int, float>();

			// 死んでいない味方全員に仮想通常攻撃する.
			int character_index = 0;
			foreach (var item in attack_player.Characters)
			{
				if (item.IsDead() || item.IsLock())
				{
					character_index++;
					continue;
				}

				// Reverse direction: each own living, unlocked character hits the opponent's
				// current character with attack_player_index 0, and the raw damage is stored.
				float result = SimulateNormalDamage(item, attack_character, 0, damage_player);

				// 結果を記録.
				damage_characters.Add(character_index, result);
				character_index++;
			}//

			return damage_characters;
		}

		/// <summary>
		/// 誰もが死んでいない、与ダメ量/APコストが最も大きいキャラのIndex.
		/// </summary>
		public static Dictionary<int, float> SimulateBestDPACharacterIndex(int notIn)
		{
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];
			BattleInfoPlayer damage_player = BattleInfoInternal.Players[1];
			BattleInfoCharacter attack_character = damage_player.CurrentCharacter;


			// 各キャラのDPA記録.
			Dictionary<int, float> results = new Dictionary<int, float>();

			// 死んでいない味方全員に仮想通常攻撃する.
			int character_index = 0;
			foreach (var item in attack_player.Characters)
			{
				// Skips dead and locked members, the notIn index, and the current character, while
				// keeping keys as Characters positions.
				if (item.IsDead() || item.IsLock() || notIn == character_index || character_index == attack_player.CurrentCharacterIndex)
				{
					character_index++;
					continue;
				}

				float final_result = SimulateNormalDamage(item, attack_character, 0, damage_player);


				// Only positive damage is divided by ApCost, and zero stays 0. Example: 300 damage
				// at cost 2 gives 150.
				if (final_result > 0f)      // 0除算回避.
				{
					final_result /= item.ApCost;
				}
				// 結果を記録.
				results.Add(character_index, final_result);

				character_index++;
			}//

			return results;
		} // func;


		/// <summary>
		/// 誰もが死んでいない、APコストを記録したキャラのIndex.
		/// </summary>
		public static Dictionary<int, int> SimulateBestApCharacterIndex(int notIn)
		{
			BattleInfoPlayer attack_player = BattleInfoInternal.Players[0];

			// 各キャラのAP記録.
			Dictionary<int, int> results = new Dictionary<int, int>();

			// 死んでいない味方全員のAPコストを調べる.
			int character_index = 0;
			foreach (var item in attack_player.Characters)
			{
				if (item.IsDead() || item.IsLock() || notIn == character_index || character_index == attack_player.CurrentCharacterIndex)
				{
					character_index++;
					continue;
				}

				// Stores the raw ApCost; LotNextAttacker does the comparison.
				int final_result = item.ApCost;

				// 結果を記録.
				results.Add(character_index, final_result);

				character_index++;
			}//

			return results;

		}// func;


		/// <summary>
		/// 通常ダメージシュミレーションを行う.
		/// [概略]
		/// float result = SimulateNormalDamageRate( this_character_instance, target_character_instance, 1, target_player_instance);
		/// </summary>
		public static float SimulateNormalDamageRate(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			int attack_player_index,
			BattleInfoPlayer damage_player)
		{
			// The simulated damage becomes the share of damage_character's CurrentHp left over,
			// computed as (CurrentHp − damage) / CurrentHp.
			int result = SimulateNormalDamage(attack_character, damage_character, attack_player_index, damage_player);

			// 通常ダメージ量から、HP残り割合を計算 100%なら1を返す.
			float rate = ((float)damage_character.CurrentHp - (float)result) / damage_character.CurrentHp;

			return rate;
		} // func;


		/// <summary>
		/// 通常ダメージシュミレーションを行う.
		/// [概略]
		/// float result = SimulateNormalDamage( this_character_instance, target_character_instance, 1, target_player_instance);
		/// </summary>
		public static int SimulateNormalDamage(
			BattleInfoCharacter attack_character,
			BattleInfoCharacter damage_character,
			int attack_player_index,
			BattleInfoPlayer damage_player)
		{

			// ダメージ計算式.
			// 変動値 = (攻撃側A値 * A攻撃値補正 * D攻撃値補正) - ( 防御側A値 * A防御補正 * D防御補正 * 奪魂補正)
			// 攻撃側： 攻撃力
			// 防御側： 防御力.


			// 演算素材を取得.
			// 攻撃側.
			int base_atk = attack_character.Atk;                                    // 攻撃値A.
			// The simulation uses no critical (is_critical is false) and no random draw, and it
			// starts from raw Atk and Def rather than the buff-swapped values of GetAtackByBuffer
			// or GetDefenceByBuffer.
			float mod_dd_atk = CalcModDD(attack_character, damage_character,
				BattleInfoInternal.Players[attack_player_index], damage_player);    // 攻撃値D補正.
			float mod_aa_atk = CalcAtkModA(attack_character);                       // 攻撃値A補正.
			float mod_ad_atk = CalcAtkModD(attack_character, damage_character,
				false);    // 攻撃値D補正.


			// 防御側.
			int base_def = damage_character.Def;                                    // 防御力A.
			float mod_aa_def = CalcDefModA(damage_character);                       // 防御値A補正.
			// Below, atk and def are the bases times their A and D corrections, truncated to int.
			// Damage is max(min_value, (atk × RateDmgOffset + (atk − def) × multiple_value) ×
			// mod_dd_atk). multiple_value is RateDmgDefAtk when def ≤ atk and RateDmgAtkDef
			// otherwise. Example with offset 0.1, multiplier 0.5 and mod 1: atk 1000 and def 600
			// give 100 + 200 = 300, unless min_value, from base Atk × RateMinDmg × mod, is larger.
			float mod_ad_def = CalcDefModD(attack_character, damage_character);    // 防御値D補正.





			// 各値を計算する.

			// 攻撃値,                  // 攻撃値.
			int atk = (int)(base_atk * mod_aa_atk * mod_ad_atk);

			// 防御側.
			int def = (int)(base_def * mod_aa_def * mod_ad_def);

			// 防御力が攻撃力より低い場合の、攻撃力に対する係数.
			int min_value = (int)(base_atk * BattleLoader.GetBattleCommonData().RateMinDmg * mod_dd_atk);

			// 防御が攻撃を下回っている場合（ダメージが上昇する場合）は RATE_DMG_DEF_ATK, 逆は RATE_DMG_ATK_DEF を掛ける
			float multiple_value = def <= atk ? BattleLoader.GetBattleCommonData().RateDmgDefAtk : BattleLoader.GetBattleCommonData().RateDmgAtkDef;


			// ダメージ計算式.
			// 変動値 = (攻撃側A値 * A攻撃値補正 * D攻撃値補正) - ( 防御側A値 * A防御補正 * D防御補正 * 奪魂補正)
			int result = Mathf.Max(min_value, (int)((atk * BattleLoader.GetBattleCommonData().RateDmgOffset + (atk - def) * multiple_value) * mod_dd_atk));

			// 各種効果を反映させる.
			if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ONLY_WEAKPOINT &&
				attack_player_index != 1 &&
				!IsAdvantageType((CardType)attack_character.Character.cardType, (CardType)damage_character.Character.cardType))
			{
				// ONLY_WEAKPOINT scales damage by StageEffectValue per mille when the attacker
				// index is not 1 and its colour has no advantage; a value of 500 halves the
				// damage.
				result = (int)((float)result * (float)BattleInfoInternal.StageEffectValue / 1000.0f);
			}
			if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE)
			{
				// DAMAGE_HEAL_RATE applies the same per-mille scaling to every hit regardless of
				// side, and it stacks on top of the ONLY_WEAKPOINT scaling.
				result = (int)((float)result * (float)BattleInfoInternal.StageEffectValue / 1000.0f);
			}

			return result;

		}// func;


	}
}
