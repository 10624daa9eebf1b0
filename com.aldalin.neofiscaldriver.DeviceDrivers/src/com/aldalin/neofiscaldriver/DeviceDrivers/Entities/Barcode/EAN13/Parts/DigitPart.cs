/*
 * Barcode segment for one content character and the module lines Parse assigns to it.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts
{
    public class DigitPart : BasePart
    {
        public char Digit { get; private set; }
        public DigitPart(char digit)
        {
            Digit = digit;
        }
    }
}
