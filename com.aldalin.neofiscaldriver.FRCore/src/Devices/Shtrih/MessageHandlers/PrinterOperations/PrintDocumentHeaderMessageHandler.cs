using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    /// <summary>
    /// Печать заголовка документа
    /// </summary>
    /// <remarks>
    /// Для печати заголовка нефискального документа регистр оперативный «Порядковый номер
    /// операции в непрерывном документе» должен быть равен 0. После начала печати
    /// значение регистра увеличивается на единицу.
    /// </remarks>  
    [Command(0x18, "Печать заголовка документа", "DEFAULT")]
    public class PrintDocumentHeaderMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        #region Поля и свойства

        /// <summary>
        /// Заголовок документа
        /// </summary>
        public string Header { get; private set; }

        /// <summary>
        /// Регистр с порядковым номером операции в документе
        /// </summary>
        private OperationalRegister continuousDocumentNumber;

        /// <summary>
        /// Возвращает или задает порядковый номер операции в документе
        /// </summary>
        public short Number { get; private set; }

        #endregion

        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public PrintDocumentHeaderMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            :base(context, receivedMessage) {}

        /// <summary>
        /// Извлечение данных из сообщения
        /// </summary>
        protected override void FetchData()
        {
            base.FetchData();

            Header = ParametersReader.ReadText(30).NormalizeToText();
            Number = (short)ParametersReader.ReadUInt16(2);

            continuousDocumentNumber = Context.FiscalMemory.Registers.Operational(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CONTINUOUS_DOCUMENT_NUMBER));
        }

        /// <summary>
        /// Отправка команды
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            // не отправляется ничего
            return null;
        }

        /// <summary>
        /// Действия, выполняемые при успешной валидации данных
        /// </summary>
        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            RegistersPersistHelper.IncrementValue(continuousDocumentNumber, 1);

            Context.LastOperation = null;

            Context.BillPrinterHelper.PrintDocumentHeader(DateTimeOffset.Now, Header, Number);
        }

        /// <summary>
        /// Метод, создающий успешный ответ о выполнении команды
        /// </summary>
        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage.Code,
                                     ParametersWriter.WriteByte(Error.ERR_00H.Code)
                                                     .WriteByte(User.Number)
                                                     .WriteUInt16((ushort) (continuousDocumentNumber.Value - 1))
                                                     .ToArray());
        }

        #endregion
    }
}
