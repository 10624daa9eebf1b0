/*
 * Answers the read-font-settings command. The font number from the parameters is mapped through
 * Context.EmulatorFonts, and the printer is asked for that font's settings. SendCommand keeps the
 * values in an SHTRIHFontSettings result object. ReturnSuccessMessage later serialises that object
 * into the reply, so it relies on SendCommand having run first.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(Command.ReadFontSettings, "Прочитать параметры шрифта", "DEFAULT")]
    public class ReadFontSettingsMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        /// <summary>
        /// Количество шрифтов эмулируемого ФР
        /// </summary>
        private const byte FONTS_COUNT = 7;

        public byte FontNumber { get; private set; }

        public ReadFontSettingsMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            FontNumber = ParametersReader.ReadByte();
        }

        protected override FrCommandResult SendCommand()
        {
            // The printer's settings are copied into the protocol object; the font count is the
            // FONTS_COUNT constant, not a value from the printer.
            var fontSettings = Context.Printer.ReadFontSettings(Context.EmulatorFonts.GetFont(FontNumber));
            return new FrCommandResult
            {
                ResultCode = Error.ERR_00H.Code,
                ResultObject = new SHTRIHFontSettings { PrintableAreaWidth = fontSettings.PrintableAreaWidth, CharacterWidth = fontSettings.CharacterWidth, CharacterHeight = fontSettings.CharacterHeight, TotalFontsCount = FONTS_COUNT }
            };
        }

        /// <summary>
        /// Ширина области печати, ширина и высота символа, количество шрифтов
        /// </summary>
        protected override CommonMessage ReturnSuccessMessage()
        {
            var fontSettings = CommandResult.ResultObject as SHTRIHFontSettings;
            // Without the expected result object the reply holds only the result code.
            if (fontSettings == null)
                return new CommonMessage(ReceivedMessage.Code, CommandResult.ResultCode);

            // Reply layout: result code (1 byte), printable area width (2 bytes), then character
            // width, character height and font count (1 byte each), six bytes in all.
            return new CommonMessage(ReceivedMessage.Code,
                ParametersWriter
                    .WriteByte(CommandResult.ResultCode)
                    .WriteUInt16(fontSettings.PrintableAreaWidth)
                    .WriteByte(fontSettings.CharacterWidth)
                    .WriteByte(fontSettings.CharacterHeight)
                    .WriteByte(FONTS_COUNT)
                    .ToArray());
        }
    }
}
