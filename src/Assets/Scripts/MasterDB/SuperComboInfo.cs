// カードのスーパーコンボ(SC)の情報 (table_master_sc_skill.csv から作る)
public class SuperComboInfo
{
	// スキルの種類 (sc_skill の skill_type)
	// 1001～: その場で効く効果, 2001～: バフ・デバフとして残る効果 (BattleInfoBuffer.SkillType にも入る),
	// 3001～: ダメージと他の効果の組み合わせ (BattleLogicUtil で分解される)
	public enum SkillType
	{
		/// <summary>
		/// When no sc_skill row is found, the constructor leaves skillType at 0, so it reads as
		/// NONE.
		/// </summary>
		NONE = 0,

		DAMAGE = 1001,
		DAMAGE_CONST = 1002,
		DAMAGE_PENETRATE = 1003,
		DAMAGE_RANDOM = 1004,
		ELEMENT_DMAEGE = 1005,
		RATIO_DMAEGE = 1006,
		HEAL = 1011,
		HEAL_CONST = 1012,
		RES = 1013,
		RES_CONST = 1014,
		TARGET_HEAL = 1015,
		SELF_HP_CONST = 1016,
		AP_UP = 1021,
		AP_DOWN = 1022,
		SC_DOWN = 1023,
		AP_RECOVER = 1024,
		CLEAR_BUFF = 1031,
		CLEAR_DEBUFF = 1032,

		ATK_DOWN = 2001,
		DEF_DOWN = 2002,
		CRI_DAMAGE_UP = 2003,
		LOCK = 2004,
		KEEP_ALIVE = 2005,
		HEAL_OVER_TIME = 2006,
		HEAL_OVER_TIME_CONST = 2007,
		DAMAGE_OVER_TIME_CONST = 2008,
		COUNTER_DAMAGE = 2009,
		DRAIN_HEAL = 2010,
		CRI_UP_SC = 2011,
		AP_COST_ONE = 2012,
		ATK_UP_OVER_TIME = 2013,
		DEF_UP_OVER_TIME = 2014,
		ATK_UP_FOR_ATACK = 2015,
		ATK_UP = 2016,
		ATK_UP_TO_DEF = 2017,
		ATK_UP_TO_HP = 2018,
		DEF_UP_TO_ATK = 2019,
		DEF_UP_TO_HP = 2020,

		DAMAGE_HEAL = 3001,
		DAMAGE_RES = 3002,
		DAMAGE_CLEAR_BUFF = 3003,
		DAMAGE_CLEAR_DEBUFF = 3004,
		DAMAGE_AP_COST_ONE = 3005,
		DAMAGE_DEF_DOWN = 3006,
		DAMAGE_AP_UP = 3007,
		DAMAGE_CRI_DAMAGE_UP = 3008,
		DAMAGE_ATK_DOWN = 3009,
		DAMAGE_HEAL_OVER_TIME = 3010,
		DAMAGE_HEAL_CONST = 3011,
		DAMAGE_KEEP_ALIVE = 3012,
		DAMAGE_RES_CONST = 3013,
		DAMAGE_CRI_UP_SC = 3014,
		DAMAGE_TARGET_HEAL = 3015,
		DAMAGE_DRAIN_HEAL = 3016,
		SELF_HP_CONST_DAMAGE = 3017,
		DAMEGE_ATK_UP_FOR_ATACK = 3018,
		DAMAGE_ATK_UP_OVER_TIME = 3019,
		DAMEGE_COUNTER_DAMAGE = 3020,
		DAMAGE_ATK_UP_TO_DEF = 3021,
		DAMAGE_DEF_UP_TO_ATK = 3022,
		DAMAGE_ATK_UP_TO_HP = 3023,
		DAMAGE_DEF_UP_TO_HP = 3024,
		DAMAGE_AP_RECOVER = 3025,
	}

	// 効果の対象 (sc_skill の target_type)
	public enum TargetType
	{
		FORWARD = 1,
		ALL = 2,
		ALL_RED = 3,
		ALL_GREEN = 4,
		ALL_BLUE = 5,
	}

	/// <summary>
	/// This is set even when the master lookup fails, so callers can still report which ID was
	/// missing.
	/// </summary>
	public int superComboId;
	public string name;
	public string detail;
	public SkillType skillType;
	public int skillValue1;
	public int skillValue2;
	/// <summary>
	/// This stays an int, not a TargetType, so compare with a cast: (int)TargetType.ALL is 2.
	/// </summary>
	public int targetType;
	public int skillTurn;
	public int skillCost;
	public string iconName;
	public int demoId;
	public int demoEffectId;
	public int demoFaceId;
	public string demoMessage;
	public string demoVoiceLabel;

	public SuperComboInfo(int super_combo_id)
	{
		superComboId = super_combo_id;
		// The strings are preset to empty before the lookup, so the early return below leaves no
		// null text fields from this constructor.
		name = string.Empty;
		detail = string.Empty;
		iconName = string.Empty;
		demoMessage = string.Empty;
		demoVoiceLabel = string.Empty;

		MasterDBSCSkill.SCSkill skill = MasterDBSCSkill.GetSCSkill(super_combo_id);
		// On an unknown ID the object stays usable: the text fields are empty, every number is 0
		// and skillType is NONE, with only a warning logged.
		if (skill == null)
		{
			DebugTool.LogWarning("sc_skill_id:" + super_combo_id + "に対応するSCは無い");
			return;
		}
		name = skill.skill_name;
		detail = skill.skill_text;
		// The raw skill_type is cast without a range check. A master value not listed in SkillType
		// is kept as an unnamed enum value rather than rejected, so switches over SkillType need a
		// default case.
		skillType = (SkillType)skill.skill_type;
		skillValue1 = skill.skill_value_1;
		skillValue2 = skill.skill_value_2;
		targetType = skill.target_type;
		skillTurn = skill.skill_turn;
		skillCost = skill.skill_cost;
		iconName = skill.icon_name;
		demoId = skill.demo_id;
		demoEffectId = skill.demo_effect_id;
		demoFaceId = skill.demo_face_id;
		demoMessage = skill.demo_message;
		demoVoiceLabel = skill.demo_voice_label;
	}
}
