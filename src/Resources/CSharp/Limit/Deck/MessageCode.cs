/*
 * Holds the codes used to look up deck-limit message templates, and turns a limit type plus its
 * value into display text. GetMessage picks a code by limit type and fetches that code's format
 * template through MasterDB.GetMessageLimitByCode. It then fills the template with one argument,
 * which is either a name looked up in the master data or the raw limit value. Unknown types
 * produce an empty string, and so do rarities that cannot be found.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Limit.Deck
{
    /// <summary>
    /// 制限確認画面のメッセージコード
    /// </summary>
    public class MessageCode
    {
        // --- deck_master_system.getDeckErrList()で使用しているGMパラメータ ---
        /// <summary>デッキ検証エラー</summary>
        public const string DECK_VAL_MISS = "DECK_VAL_MISS";
        /// <summary>デッキ検証OK</summary>
        public const string DECK_VAL_OK = "DECK_VAL_OK";
        /// <summary>ランダム登録されていません</summary>
        public const string DECK_MISS = "DECK_MISS";
        /// <summary>デッキヘッダー部 使用称号制限</summary>
        public const string DECK_MAIN_TITLE = "DECK_MAIN_TITLE";
        /// <summary>デッキヘッダー部 指定キャラクター制限</summary>
        public const string DECK_MAIN_CHARA = "DECK_MAIN_CHARA";
        /// <summary>デッキヘッダー部 指定属性制限</summary>
        public const string DECK_MAIN_TYPE = "DECK_MAIN_TYPE";
        /// <summary>デッキヘッダー部 指定役職制限</summary>
        public const string DECK_MAIN_ROLE = "DECK_MAIN_ROLE";
        /// <summary>デッキヘッダー部 カード最大レベル制限</summary>
        public const string DECK_MAIN_LV_MAX = "DECK_MAIN_LV_MAX";
        /// <summary>デッキヘッダー部 カード最小レベル制限</summary>
        public const string DECK_MAIN_LV_MIN = "DECK_MAIN_LV_MIN";
        /// <summary>デッキヘッダー部 カードレアリティ制限</summary>
        public const string DECK_MAIN_RARE = "DECK_MAIN_RARE";
        /// <summary>デッキヘッダー部 カードレアリティ最大制限</summary>
        public const string DECK_MAIN_RARE_MAX = "DECK_MAIN_RARE_MAX";
        /// <summary>デッキヘッダー部 カード最小レアリティ制限</summary>
        public const string DECK_MAIN_RARE_MIN = "DECK_MAIN_RARE_MIN";
        /// <summary>デッキ各リーダー部 使用称号制限</summary>
        public const string DECK_ALL_TITLE = "DECK_ALL_TITLE";
        /// <summary>デッキ各リーダー部 指定キャラクター制限</summary>
        public const string DECK_ALL_CHARA = "DECK_ALL_CHARA";
        /// <summary>デッキ各リーダー部 指定属性制限</summary>
        public const string DECK_ALL_TYPE = "DECK_ALL_TYPE";
        /// <summary>デッキ各リーダー部 指定役職制限</summary>
        public const string DECK_ALL_ROLE = "DECK_ALL_ROLE";
        /// <summary>デッキ各リーダー部 カード最大レベル制限</summary>
        public const string DECK_ALL_LV_MAX = "DECK_ALL_LV_MAX";
        /// <summary>デッキ各リーダー部 カード最小レベル制限</summary>
        public const string DECK_ALL_LV_MIN = "DECK_ALL_LV_MIN";
        /// <summary>デッキ各リーダー部 カードレアリティ制限</summary>
        public const string DECK_ALL_RARE = "DECK_ALL_RARE";
        /// <summary>デッキ各リーダー部 カードレアリティ最大制限</summary>
        public const string DECK_ALL_RARE_MAX = "DECK_ALL_RARE_MAX";
        /// <summary>デッキ各リーダー部 カード最小レアリティ制限</summary>
        public const string DECK_ALL_RARE_MIN = "DECK_ALL_RARE_MIN";

        #region メッセージ取得

        /// <summary>
        /// 制限タイプと値からメッセージを取得する
        /// </summary>
        /// <param name="limitType">制限タイプ</param>
        /// <param name="limitValue">制限値</param>
        /// <returns></returns>
        public static string GetMessage(List limitType, int limitValue)
        {
            // Only the header (MAIN_) limit types have a case here. Any other limit type falls
            // through to the default and yields an empty string.
            switch (limitType)
            {
                case List.MAIN_TITLE:
                {
                    // The limit value is treated as a title id.
                    var titleMaster=MasterDB.GetTitleById(limitValue);
                    var titleName = string.Empty;
                    // If no title matches, the name stays empty and the message is still formatted
                    // with a blank name. The rarity cases below behave differently and return no
                    // message at all.
                    if (titleMaster!=null)
                    {
                        titleName = titleMaster.title_name;
                    }
                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_TITLE), titleName);
                }

                case List.MAIN_CHARA:
                {
                    // The character name is passed to the template as it comes back from the
                    // lookup, with no null check.
                    var charaName = MasterDB.GetCharacterName(limitValue);
                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_CHARA), charaName);
                }

                case List.MAIN_TYPE:
                    // The limit value is converted to a card type name before formatting.
                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_TYPE), MasterDB.GetCardTypeName(limitValue));

                case List.MAIN_LV_MAX:
                    // The number itself fills the template, so a limit value of 50 is shown as
                    // "50".
                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_LV_MAX), limitValue);

                case List.MAIN_LV_MIN:
                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_LV_MIN), limitValue);

                case List.MAIN_RARE:
                {
                    // The rarity is looked up from the limit value, with 1 as the second argument.
                    // If nothing matches, the whole message is suppressed.
                    var cardRarity = MasterDBCardRarity.ByCardRarity(limitValue, 1);

                    if (cardRarity == null) return string.Empty;

                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_RARE), cardRarity.rarity_name);
                }

                case List.MAIN_RARE_MAX:
                {
                    // The lookup is the same as in MAIN_RARE; only the message code differs.
                    var cardRarity = MasterDBCardRarity.ByCardRarity(limitValue, 1);

                    if (cardRarity == null) return string.Empty;

                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_RARE_MAX), cardRarity.rarity_name);
                }

                case List.MAIN_RARE_MIN:
                {
                    // The lookup is the same as in MAIN_RARE; only the message code differs.
                    var cardRarity = MasterDBCardRarity.ByCardRarity(limitValue, 1);

                    if (cardRarity == null) return string.Empty;

                    return string.Format(MasterDB.GetMessageLimitByCode(DECK_MAIN_RARE_MIN), cardRarity.rarity_name);
                }

                // Any type without a case above gets an empty message, not an exception.
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
