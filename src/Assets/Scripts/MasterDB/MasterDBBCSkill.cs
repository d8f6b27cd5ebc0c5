/*
 * Loads the special-skill master and the skill-level master through MasterDBCSVUtil. Each is kept
 * both as the parsed list and as a dictionary keyed by ID, or by skill ID and level packed into
 * one integer. GetBCSkill and GetBCSkillLevel read those dictionaries, so the matching Init method
 * must run first. GetBCSkillLevel falls back to lower levels when the requested level has no row.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

//カードの必殺技
public class MasterDBBCSkill : MonoBehaviour
{
    /// <summary>
    /// 必殺技マスタ
    /// </summary>
	public static Dictionary<int,BCSkill> BCSkillList{get;private set;}
    /// <summary>
    /// 必殺技レベルマスタ
    /// </summary>
	public static Dictionary<int,BCSkillLevel> BCSkillLevelList{get;private set;}
    
    /// <summary>
    /// 必殺技マスタCSV
    /// </summary>
	public static List<BCSkill> BCSkillMaster{get;private set;}
    /// <summary>
    /// 必殺技レベルマスタCSV
    /// </summary>
	public static List<BCSkillLevel> BCSkillLevelMaster{get;private set;}
    
    /// <summary>
    /// 必殺技マスタロード
    /// </summary>
    public static void InitBCSkill(string path, AssetHolder assetholder)
    {
        BCSkillList = new Dictionary<int,BCSkill>();
		// The parsed list keeps every row. The dictionary indexer overwrites on a repeated
		// bc_skill_id, so the last such row wins.
		BCSkillMaster = MasterDBCSVUtil.ToObject<BCSkill>( assetholder.GetString( path ), path );
        foreach( BCSkill row in BCSkillMaster ) 
        {
            BCSkillList[ row.bc_skill_id ] = row;
        }
    }
    
    /// <summary>
    /// 必殺技レベルマスタロード
    /// </summary>
    public static void InitBCSkillLevel(string path, AssetHolder assetholder)
    {
        BCSkillLevelList = new Dictionary<int,BCSkillLevel>();
		BCSkillLevelMaster = MasterDBCSVUtil.ToObject<BCSkillLevel>( assetholder.GetString( path ), path );
        foreach( BCSkillLevel row in BCSkillLevelMaster ) 
        {
			// As with skills, a repeated skill and level pair keeps only the last row in the
			// dictionary.
			BCSkillLevelList[ BCSkillLevelKey( row.bc_skill_id, row.skill_level ) ] = row;
        }
    }
    /// <summary>
    /// 必殺技マスタ情報を取得する
    /// </summary>
    public static BCSkill GetBCSkill( int bc_skill_id )
    {
        BCSkill skill = null;
        BCSkillList.TryGetValue( bc_skill_id, out skill );
        return skill;
    }
    
    /// <summary>
    /// 必殺技レベルマスタ情報を取得する
    /// </summary>
    public static BCSkillLevel GetBCSkillLevel( int bc_skill_id, int skill_level )
    {
        BCSkillLevel skillLv = null;
		// Walks down from the requested level until a row is found. If only levels 1 and 3 exist,
		// asking for 5 tries 5, then 4, and returns the level 3 row. If nothing is found down to
		// level 1, the decrement reaches 0, the loop stops, and skillLv is null.
		while( true ) 
		{
			if( BCSkillLevelList.TryGetValue( BCSkillLevelKey( bc_skill_id, skill_level ), out skillLv ) )
				break;
			if( --skill_level <= 0 )
				break;
		}

        return skillLv;
    }
    
    /// <summary>
    /// 必殺技レベルマスタの参照に使うキーを生成する
    /// </summary>
    private static int BCSkillLevelKey( int bc_skill_id, int skill_level )
    {
		// Skill 12 at level 3 gives 12003. Keys stay distinct only while skill_level is between 0
		// and 999.
		return bc_skill_id * 1000 + skill_level;
    }

    public class BCSkill
    {
        public int 		bc_skill_id; // (ID)
        public string 	skill_name; // (スキル名)
        public int 		skill_type;
        public int 		target_type;
        public string 	icon_name;
    }
    
    public class BCSkillLevel
    {
        public int 		bc_skill_id; // (BCスキルID)
        public int 		skill_level; // (スキルレベル)
        public int 		skill_value; // (スキル効果値)
        public string 	skill_text; // (スキル内容テキスト)
    }
    public enum Situation
    {
        ATK = 1,
        DEF = 2,
    }
}
