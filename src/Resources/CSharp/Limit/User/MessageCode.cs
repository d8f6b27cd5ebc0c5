
namespace Sollavo.Lib.Limit.User
{
    /// <summary>
    /// 制限確認画面のメッセージコード
    /// </summary>
    public class MessageCode
    {
        /// <summary>ユーザーレベル上限メッセージ</summary>
        public const string USER_LEVEL_MAX = "USER_LEVEL_MAX";
        /// <summary>ユーザーレベル下限メッセージ</summary>
        public const string USER_LEVEL_MIN = "USER_LEVEL_MIN";
        /// <summary>ユーザークラス上限メッセージ</summary>
        public const string USER_CLASS_MAX = "USER_CLASS_MAX";
        /// <summary>ユーザークラス下限メッセージ</summary>
        public const string USER_CLASS_MIN = "USER_CLASS_MIN";
        /// <summary>ユーザー称号メッセージ</summary>
        public const string USER_TITLE = "USER_TITLE";
        /// <summary>ユーザー母港メッセージ</summary>
        public const string USER_HOME = "USER_HOME";

        // --- 「制限・制約説明確認ポップアップ」文章用のコード ---
        /// <summary>ユーザーレベル上限確認メッセージ</summary>
        public const string CONFIRM_USER_LEVEL_MAX = "CONFIRM_USER_LEVEL_MAX";
        /// <summary>ユーザーレベル下限確認メッセージ</summary>
        public const string CONFIRM_USER_LEVEL_MIN = "CONFIRM_USER_LEVEL_MIN";
        /// <summary>ユーザークラス上限確認メッセージ</summary>
        public const string CONFIRM_USER_CLASS_MAX = "CONFIRM_USER_CLASS_MAX";
        /// <summary>ユーザークラス下限確認メッセージ</summary>
        public const string CONFIRM_USER_CLASS_MIN = "CONFIRM_USER_CLASS_MIN";
        /// <summary>ユーザー称号確認メッセージ</summary>
        public const string CONFIRM_USER_TITLE = "CONFIRM_USER_TITLE";
        /// <summary>ユーザー称号確認メッセージ2</summary>
        public const string CONFIRM_USER_TITLE2 = "CONFIRM_USER_TITLE2";
        /// <summary>ユーザー母港確認メッセージ</summary>
        public const string CONFIRM_USER_HOME = "CONFIRM_USER_HOME";
    }
}
