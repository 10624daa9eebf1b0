/*
 * Payment kinds are numbered from 1, so the default value 0 matches no member.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum PaymentType : int
    {
        Cash = 1,
        CREDIT = 2,
        TARE = 3,
        Card = 4,
        Mobile = 5
    }
}
