/*
 * Carries one combo skill as an id and level pair, read from the JsonData keys CsId and CsLv or
 * from a ComboSkillInfo's comboSkillId and skillLevel.
 */
using LitJson;

using Sollavo.Lib.Battle;

namespace PelveTor.Data
{
    public class TagBattleComboSkillInfo
    {
        public int CsId;
        public int CsLv;

        public TagBattleComboSkillInfo(JsonData jsonData)
        {
            CsId = (int)jsonData["CsId"];
            CsLv = (int)jsonData["CsLv"];
        }

        public TagBattleComboSkillInfo(ComboSkillInfo comboSkillInfo)
        {
            CsId = comboSkillInfo.comboSkillId;
            CsLv = comboSkillInfo.skillLevel;
        }
    }
}
