/*
 * Builds plain data records that describe one battle effect: who attacked, who was hit, which demo
 * label plays, and any details for that kind of effect. Each of the three static factories sets
 * Type and fills only the fields that kind uses. All other fields keep their defaults of null, 0
 * or false. Readers should check Type before trusting the kind-specific fields.
 */
using UnityEngine;
using System_Collections = System.Collections;
using DecodeUtil;
using MelbeRex;

namespace MelbeRex
{
	// バトル中のエフェクトを管理する
	public class BattleEffect
	{
		/**
		 *  変数
		 */
		
		// エフェクトの種類
		public enum TYPE
		{
			/// <summary>
			/// Only the stun factory uses this kind, and it fills in nothing but the STUN demo
			/// label.
			/// </summary>
			NONE = 0,		// エフェクトなし
			
			// 通常攻撃
			NORMAL_DAMAGE,	// キャラクターがダメージを受ける
			
			// スキル攻撃
			SC_SKILL,		// sc攻撃
			
			/// <summary>
			/// This marks the number of kinds and is never assigned by the factories here.
			/// </summary>
			MAX,			// エフェクトの種類最大
		}
		
		// エフェクトの情報
		public BattleInfoPlayer AttackPlayer;		// エフェクトを産む原因となったキャラクター
		public BattleInfoPlayer DamagePlayer;		// エフェクトを受けるキャラクター
		/// <summary>
		/// Both attack factories set the characters together with their owning players.
		/// </summary>
		public BattleInfoCharacter AttackCharacter;
		public BattleInfoCharacter DamageCharacter;
		public DEMO_LABEL DemoLabel;				// エフェクトのデモラベル
		public TYPE Type;							// エフェクトの種類
		public bool IsCritical;						// クリティカルか
		
		/// <summary>
		/// SkillType through DemoVoiceLabel are set only by CreateSpEffect, so a NORMAL_DAMAGE
		/// effect leaves them at their defaults.
		/// </summary>
		public SuperComboInfo.SkillType SkillType;	// SCスキルのタイプ
		public int DemoEffectId;	// デモエフェクトのID
		public int DemoFaceId;		// デモの顔のID
		public string DemoMessage;	// デモのメッセージ
        public string DemoVoiceLabel; // デモの音声ラベル

		// エフェクトを新しく作る
		public static BattleEffect CreateAttackEffect(BattleInfoPlayer attack_player, BattleInfoPlayer damage_player,
            BattleInfoCharacter attack_character, BattleInfoCharacter damage_character, DEMO_LABEL demo_label, bool is_critical)
		{
			BattleEffect ret = new BattleEffect();
            // IsCritical is set only here, so SC_SKILL effects always report false.
            ret.Type = BattleEffect.TYPE.NORMAL_DAMAGE;
			ret.DemoLabel = demo_label;
			ret.IsCritical = is_critical;
            ret.AttackCharacter = attack_character;
            ret.DamageCharacter = damage_character;
			ret.AttackPlayer = attack_player;
			ret.DamagePlayer = damage_player;
			return ret;
		}
		
		// エフェクトを新しく作る(スキル攻撃)
		public static BattleEffect CreateSpEffect(BattleInfoPlayer attack_player, BattleInfoPlayer damage_player,
            BattleInfoCharacter attack_character, BattleInfoCharacter damage_character, DEMO_LABEL demo_label,
			SuperComboInfo.SkillType skill_type, int demo_effect_id, int demo_face_id, string demo_message, string demo_voice_label)
		{
			BattleEffect ret = new BattleEffect();
            ret.Type = BattleEffect.TYPE.SC_SKILL;
			ret.DemoLabel = demo_label;
            ret.AttackCharacter = attack_character;
            ret.DamageCharacter = damage_character;
			ret.AttackPlayer = attack_player;
			ret.DamagePlayer = damage_player;
			ret.SkillType = skill_type;
			ret.DemoEffectId = demo_effect_id;
			ret.DemoFaceId = demo_face_id;
			ret.DemoMessage = demo_message;
            ret.DemoVoiceLabel = demo_voice_label;
			return ret;
		}
		
		// 空のエフェクトを作る（スタンの場合で使用する）
		public static BattleEffect CreateStunEffect()
		{
			BattleEffect ret = new BattleEffect();
			ret.Type = BattleEffect.TYPE.NONE;
			// The players and characters stay null, so code handling a stun effect must not
			// dereference them.
			ret.DemoLabel = DEMO_LABEL.STUN;
			return ret;
		}
	}
}
