namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum PaymentType : int
    {
        CASH = 1,
        CREDIT = 2,
        TARE = 3,
        CARD = 4
    }
}
