/*
 * Pairs a card's master data with its column position, both set in the constructor.
 */
using UnityEngine;

namespace MelbeRex
{
    /// <summary>
    /// 確認用
    /// </summary>
    public class BattleInfoCard
    {
        public CardInfo Card;
        public int ColPos;

        public BattleInfoCard(CardInfo card, int col_pos)
        {
            Card = card;
            ColPos = col_pos;
        }
    }
}
