/*
 * Parses the super combo skill CSV at the given path into a list in file order and a dictionary by
 * sc_skill_id, with GetSCSkill returning null for an unknown id.
 */
using System.Collections.Generic;
public class MasterDBSCSkill {

	public MasterDBSCSkill () {
	}

	public class SCSkill
	{
		public int 	sc_skill_id;
		public string	skill_name;
		public string 	skill_text;
		public int	skill_type;
		public int	skill_value_1;
		public int	skill_value_2;
		public int	target_type;
		public int	skill_turn;
		public int 	skill_cost;
		public string	icon_name;
		public int 	demo_id;
		public int	demo_effect_id;
		public int	demo_face_id;
		public string	demo_message;
		public string demo_voice_label;
	}

	public static Dictionary<int, SCSkill> SCSkillList {get; private set; }
	public static List<SCSkill> SCSkillMaster { get; private set; }

	public static void InitSCSkill( string path, AssetHolder assetholder )
	{
		SCSkillList = new Dictionary<int, SCSkill>();

		SCSkillMaster = MasterDBCSVUtil.ToObject<SCSkill>(assetholder.GetString( path ), path);

		foreach(SCSkill data in SCSkillMaster)
		{
			// Uses indexer assignment rather than Add, so a repeated sc_skill_id keeps the last
			// row in the dictionary while the list still holds both.
			SCSkillList[data.sc_skill_id] = data;
		}
	}

	public static SCSkill GetSCSkill( int sc_skill_id)
	{
		SCSkill data = null;

		SCSkillList.TryGetValue(sc_skill_id, out data);
		return data;
	}
}
