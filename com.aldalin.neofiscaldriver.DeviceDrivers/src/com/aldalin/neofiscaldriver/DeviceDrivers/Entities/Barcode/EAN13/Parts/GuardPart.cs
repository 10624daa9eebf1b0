/*
 * Barcode segment for the start, centre or end guard pattern.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts
{
    public class GuardPart : BasePart
    {
    }
}
