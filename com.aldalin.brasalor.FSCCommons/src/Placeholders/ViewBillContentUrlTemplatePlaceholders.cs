/*
 * Two bracketed string tokens for a URL template, in the same [NAME] form the receipt placeholders
 * use.
 */
namespace com.aldalin.brasalor.FSCCommons.Classes.Placeholders {
    public class ViewBillContentUrlTemplatePlaceholders {
        public const string CLIENT_SYSTEM_GUID = "[CLIENT_SYSTEM_GUID]";
        public const string CLIENT_KKM_RNM = "[CLIENT_KKM_RNM]";
    }
}
