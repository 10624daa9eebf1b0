namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Enums
{
    /// <summary>
    /// Типы налогов (используется в закладке "Параметры чека" в операциях регистрации и закрытии чека)
    /// </summary>
    public enum TaxType
    {
        /// <summary>
        /// Explicit value 100 is set deliberately, so enum default 0 is not a defined tax type; the
        /// existing comment states the rate.
        /// </summary>
        VAT = 100,          //НДС по ставке 0%
    }
}
