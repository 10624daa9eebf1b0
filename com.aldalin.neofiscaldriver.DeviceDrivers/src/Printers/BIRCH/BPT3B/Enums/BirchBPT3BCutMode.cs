/*
 * Cut mode codes, both partial: plain partial cut is 1, feed then partial cut is 0x42.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums
{
    public enum BirchBPT3BCutMode
    {
        PartialCut = 1,
        FeedAndPartialCut = 0x42
    }
}
