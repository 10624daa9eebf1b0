/*
 * Answers the short state query for an operator-password request. The reply holds the user number,
 * device flags, mode and submode, with the operation counter's two lowest bytes split around fixed
 * bytes.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.DeviceInfo
{
    [Command(0x10, "Короткий запрос состояния", "DEFAULT")]
    public class ShortStateRequestMessgeHandler : PasswordRequiredMessageHandler<Operator>
    {
        #region Конструкторы

        public ShortStateRequestMessgeHandler(DeviceContext context, CommonMessage receivedMessage) 
            : base(context, receivedMessage)
        {
            // Accepted in every mode listed in Mode.Values.
            WorkModes.AddItems(Mode.Values);
        }

        #endregion

        #region Методы

        protected override CommonMessage ReturnSuccessMessage()
        {
            // Преобразуем счётчик операций в массив байт
            var operationsCount = BitConverter.GetBytes(Context.Ticket.OperationsCount);

            // The low counter byte follows the submode. Next come two fixed bytes and the success
            // code in two more positions, then the second counter byte and three reserved zero
            // bytes.
            return new CommonMessage(
                ReceivedMessage.Code,
                ParametersWriter
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(User.Number)
                    .WriteBitArray(Context.FRFlags)
                    .WriteByte(Context.Mode.Value)
                    .WriteByte(Context.SubMode.Number)
                    .WriteByte(operationsCount[0])
                    .WriteByte(0xAA)
                    .WriteByte(0xDC)
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(operationsCount[1])
                    .WriteBytes(new byte[3]) // Зарезервировано (нули)
                    .ToArray());
        }

        #endregion
    }
}
