/*
 * Read-only font metrics: printable area width, character cell width and height, and line length.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers {
    public interface IFontSettings {
        ushort PrintableAreaWidth { get; }

        byte CharacterWidth { get; }

        byte CharacterHeight { get; }

        byte LineLength { get; }
    }
}
