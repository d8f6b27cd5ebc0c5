/*
 * Lays out a team's detail pane from a VersusTarget. Its cards are turned into a one-deck Deck,
 * and a fighter list is derived from the target and that deck. Each row from 1 to
 * Deck.DECK_ROW_MAX then fills the child objects CardUnitNN, CharacterOn and TEAMn, found by name.
 * Rows with no fighter are hidden; the others show summed stats, skill icons, the main card and
 * support slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Battle;

namespace EvleRex
{
    public class VsBattleLogTeamProfile : MonoBehaviour
    {
        void Start()
        {
        }
        void Update()
        {
        }

        public void Initialize(ResVersusList.VersusTarget target)
        {
            int numCardUnit = Deck.DECK_ROW_MAX;

            //対戦相手のデッキは 1 で固定
            int numDeck = 1;

            Deck deck = new Deck();
            // Each card goes into deck 1 at the row and column the API gives for it.
            foreach (ResVersusList.VersusDeckCard deckCard in target.cards)
            {
                //カード情報を生成します．
                CardInfo cardInfo = MasterDBUtil.MakeCardInfoEnemyPvP(deckCard.cId, deckCard.cLv, deckCard.rank);

                //デッキ情報の作成
                deck.SetCardInfo(cardInfo, numDeck, deckCard.row, deckCard.col, false);
            }

            //参戦キャラクター情報をデッキから取得
            List<CharacterInfo> fighters = Sollavo.Lib.Battle.Util.GetVersusCharacterInfoList(target, deck, -1);
            GameObject root = gameObject;
            GameObject cardUnit;
            GameObject onBoard;
            GameObject team;
            CharacterInfo battleCharacter = null;

            // Rows are counted from 1, and each row number also names its child objects, e.g. row
            // 3 finds CardUnit03 and TEAM3.
            for (int i = 1; i <= numCardUnit; ++i)
            {
                //キャラクター情報の表示

                //キャラクターの数だけ設定します
                cardUnit = Util.Find(root, string.Format("CardUnit{0:00}", i), true);
                onBoard = Util.Find(cardUnit, "CharacterOn", true);

                //キャラクター情報がなかったら、次に以降
                battleCharacter = fighters[i];
                // fighters is read at the row number itself, so it must hold entries up to index
                // DECK_ROW_MAX.
                team = Util.Find(root, string.Format("TEAM{0}", i), true);
                // A null entry or characterType 0 counts as an empty row, and both the team marker
                // and the board are hidden.
                if (battleCharacter == null ||
                    battleCharacter.characterType == 0)
                {
                    team.SetActive(false);
                    onBoard.SetActive(false);
                    continue;
                }
                team.SetActive(true);
                onBoard.SetActive(true);

                // Caption labels come from MasterMessage; the values below are row totals.
                main.SetLabelText("CharaParam/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP"), onBoard);
                main.SetLabelText("CharaParam/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK"), onBoard);
                main.SetLabelText("CharaParam/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF"), onBoard);

                // Each total adds the row's deck value to the fighter's own stat, e.g. row HP 300
                // plus hp 1200 shows 1500.
                main.SetLabelText("CharaParam/NumTotalHP", (deck.GetRowHp(numDeck, i) + battleCharacter.hp).ToString(), onBoard);
                main.SetLabelText("CharaParam/NumTotalATK", (deck.GetRowAtk(numDeck, i) + battleCharacter.atk).ToString(), onBoard);
                main.SetLabelText("CharaParam/NumTotalDEF", (deck.GetRowDef(numDeck, i) + battleCharacter.def).ToString(), onBoard);

                Util.Find(onBoard, "CharaParam/TagBC", true).SetActive(true);

                //必殺技の情報表示
                GameObject skill1 = Util.Find(onBoard, "CharaParam/SkillGrid/Item1", true);
                // Each of the three skill slots is shown only when its ComboSkill exists, and it
                // then takes that skill's icon name.
                skill1.SetActive(battleCharacter.ComboSkill_1 != null);
                if (battleCharacter.ComboSkill_1 != null)
                {
                    UISprite icon = Util.Find(skill1, "Image", true).GetComponent<UISprite>();
                    icon.spriteName = battleCharacter.ComboSkill_1.iconName;
                }

                GameObject skill2 = Util.Find(onBoard, "CharaParam/SkillGrid/Item2", true);
                skill2.SetActive(battleCharacter.ComboSkill_2 != null);
                if (battleCharacter.ComboSkill_2 != null)
                {
                    UISprite icon = Util.Find(skill2, "Image", true).GetComponent<UISprite>();
                    icon.spriteName = battleCharacter.ComboSkill_2.iconName;
                }

                GameObject skill3 = Util.Find(onBoard, "CharaParam/SkillGrid/Item3", true);
                skill3.SetActive(battleCharacter.ComboSkill_3 != null);
                if (battleCharacter.ComboSkill_3 != null)
                {
                    UISprite icon = Util.Find(skill3, "Image", true).GetComponent<UISprite>();
                    icon.spriteName = battleCharacter.ComboSkill_3.iconName;
                }

                //カードイン．
                CardInfo card = deck.GetCardInfo(numDeck, i, 1);//メインのカードを取得
                // Column 1 holds the main card shown here; columns 2 and up are read for the
                // support slots below.
                GameObject cardImageView = Util.Find(onBoard, "CardUnit", true);

                // The component is added only when missing, so calling Initialize again reuses it.
                DeckEditCardInfo deckEditCardInfo = cardImageView.GetComponent<DeckEditCardInfo>();
                if (deckEditCardInfo == null)
                {
                    deckEditCardInfo = cardImageView.AddComponent<DeckEditCardInfo>();
                }

                deckEditCardInfo.SetDeckPos(deck.deck_id, numDeck, i, 1);

                deckEditCardInfo.SetCardInfo(card, true, true);

                UIGrid allyIconGrid = Util.FindAndGetComponent<UIGrid>(onBoard, "CharaParam/Sup/Grid");
                // One slot for each column after the main card, named Item0, Item1 and so on under
                // the grid.
                int allyIconCountMax = Deck.DECK_COL_MAX - 1;
                for (int j = 0; j < allyIconCountMax; ++j)
                {
                    UISprite tempSprite = Util.FindAndGetComponent<UISprite>(allyIconGrid.gameObject, string.Format("Item{0}/IconSup", j));
                    UILabel tempLabel = Util.FindAndGetComponent<UILabel>(allyIconGrid.gameObject, string.Format("Item{0}/Label", j));
                    // Slot j shows its icon while j < artsAdd, lit when column j + 2 has a card.
                    // For example, artsAdd 2 shows slots 0 and 1, checking columns 2 and 3, and
                    // the remaining slots show their label instead.
                    if (j < battleCharacter.artsAdd)
                    {
                        tempLabel.gameObject.SetActive(false);
                        tempSprite.gameObject.SetActive(true);

                        if (deck.GetCardInfo(1, i, j + 2) == null)
                        {
                            tempSprite.spriteName = "AssistAtkerOff";
                        }
                        else
                        {
                            tempSprite.spriteName = "AssistAtkerOn";
                        }
                    }
                    else
                    {
                        tempLabel.gameObject.SetActive(true);
                        tempSprite.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
