using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations
{
    /// <summary>
    /// Продолжить печать
    /// </summary>
    /// <remarks>
    /// После обрыва бумаги при печати Z-отчета электронной контрольной ленты или контрольного
    /// слипа, а также при печати в подрежимах 5,6 допускается продолжить печать
    /// отчета с момента обрыва после установки новой бумаги. Возможность продолжения печати
    /// может быть вызвана при какой-либо ситуации, когда текущая печать на ППУ
    /// была прервана, а данные о прерванной печати не были сброшены. Допускается повторить
    /// печать до номера строки, который следует за последней распечатанной. При этом повторится
    /// печать последней, строки, скорее всего, прерванной в середине. Также допускается
    /// повторить печать строк с любого номера. Данную функцию можно выполнить из
    /// любого режима либо подрежима драйвера ККМ. В случае если последняя печать была закончена
    /// успешно, требуется дополнительно начать печать отчета. Если был осуществлен
    /// переход в другой подрежим либо из подрежимов снова начата печать отчета, ранее прерванный
    /// отчет будет затерт
    /// </remarks>
    [Command(0xB0, "Продолжение печати", "DEFAULT")]
    public class ContinuePrintingMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public ContinuePrintingMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage) { }

        /// <summary>
        /// Перед извлечением данных из сообщения
        /// </summary>
        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();

            if (Context.SubMode == SubMode.SUBMODE_1)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_2)
                Return(Error.ERR_6BH);

            if (Context.SubMode != SubMode.SUBMODE_3)
                Return(Error.ERR_72H);
        }

        /// <summary>
        /// Отправка команды
        /// </summary>
        protected override FrCommandResult SendCommand()
        {
            Context.Printer.ContinuePrinting();
            return new FrCommandResult { ResultCode = Error.ERR_00H.Code };
        }

        #endregion
    }
}
