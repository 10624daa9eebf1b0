/*
 * Cut mode passed to the IPrinterAdapter knife-cut methods: full cut is 1, partial cut is 2.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers {
    public enum PrinterCutMode {
        FullCut = 0x01,

        PartialCut = 0x02
    }
}
