/*
 * Printer identification query codes 49 to 51: model, type and ROM version.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Enums {
    public enum TG2480HPrinterId {
        ModelId      = 49,
        TypeId       = 50,
        RomVersionId = 51
    }
}
