/*
 * Handles a graphics-loading command by reading a one-byte line number and then the rest of the
 * parameters as image data. Both values are stored in properties by FetchData, and SendCommand
 * passes them to the device context's graphic storage.
 */
using System.Collections.Generic;

using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    [Command(0xC0, "Загрузка графики", "DEFAULT")]
    public class LoadGraphicMessageHandler: BasePrintCommonMessageHandler<Operator>
    {
        public byte LineNumber { get; private set; }
        public byte[] GraphicInfo { get; private set; }

        public LoadGraphicMessageHandler(DeviceContext context, CommonMessage receivedMessage): 
            base(context, receivedMessage)
        {
            // This runs after the base constructor, so MODE_11 is removed from the work modes that
            // constructor set up.
            WorkModes.Remove(Mode.MODE_11);
        }

        protected override void FetchData()
        {
            base.FetchData();
            LineNumber = ParametersReader.ReadByte();
            // Every parameter byte after the line number becomes graphic data, so the message
            // decides how long it is.
            GraphicInfo = ParametersReader.ReadBytesToEnd();
        }

        protected override FrCommandResult SendCommand()
        {
            Context.GraphicStorage.Load(LineNumber, GraphicInfo);
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }
    }
}
