using com.aldalin.brasalor.FSCCommons.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration
{
    public class FiscalizationConfiguration
    {
        #region OFD Configuration

        /// <summary>
        /// Конфигурация кассиров фискализации ОФД
        /// </summary>
        public ContextCashierConfiguration ContextCashierConfiguration { get; set; }

        /// <summary>
        /// Типы оплат
        /// </summary>
        public int[] PaymentTypeNumbers { get; set; }

        /// <summary>
        /// Способ составления фискальных реквизитов
        /// </summary>
        public TicketRequestCreatorType TicketRequestCreatorType { get; set; }

        /// <summary>
        /// Производятся ли усечение длинных наименований позиций
        /// </summary>
        public bool TruncateLongItemName { get; set; }

        #endregion

        #region FSC Configuration

        /// <summary>
        /// Максимально разрешенное время на операцию регистрации (FSC)
        /// </summary>
        public int AllowedRegisterOperationTimeout { get; set; }

        /// <summary>
        /// Максимально разрешенное время на выполнение X-отчета (FSC)
        /// </summary>
        public int AllowedXReportTimeout { get; set; }

        /// <summary>
        /// Максимально разрешенное время на закрытие смены (FSC)
        /// </summary>
        public int AllowedCloseWorkSessionTimeout { get; set; }

        /// <summary>
        /// Источник номера чека
        /// </summary>
        public DocumentNumberSource DocumentNumberSource { get; set; }

        /// <summary>
        /// Составляющие части непрерывного номера документа
        /// </summary>
        public ContinuousDocumentNumberPart[] ContinuousDocumentNumberParts { get; set; }

        #endregion

        #region ExtendedFSC

        /// <summary>
        /// Дополнительный URL для Proxy (ExtendedFSC)
        /// </summary>
        public System.Uri ProxyCustomHttpAddress { get; set; }

        /// <summary>
        /// Тип использования проки (ExtendedFSC)
        /// </summary>
        public ProxyType ProxyType { get; set; }

        /// <summary>
        /// Таймаут для метода синхронизации настроек с сервером (ExtendedFSC)
        /// </summary>
        public int SettingsSynchronizationTimeout{ get; set; }

        /// <summary>
        /// URL для обращения к сервису фискализации
        /// </summary>
        public System.Uri FSCServiceUrl { get; set; }

        /// <summary>
        /// Тип используемого серийного номера
        /// </summary>
        public SerialNumberType SerialNumberType { get; set; }
        #endregion

        #region RequestData Configuration

        /// <summary>
        /// Код единицы измерения по умолчанию
        /// </summary>
        public string DefaultMeasureUnitCode { get; set; }

        /// <summary>
        /// Необходимо ли парсить возвращаемый результат на слои
        /// </summary>
        public bool ShouldParseTextBlock { get; set; }

        /// <summary>
        /// Необходимо ли распечатывать акцизную марку
        /// </summary>
        public bool PrintExciseStamp { get; set; }

        /// <summary>
        /// Необходимо ли печатать информацию о покупателе при печати документа
        /// </summary>
        public bool PrintCustomerInfo { get; set; }

        #endregion

        #region PrintableForm Properties
        public int BillContentMinWidth { get; set; }
        public int BillContentMaxWidth { get; set; }
        #endregion
    }
}
