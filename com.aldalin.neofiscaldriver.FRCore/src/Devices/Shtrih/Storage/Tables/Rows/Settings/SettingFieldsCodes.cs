/*
 * Collects the 23 code strings that the setting rows attach to their fields, giving one name per
 * setting across rows whose field numbers differ. Each code appears in all three rows, as a
 * numbered field or as an unbound entry.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings
{
    public class SettingFieldsCodes
    {
        /// <summary>
        /// The rows pass these values as string literals rather than through the constants, so
        /// changing a value here also means changing it in each row that uses it.
        /// </summary>
        public const string KKMNumber = "KKMNumber";
        public const string WithdrawalOnWorkSessionClose = "WithdrawalOnWorkSessionClose";
        public const string AdvertasingEnabled = "AdvertasingEnabled";
        public const string OpenMoneyBoxOnCashPayment = "OpenMoneyBoxOnCashPayment";
        public const string CutOnEnd = "CutOnEnd";
        public const string MoneyBoxOpenState = "MoneyBoxOpenState";
        public const string MoneyBoxTTLState = "MoneyBoxTTLState";
        public const string MoneyBoxOpenImpulsePeriod = "MoneyBoxOpenImpulsePeriod";
        public const string MoneyBoxOpenImpulsePausePeriod = "MoneyBoxOpenImpulsePausePeriod";
        public const string MoneyBoxTurnOnImpulseCount = "MoneyBoxTurnOnImpulseCount";
        public const string TaxOnTicket = "TaxOnTicket";
        public const string PrintHeader = "PrintHeader";
        public const string PrintSingleQuantity = "PrintSingleQuantity";
        public const string SaveStringInBuffer = "SaveStringInBuffer";
        public const string PrintOnClose = "PrintOnClose";
        public const string FeedBeforeCut = "FeedBeforeCut";
        public const string CutPaperWhenTicketIsOpen = "CutPaperWhenTicketIsOpen";
        public const string BlockZeroTicket = "BlockZeroTicket";
        /// <summary>
        /// This code and MoneyBoxTTLState are numbered fields only in SHTRIH_FR_F_Setting; the
        /// other two rows give them as unbound entries.
        /// </summary>
        public const string SaveGraphicInBuffer = "SaveGraphicInBuffer";
        public const string ShortZXReport = "ShortZXReport";
        public const string ClicheEnabled = "ClicheEnabled";
        public const string DocumentLanguage = "DocumentLanguage";
        /// <summary>
        /// The value keeps a dot that the constant name drops.
        /// </summary>
        public const string DocumentFormatDateTimeOffset = "DocumentFormat.DateTimeOffset";
    }
}
