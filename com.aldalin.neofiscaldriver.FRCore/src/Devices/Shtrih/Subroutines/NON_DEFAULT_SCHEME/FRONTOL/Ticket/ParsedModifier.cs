/*
 * Immutable discount or markup set once through the constructor; sum and percent are both
 * nullable, so either may be absent.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
    public class ParsedModifier
    {
        public decimal? Sum { get; private set; }
        public decimal? Percent { get; private set; }
        public string Text { get; private set; }

        public ParsedModifier(decimal? sum, decimal? percent, string text)
        {
            Sum = sum;
            Percent = percent;
            Text = text;
        }
    }
}
