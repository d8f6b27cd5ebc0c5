using LitJson;

using Sollavo.Lib.Battle;

namespace PelveTor.Data
{
    public class TabBattleComboSkillInfo
    {
        public int CsId;
        public int CsLv;

        public TabBattleComboSkillInfo(JsonData jsonData)
        {
            CsId = (int)jsonData["CsId"];
            CsLv = (int)jsonData["CsLv"];
        }

        public TabBattleComboSkillInfo(ComboSkillInfo comboSkillInfo)
        {
            CsId = comboSkillInfo.comboSkillId;
            CsLv = comboSkillInfo.skillLevel;
        }
    }
}
