using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyBoxOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyBoxOperations
{
    /// <summary>
    /// Открыть денежный ящик (кассовый аппарат)
    /// </summary>
    /// <remarks>
    /// 1. Команда открывает денежный ящик. Параметр «Таймаут ожидания закрытия денежного
    /// ящика» определяет интервал времени, по истечении которого выдается ошибка
    /// открытия денежного ящика, но команда открытия денежного ящика выполняется успешно
    /// в любом случае
    /// 2. Ошибка «Устройство занято обработкой предыдущей команды» выдается если
    /// денежный ящик открыт и время таймаута ожидания закрытия денежного ящика не истекло
    /// </remarks>
    [Command(0x28, "Открыть денежный ящик", "DEFAULT")]
    public class OpenMoneyBoxMessageHandler : BaseMoneyBoxOperationMessageHandler<Operator>
    {
        #region Свойства

        /// <summary>
        /// Номер денежного ящика (кассового аппарата)
        /// </summary>
        public byte MoneyBoxNumber { get; set; }

        #endregion

        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public OpenMoneyBoxMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            :base(context, receivedMessage) {}

        /// <summary>
        /// Извлечение данных из сообщения
        /// </summary>
        protected override void FetchData()
        {
            base.FetchData();
            MoneyBoxNumber = ParametersReader.ReadByte();
        }

        /// <summary>
        /// Отправка команды
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            Context.MoneyBox.OpenMoneyBox(MoneyBoxNumber);

            return new FrCommandResult {ResultCode = Error.ERR_00H.Code};
        }

        #endregion
    }
}
