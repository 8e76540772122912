using System.Collections.Generic;
using Database;

namespace GameLogic
{
    /// <summary>
    /// The per-language tables of server result texts, filled on first use, and the lookup by the
    /// current language (Localize.language). A language without its own table reads the
    /// Simplified Chinese one.
    /// </summary>
    public partial class ErrorDesc
    {
        /// <summary>
        /// The display flags GS2U_Error handling tests: TEXT_ONLY shows nothing, CHATBOX writes to
        /// the chat box, POPUP shows a prompt, CONFIRM a message box with a confirm button.
        /// </summary>
        public static class ErrorAction
        {
            public const DescType TEXT_ONLY = DescType.Hide;
            public const DescType CHATBOX = DescType.Chat;
            public const DescType POPUP = DescType.Tips;
            public const DescType CONFIRM = DescType.Msgbox;
        }

        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_CHS = new Dictionary<ErrorCode, Desc>();
        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_CHT = new Dictionary<ErrorCode, Desc>();
        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_JPN = new Dictionary<ErrorCode, Desc>();
        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_KOR = new Dictionary<ErrorCode, Desc>();
        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_RUS = new Dictionary<ErrorCode, Desc>();
        private static Dictionary<ErrorCode, Desc> errorDescErrorCode_THA = new Dictionary<ErrorCode, Desc>();

        private static Dictionary<ErrorCode, Desc> GetTable(LanguageType language)
        {
            Dictionary<ErrorCode, Desc> table;
            System.Action init;
            switch (language)
            {
                case LanguageType.cht: table = errorDescErrorCode_CHT; init = InitErrorCode_CHT; break;
                case LanguageType.jpn: table = errorDescErrorCode_JPN; init = InitErrorCode_JPN; break;
                case LanguageType.kor: table = errorDescErrorCode_KOR; init = InitErrorCode_KOR; break;
                case LanguageType.rus: table = errorDescErrorCode_RUS; init = InitErrorCode_RUS; break;
                case LanguageType.tha: table = errorDescErrorCode_THA; init = InitErrorCode_THA; break;
                default: table = errorDescErrorCode_CHS; init = InitErrorCode_CHS; break;
            }
            if (table.Count == 0)
            {
                init();
            }
            return table;
        }

        /// <summary>
        /// The description of a result code in the current language; null when it has none.
        /// </summary>
        public static Desc GetErrorCodeDesc(ErrorCode code)
        {
            Desc desc;
            if (GetTable(Localize.language).TryGetValue(code, out desc))
            {
                return desc;
            }
            return null;
        }
    }
}
