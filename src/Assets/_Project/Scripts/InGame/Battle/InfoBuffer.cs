/*
 * Holds one buff entry: a skill type code, buffer type, value, turn counts, icon and target type.
 * Combo-skill buffs get INFINITY_VALUE for both turn fields; super-combo buffs start both at the
 * given turn count. SkillType stores the integer of either enum, so both kinds share the field.
 */
using UnityEngine;

namespace MelbeRex
{
    /// <summary>
    /// 確認用（予定
    /// </summary>
    public class BattleInfoBuffer
    {
        public int SkillType;
        public BUFFER_TYPE BufferType;
        public int SkillValue;
        public int Turn;
        /// <summary>
        /// Both constructors start Turn and BaseTurn equal, so BaseTurn records the starting count.
        /// </summary>
        public int BaseTurn;
        public string IconName;
        public int TargetType;

        public BattleInfoBuffer(ComboSkillInfo.SkillType skill_type, BUFFER_TYPE buffer_type, int skill_value, string icon_name, int targetType = 0)
        {
            SkillType = (int)skill_type;
            BufferType = buffer_type;
            SkillValue = skill_value;
            Turn = BattleDefine.INFINITY_VALUE;
            BaseTurn = BattleDefine.INFINITY_VALUE;
            IconName = icon_name;
            TargetType = targetType;
        }
        public BattleInfoBuffer(SuperComboInfo.SkillType skill_type, BUFFER_TYPE buffer_type, int skill_value, int turn, string icon_name, int targetType = 0)
        {
            SkillType = (int)skill_type;
            BufferType = buffer_type;
            SkillValue = skill_value;
            Turn = turn;
            BaseTurn = turn;
            IconName = icon_name;
            TargetType = targetType;
        }
    }
}
