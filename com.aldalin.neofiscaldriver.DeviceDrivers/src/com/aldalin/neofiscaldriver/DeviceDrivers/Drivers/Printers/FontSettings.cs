/*
 * Font metrics whose LineLength is fixed at construction as the integer quotient of width by
 * character width, cast to byte: 307 by 8 gives 38. A CharacterWidth of 0 throws
 * DivideByZeroException.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public class FontSettings : IFontSettings
    {
        public ushort PrintableAreaWidth { get; private set; }
        public byte CharacterWidth { get; private set; }
        public byte CharacterHeight { get; private set; }
        public byte LineLength { get; private set; }

        public FontSettings(ushort printableAreaWidth, byte characterWidth, byte characterHeight)
        {
            PrintableAreaWidth = printableAreaWidth;
            CharacterWidth = characterWidth;
            CharacterHeight = characterHeight;

            LineLength = (byte)(PrintableAreaWidth / CharacterWidth);
        }
    }
}
