/*
 * Handles command 0xC1. It reads a start and an end line number and prints that range of the
 * graphic held in the device's graphic storage.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC1, "Печать графики", "DEFAULT")]
    public class PrintGraphicMessageHandler : BasePrintGraphicMessageHandler
    {
        public int StartLine { get; private set; }

        public int EndLine { get; private set; }

        public PrintGraphicMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            // The start is read before the end. Both go through the virtual ReadLineNumber, so a
            // subclass changes the field width for both at once.
            StartLine = ReadLineNumber();
            EndLine = ReadLineNumber();
        }

        /// <summary>
        /// Номер линии графики: 1 байт
        /// </summary>
        protected virtual int ReadLineNumber()
        {
            return ParametersReader.ReadByte();
        }

        protected override FrCommandResult SendCommand()
        {
            // Both numbers go to GraphicStorage.Get exactly as read; this method does not compare
            // them.
            Context.Printer.PrintGraphic(Context.GraphicStorage.Get(StartLine, EndLine));
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
