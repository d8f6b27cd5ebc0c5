// ファイターのBC(コンボ)スキル1つの情報 (table_master_bc_skill.csv / table_master_bc_skill_level.csv から作る)
public class ComboSkillInfo
{
	// スキルの種類 (bc_skill の skill_type。1000未満。バトルのバフの種類と同じ値)
	public enum SkillType
	{
		HEAL = 1,		// HP回復 (キャラ決定時に回復しきる)
	}

	// 効果の対象 (bc_skill の target_type)
	public enum TargetType
	{
		FORWARD = 1,	// 先頭のキャラ
		ALL = 2,		// 全員
		ALL_RED = 3,	// 赤属性の全員
		ALL_GREEN = 4,	// 緑属性の全員
		ALL_BLUE = 5,	// 青属性の全員
	}

	public int comboSkillId;
	public int skillLevel;
	public string name;
	public int skillType;
	public int targetType;
	public string iconName;
	public int skillValue;		// 効果値 (千分率など skill_type による)
	public string detail;		// 説明文

	public ComboSkillInfo(int combo_skill_id, int skill_level)
	{
		comboSkillId = combo_skill_id;
		skillLevel = skill_level;
		name = string.Empty;
		iconName = string.Empty;
		detail = string.Empty;

		MasterDBBCSkill.BCSkill skill = MasterDBBCSkill.GetBCSkill(combo_skill_id);
		if (skill == null)
		{
			return;
		}
		name = skill.skill_name;
		skillType = skill.skill_type;
		targetType = skill.target_type;
		iconName = skill.icon_name;

		MasterDBBCSkill.BCSkillLevel level = MasterDBBCSkill.GetBCSkillLevel(combo_skill_id, skill_level);
		if (level != null)
		{
			skillValue = level.skill_value;
			detail = level.skill_text;
		}
	}
}
