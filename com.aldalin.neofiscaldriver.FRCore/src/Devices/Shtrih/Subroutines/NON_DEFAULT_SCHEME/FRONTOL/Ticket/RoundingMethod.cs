/*
 * Rounding choices: None, Mathematical, Up or Down, with None as value 0.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
    public enum RoundingMethod
    {
        None,
        Mathematical,
        Up,
        Down
    }
}
