/*
 * Cut modes: full cut 0x00 and partial cut 0x01, plus the feed variants 0x41 and 0x42.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON.Enums {
    public enum BixolonSRP350IIICutMode {
        FullCut        = 0x00,
        PartialCut     = 0x01,
        FeedAndFullCut = 0x41,
        FeedAndPartialCut = 0x42
    }
}
