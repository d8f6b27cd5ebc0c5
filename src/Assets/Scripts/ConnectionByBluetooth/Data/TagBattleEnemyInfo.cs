/*
 * Holds one enemy stage of a tag battle: its QEId plus a stage effect with a value and a text,
 * read from JsonData keys of the same names or given directly.
 */
using LitJson;


namespace PelveTor.Data
{
    /// <summary>
    /// タグバトルでの次のバトル戦闘に影響する情報。
    /// </summary>
    public class TagBattleEnemyInfo
    {
        public int QEId;
        /// <summary>
        /// 所持しているパーティの一部がステータスアップやフィールド変化を所持している。
        /// </summary>
        public int BattleStageEffect;
        /// <summary>
        /// BattleStageEffect用の値。
        /// </summary>
        public int BattleStageEffectValue;
        /// <summary>
        /// BattleStageEffect用の値。
        /// </summary>
        public string BattleStageEffectText;

        public TagBattleEnemyInfo(JsonData jsonData)
        {
            QEId = (int)jsonData["QEId"];
            BattleStageEffect = (int)jsonData["BattleStageEffect"];
            BattleStageEffectValue = (int)jsonData["BattleStageEffectValue"];
            BattleStageEffectText = (string)jsonData["BattleStageEffectText"];
        }

        /// <summary>
        /// TagBattlePhaseManagerHost.StartBattle builds these from quest phases, passing opt1,
        /// opt2, opt3 and opt_str in this order.
        /// </summary>
        public TagBattleEnemyInfo(int qeId, int stageEffect, int stageEffectValue, string stageEffectText)
        {
            QEId = qeId;
            BattleStageEffect = stageEffect;
            BattleStageEffectValue = stageEffectValue;
            BattleStageEffectText = stageEffectText;
        }
    }
}
