/*
 * Receipt kinds, with implicit values 0 to 3 in declaration order.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum DocumentType
    {
        SELL,
        BUY,
        SELLRETURN,
        BUYRETURN
    }
}
