/*
 * Tax groups one to four, where UNDEFINED is 0, the default value.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum TaxGroup : int
    {
        UNDEFINED = 0,
        FIRST = 1,
        SECOND = 2,
        THIRD = 3,
        FOURTH = 4
    }
}
