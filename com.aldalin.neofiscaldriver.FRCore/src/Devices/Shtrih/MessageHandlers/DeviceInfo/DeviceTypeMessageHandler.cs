/*
 * Answers the device-type query by echoing the request code with a success code, then the emulated
 * model's identification bytes and its name. Every byte comes from Context.Model and the name is
 * encoded with the context encoding.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.DeviceInfo
{
    [Command(0xfc, "Получить тип устройства", "DEFAULT")]
    public class DeviceTypeMessageHandler : AbstractMessageHandler
    {
        #region Конструкторы

        public DeviceTypeMessageHandler(DeviceContext context, CommonMessage receivedMessage) 
            : base(context, receivedMessage)
        {
            // Registers every mode in Mode.Values, so the query is accepted whatever mode the
            // device is in.
            WorkModes.AddItems(Mode.Values);
        }

        #endregion

        #region Методы

        protected override CommonMessage ReturnSuccessMessage()
        {
            // Reply order is success code, type, subtype, protocol version, protocol subversion,
            // model and language, one byte each, then the encoded name. The name carries no length
            // byte, so it runs to the end of the payload.
            return new CommonMessage(
                ReceivedMessage.Code,
                ParametersWriter
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(Context.Model.Type)
                    .WriteByte(Context.Model.SubType)
                    .WriteByte(Context.Model.ProtocolVersion)
                    .WriteByte(Context.Model.ProtocolSubVersion)
                    .WriteByte(Context.Model.Model)
                    .WriteByte(Context.Model.Language)
                    .WriteBytes(Context.Model.Name.GetBytes(Context.Encoding))
                    .ToArray());
        }

        #endregion
    }
}
