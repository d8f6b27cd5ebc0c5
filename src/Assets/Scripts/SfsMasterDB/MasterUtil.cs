// ユーザーデータとマスターデータをつなぐ
public static class MasterUtil
{
    // タイトルに入ったとき: カードマスタを読み直せるように、読み込み済みの状態を捨てる
    public static void Initialize()
    {
        MasterDBUtil.Clear();
    }

    // 所持カードのIDから、マスタのカード情報に所持カードのレベル・ランク・コピーかどうかを反映したCardInfoを作る
    // 所持していないIDならnull
    public static CardInfo makeCardInfoFromUserCardID(int user_card_id)
    {
        // Without loaded user data this returns null with no log, while a missing card also logs a
        // warning.
        if (UserData.userData == null)
        {
            return null;
        }
        UserData.UserCard card = UserData.UserCardFromUserCardID(user_card_id);
        if (card == null)
        {
            DebugTool.LogWarning(string.Format("所持カードがありません user_card_id:{0}", user_card_id));
            return null;
        }
        // The card ID selects the master row; level, rank and the copy flag come from the owned
        // card.
        return MasterDBUtil.MakeCardInfo(card.card_id, card.user_card_level, card.rank, card.is_copy, true);
    }
}
