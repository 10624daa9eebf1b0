namespace com.aldalin.brasalordriver.DeviceDrivers.Entities.Barcode.EAN13.Parts
{
    public class GuardPart : BasePart
    {
    }
}
