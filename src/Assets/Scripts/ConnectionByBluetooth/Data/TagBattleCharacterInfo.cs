/*
 * Holds one tag-battle character's stats, main card, combo skills and support-card flags. It can
 * be built from received JsonData, which reads each field from a key of the same name, or from a
 * local BattleInfoCharacter and its Deck. Both constructors create SetSupportCards and ComboInfos
 * as empty lists before appending to them, so neither list is null after construction.
 */
using System.Collections.Generic;

using LitJson;

using MelbeRex;

namespace PelveTor.Data
{
    public class TagBattleCharacterInfo
    {
        public int CharacterType, CardType, CharaType;
        public int Hp, Atk, Def, Cri;
        public int GuageSpeed, GuageSpeedD, ArtsAdd;
        public List<int> SetSupportCards;
        public List<TagBattleComboSkillInfo> ComboInfos;

        public long CardId;
        public int CardLv;
        public int Rank;
        public int CharacterId;
        public int Rarity;

        public TagBattleCharacterInfo(JsonData jsonData)
        {
            CharacterType = (int)jsonData["CharacterType"];
            CardType = (int)jsonData["CardType"];
            CharaType = (int)jsonData["CharaType"];
            Hp = (int)jsonData["Hp"];
            Atk = (int)jsonData["Atk"];
            Def = (int)jsonData["Def"];
            Cri = (int)jsonData["Cri"];
            GuageSpeed = (int)jsonData["GuageSpeed"];
            GuageSpeedD = (int)jsonData["GuageSpeedD"];
            ArtsAdd = (int)jsonData["ArtsAdd"];
            SetSupportCards = new List<int>();
            ComboInfos = new List<TagBattleComboSkillInfo>();

            // Parsing the text form instead of casting means a CardId stored in the JSON as either
            // an int or a long reads the same way. Text that is not numeric makes long.Parse
            // throw.
            CardId = long.Parse(jsonData["CardId"].ToString());
            CardLv = (int)jsonData["CardLv"];
            Rank = (int)jsonData["Rank"];
            CharacterId = (int)jsonData["CharacterId"];
            Rarity = (int)jsonData["Rarity"];

            {
                // Both keys must hold JSON arrays. Elements are converted in index order, so
                // ComboInfos and SetSupportCards keep the sender's order.
                var comboInfoJsonDataList = jsonData["ComboInfos"];
                for (int i = 0; i < comboInfoJsonDataList.Count; ++i)
                {
                    var comboInfo = new TagBattleComboSkillInfo(comboInfoJsonDataList[i]);
                    ComboInfos.Add(comboInfo);
                }

                var supportCardJsonDataList = jsonData["SetSupportCards"];
                for (int i = 0; i < supportCardJsonDataList.Count; ++i)
                {
                    SetSupportCards.Add((int)supportCardJsonDataList[i]);
                }
            }
        }

        /// <summary>
        /// Stats and gauge values come from battleInfoCharacter and its Character. The card
        /// identity comes from Cards[0] only, so Cards must have at least one entry. Support flags
        /// come from the given deck row.
        /// </summary>
        public TagBattleCharacterInfo(BattleInfoCharacter battleInfoCharacter, Deck deck, int row)
        {
            CharacterType = battleInfoCharacter.Character.characterType;
            CardType = battleInfoCharacter.Character.cardType;
            CharaType = battleInfoCharacter.Character.charaType;
            Hp = battleInfoCharacter.MaxHp;
            Atk = battleInfoCharacter.Atk;
            Def = battleInfoCharacter.Def;
            Cri = battleInfoCharacter.Cri;
            GuageSpeed = battleInfoCharacter.Character.guageSpeed;
            GuageSpeedD = battleInfoCharacter.Character.guageSpeed_d;
            ArtsAdd = battleInfoCharacter.Character.artsAdd;
            SetSupportCards = new List<int>();
            ComboInfos = new List<TagBattleComboSkillInfo>();

            CardId = battleInfoCharacter.Cards[0].Card.cardID;
            CardLv = battleInfoCharacter.Cards[0].Card.level;
            Rank = battleInfoCharacter.Cards[0].Card.rank;
            CharacterId = (int)battleInfoCharacter.Cards[0].Card.characterID;
            Rarity = (int)battleInfoCharacter.Cards[0].Card.rarity;

            {
                // Each of the three combo-skill slots is copied only when it is not null, so
                // ComboInfos ends with 0 to 3 entries in slot order. If ComboSkill_1 is null and
                // ComboSkill_2 is set, ComboSkill_2 lands at index 0.
                if (battleInfoCharacter.Character.ComboSkill_1 != null)
                {
                    var comboInfo = new TagBattleComboSkillInfo(battleInfoCharacter.Character.ComboSkill_1);
                    ComboInfos.Add(comboInfo);
                }
                if (battleInfoCharacter.Character.ComboSkill_2 != null)
                {
                    var comboInfo = new TagBattleComboSkillInfo(battleInfoCharacter.Character.ComboSkill_2);
                    ComboInfos.Add(comboInfo);
                }
                if (battleInfoCharacter.Character.ComboSkill_3 != null)
                {
                    var comboInfo = new TagBattleComboSkillInfo(battleInfoCharacter.Character.ComboSkill_3);
                    ComboInfos.Add(comboInfo);
                }

                // Adds one flag per arts slot, ArtsAdd flags in total, reading deck columns i+2 of
                // this row: 1 if a card is there, 0 if not. For example, ArtsAdd = 2 with a card
                // only at column 3 gives [0, 1]. An ArtsAdd of 0 or less leaves the list empty.
                // Only presence is recorded, not which card.
                for(int i = 0; i < ArtsAdd; ++i)
                {
                    var card = deck.GetCardInfo(1, row, i+2);//1はBattle
                    if(card == null)
                    {
                        SetSupportCards.Add(0);
                    }else{
                        SetSupportCards.Add(1);
                    }
                }
            }
        }
    }
}
