namespace MelbeRex
{
	// BattleInfoBuffer.SkillType の値ごとの効果 (BattleLogicUtil の補正計算が見る)
	// 1～999: BC(コンボスキル)のバフ = table_master_bc_skill の skill_type (1 は回復で、バフにならない: ComboSkillInfo.SkillType.HEAL)
	// 2001～2020: SCのバフ・デバフ = SuperComboInfo.SkillType (2004 ロック, 2005 根性, 2006/2007 継続回復, 2008 継続ダメージは
	// BattleInfoCharacter が値で見る)
	public enum BATTLE_BUFFER_SKILL_TYPE
	{
		// BC
		B_1_1_ATK = 2,							// 攻撃力アップ (攻撃値A補正 +千分率)
		B_1_1_CRI = 3,							// 会心率アップ (会心値 +)
		DD_MOD_D_PLUS_WITH_HP = 4,				// 与ダメージアップ (自分のHPが多いほど)
		DD_MOD_D_PLUS_WITH_HP_INV = 5,			// 与ダメージアップ (自分のHPが少ないほど)
		DD_MOD_D_PLUS_WITH_MTA = 6,				// 与ダメージアップ (APの最大値が多いほど)
		DD_MOD_D_ONLY_RED_PLUS = 7,				// 赤属性への与ダメージアップ
		DD_MOD_D_ONLY_GREEN_PLUS = 8,
		DD_MOD_D_ONLY_BLUE_PLUS = 9,
		/// <summary>
		/// 10 has no member.
		/// </summary>
		DD_MOD_D_MINUS = 11,					// 被ダメージダウン
		DD_MOD_D_MINUS_WITH_HP = 12,			// 被ダメージダウン (自分のHPが少ないほど)
		DD_MOD_D_MINUS_WITH_HP_INV = 13,		// 被ダメージダウン (自分のHPが多いほど)
		DD_MOD_D_MINUS_WITH_MTA = 14,			// 被ダメージダウン (APの最大値が多いほど)
		DD_MOD_D_ONLY_RED_MINUS = 15,			// 赤属性からの被ダメージダウン
		DD_MOD_D_ONLY_GREEN_MINUS = 16,
		DD_MOD_D_ONLY_BLUE_MINUS = 17,
		CHARGE_UP = 21,							// 攻撃でのSCゲージ上昇アップ
		CHARGE_UP_BY_ATTACK = 22,				// 被攻撃でのSCゲージ上昇アップ

		// SC
		ATK_MOD_A_MINUS = 2001,					// ATK_DOWN
		DEF_MOD_A_MINUS = 2002,					// DEF_DOWN
		B_1_1_CDA = 2003,						// CRI_DAMAGE_UP (会心ダメージアップ)
		COUNTER_DAMAGE = 2009,					// COUNTER_DAMAGE
		DRAIN_HEAL_MOD = 2010,					// DRAIN_HEAL
		ATTACK_TARGET_CRI = 2011,				// CRI_UP_SC
		BI_3_4_FIXED_AP = 2012,					// AP_COST_ONE (APコストを値に固定)
		OVERTIME_ATK = 2013,					// ATK_UP_OVER_TIME
		OVERTIME_DEF = 2014,					// DEF_UP_OVER_TIME
		ATTACK_UP_TAG = 2015,					// ATK_UP_FOR_ATACK (アタッカーの攻撃力アップ)
		DD_MOD_D_PLUS = 2016,					// ATK_UP (与ダメージアップ)
		CHANGE_ATTACK_DEF = 2017,				// ATK_UP_TO_DEF (攻撃に防御力を使う)
		CHANGE_ATTACK_MAXHP = 2018,				// ATK_UP_TO_HP (攻撃に最大HPを使う)
		CHANGE_DEFENCE_ATK = 2019,				// DEF_UP_TO_ATK (防御に攻撃力を使う)
		CHANGE_DEFENCE_MAXHP = 2020,			// DEF_UP_TO_HP (防御に最大HPを使う)
	}
}
