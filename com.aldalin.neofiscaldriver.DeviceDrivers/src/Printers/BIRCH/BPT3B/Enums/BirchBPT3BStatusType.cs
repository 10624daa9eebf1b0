/*
 * Status query kinds numbered 1 to 4: printer, offline, error and paper status.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B.Enums {
    public enum BirchBPT3BStatusType {
        PrinterStatus = 1,
        OfflineStatus = 2,
        ErrorStatus = 3,
        PaperStatus = 4
    }
}
