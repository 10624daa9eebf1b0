using System.Linq;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports
{
    /// <summary>
    /// Суточный отчет без гашения
    /// </summary>
    /// <remarks>
    /// 1. Команда формирует суточный отчет без гашения
    /// 2. Ошибка «Снятие X-отчета невозможно в нулевом чеке».
    /// Данная ошибка возникает в следующих случаях:
    /// 2.1. По ККМ не было зарегистрировано ни одной операции с момента начала работы смены
    /// 2.2. Выполнялась команда «Печатать или отменить документ операциониста (41H)» с режимом отмены документа
    /// </remarks>
    [Command(0x40, "Суточный отчет без гашения", "DEFAULT")]
    public class GetXReportMessageHandler : AbstractReportMessageHandler
    {
        #region Поля и свойства

        private CountersManager CountersManager { get { return Context.FiscalMemory.FiscalizationManager.CountersManager; } }

        #endregion

        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public GetXReportMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            WorkModes.AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_3)
                .AddItem(Mode.MODE_4);
        }

        /// <summary>
        /// Проверка, что хотя бы одна торговая операции
        /// через ККМ была совершена
        /// </summary>
        private bool HAS_ANY_TRADE_OPERATIONS
        {
            get { return OperationType.Values.Any(x => CountersManagerHelper.TotalCount(CountersManager, x).Value != 0); }
        }

        /// <summary>
        /// Проверка, что хотя бы одна внесенная или выплаченная
        /// операция через ККМ была совершена
        /// </summary>
        private bool HAS_ANY_PLACEMENT_OPERATIONS
        {
            get { return MoneyPlacementType.Values.Any(x => CountersManagerHelper.TotalCount(CountersManager, x).Value != 0); }
        }

        /// <summary>
        /// Проверка, что хотя бы одна внесенная или выплаченная операция или торговая операции
        /// через ККМ была совершена
        /// </summary>
        private bool HAS_ANY_OPERATIONS
        {
            get { return HAS_ANY_TRADE_OPERATIONS || HAS_ANY_PLACEMENT_OPERATIONS; }
        }

        protected override void Validate()
        {
            base.Validate();

            if (!HAS_ANY_OPERATIONS)
            {
                Return(Error.ERR_73H, "Снятие X-отчета по ККМ не возможно - по ККМ не было зарегистрировано ни одной операции");
            }
        }

        /// <summary>
        /// Действия, выполняемые при успешной валидации данных
        /// </summary>
        protected override void ValidationSuccessful()
        {
            Context.FiscalMemory.XReport.Create();

            Context.LastOperation = null;

            PerformReportPrinting(Context.FiscalMemory.XReport.Result);
        }

        /// <summary>
        /// Выполнения печати отчета
        /// </summary>
        protected virtual void PerformReportPrinting(FiscalizationResult<OFDXReportData> fiscalizationResult)
        {
            Context.BillPrinterHelper.PrintXReportBill(fiscalizationResult);
        }

        #endregion
    }
}
