/*
 * Describes one deck card, built from JsonData or from a local CardInfo plus its row and column.
 * IsCopy is stored as an int, 1 for a copy and 0 otherwise, so the JSON form carries a number
 * rather than a bool.
 */
using LitJson;

namespace PelveTor.Data
{
    public class TagBattleDeckCardInfo
    {
        public long CardId;
        public int CardLv;
        public int Rank;
        public int IsCopy;
        public int RowPos, ColPos;

        public TagBattleDeckCardInfo(JsonData jsonData)
        {
            CardId = (long)jsonData["CardId"];
            CardLv = (int)jsonData["CardLv"];
            Rank = (int)jsonData["Rank"];
            IsCopy = (int)jsonData["IsCopy"];
            RowPos = (int)jsonData["RowPos"];
            ColPos = (int)jsonData["ColPos"];
        }

        public TagBattleDeckCardInfo(CardInfo cardInfo, int rowPos, int colPos)
        {
            CardId = cardInfo.cardID;
            CardLv = cardInfo.level;
            Rank = cardInfo.rank;
            IsCopy = cardInfo.isCopy ? 1 : 0;
            RowPos = rowPos;
            ColPos = colPos;
        }
    }
}
