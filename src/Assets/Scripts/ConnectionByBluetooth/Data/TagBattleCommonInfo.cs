/*
 * Holds the special id, quest id and area number of a tag battle, all set through the one
 * constructor.
 */
using LitJson;

namespace PelveTor.Data
{
    public class TagBattleCommonInfo
    {
        public int SpecialId;
        public int QuestId;
        public int AreaNumber;

        public TagBattleCommonInfo(int specialId, int questId, int areaNumber)
        {
            SpecialId = specialId;
            QuestId = questId;
            AreaNumber = areaNumber;
        }
    }
}
