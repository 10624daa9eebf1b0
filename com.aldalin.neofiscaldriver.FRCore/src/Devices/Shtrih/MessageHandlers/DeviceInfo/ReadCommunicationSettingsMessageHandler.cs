/*
 * Answers the exchange-settings query behind a system administrator password. The base class
 * handles the password, and then the port byte is read from the parameters. Only port 0 passes
 * validation. The reply carries the baud rate and timeout of the current emulator's configuration,
 * each packed into one byte.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.DeviceInfo
{
    [Command(0x15, "Чтение параметров обмена ФР", "DEFAULT")]
    public class ReadCommunicationSettingsMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
        #region Свойства

        /// <summary>
        /// Номер порта
        /// </summary>
        public byte PortNumber { get; set; }

        #endregion

        #region Конструкторы

        public ReadCommunicationSettingsMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        #endregion

        #region Методы

        /// <summary>
        /// The base fetch runs first, so the port byte is read only after whatever the base
        /// consumes from the parameters.
        /// </summary>
        protected override void FetchData()
        {
            // Выполняем стандартные манипуляции
            base.FetchData();

            // Читаем параметры сообщения
            PortNumber = ParametersReader.ReadByte();
        }

        protected override void Validate()
        {
            // Выполняем стандартные манипуляции
            base.Validate();

            // Any port other than 0 is handed to Return with ERR_36H.
            if (PortNumber != 0)
            {
                Return(Error.ERR_36H);
            }
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // Подготавливам сообщение для возврата
            DeviceEmulator deviceEmulator = DeviceEmulator.CurrentInstance;

            return new CommonMessage(
                ReceivedMessage.Code,
                ParametersWriter
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(BauldRateToByte(deviceEmulator.Configuration.BaudRate))
                    .WriteByte(TimeoutToByte(deviceEmulator.Configuration.Timeout))
                    .ToArray());
        }

        /// <summary>
        /// Gives the rate's index in the table: 9600 gives 2 and 115200 gives 6. An unlisted rate
        /// gives -1, which the cast turns into 255 in the default unchecked context.
        /// </summary>
        private static byte BauldRateToByte(int value)
        {
            return (byte)Array.FindIndex(new[] {2400, 4800, 9600, 19200, 38400, 57600, 115200}, x => x == value);
        }

        /// <summary>
        /// Packs the value into a byte on three scales. Up to 150 it is kept as is. Up to 15000 it
        /// counts steps of 150 above 150, so 300 gives 151 and 15000 gives 249. Up to 105000 it
        /// counts steps of 15000 above 15000, so 30000 gives 250 and 105000 gives 255. Anything
        /// larger gives 255.
        /// </summary>
        protected static byte TimeoutToByte(int value)
        {
            if (value <= 150)
                return (byte)value;
            if (value <= 15000)
                return (byte)(150 + Math.Floor((value - 150) / 150.0));
            return value <= 105000 ? (byte)(249 + Math.Floor((value - 15000) / 15000.0)) : byte.MaxValue;
        }

        #endregion
    }
}
