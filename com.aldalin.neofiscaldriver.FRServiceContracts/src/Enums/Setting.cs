/*
 * Device settings that are read and written through GetSetting and SetSetting. Members have
 * implicit values 0 to 19 in declaration order, so inserting or reordering members shifts the
 * numbers of all later ones.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum Setting
    {
        KKMNumber,
        WithdrawalOnWorkSessionClose,
        AdvertasingEnabled,
        OpenMoneyBoxOnCashPayment,
        CutOnEnd,
        MoneyBoxOpenState,
        MoneyBoxTTLState,
        MoneyBoxOpenImpulsePeriod,
        MoneyBoxOpenImpulsePausePeriod,
        MoneyBoxTurnOnImpulseCount,
        TaxOnTicket,
        PrintHeader,
        PrintSingleQuantity,
        FeedBeforeCut,
        CutPaperWhenTicketIsOpen,
        BlockZeroTicket,
        ShortZXReport,
        ClicheEnabled,
        DocumentLanguage,
        DocumentFormat
    }
}
