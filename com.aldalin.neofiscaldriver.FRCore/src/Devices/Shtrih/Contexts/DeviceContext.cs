using System.Diagnostics;
using System.IO.Ports;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
    public class DeviceContext
    {
        /// <summary>
        /// Источник информации об аппаратной части
        /// </summary>
        public HardwareFootprintSourceType HardwareFootprintSourceType { get; set; }

        /// <summary>
        /// Конфигурация фискализации
        /// </summary>
        public FiscalizationConfiguration FiscalizationConfiguration { get; private set; }

        /// <summary>
        /// Делегат, вызываемый при изменении состояния памяти
        /// </summary>
        public StateChangedEventHandler StateChanged { get; set; }

        /// <summary>
        /// Конфигурация кассира контекста
        /// </summary>
        public ContextCashierConfiguration ContextCashierConfiguration 
        { 
            get
            {
                return FiscalizationConfiguration.ContextCashierConfiguration;
            }
        }

        /// <summary>
        /// Конфигурация округления
        /// </summary>
        public RoundingConfiguration RoundingConfiguration { get; private set; }

        /// <summary>
        /// Типы платежей регистратора
        /// </summary>
        public int[] PaymentTypeNumbers { get { return FiscalizationConfiguration.PaymentTypeNumbers; } }

        /// <summary>
        /// Кодировка, используемая драйвером
        /// </summary>
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// Модель отвечающая за конвертацию команд
        /// </summary>
        public AbstractModel Model { get; private set; }

        /// <summary>
        /// Драйвер графического хранилища данных
        /// </summary>
        public IGraphicStorageDrvier GraphicStorage { get; private set; }

        /// <summary>
        /// Драйвер принтера
        /// </summary>
        public PrinterDriver Printer { get; private set; }

        /// <summary>
        /// Драйвер сериал порта файлового принтера
        /// </summary>
        public PrinterDriver FilePrinter { get; private set; }

        /// <summary>
        /// Драйвер денежного ящика
        /// </summary>
        public IMoneyBoxDriver MoneyBox { get; private set; }

        /// <summary>
        /// Драйвер таблиц
        /// </summary>
        public ITableStorageDriver TableStorage { get; private set; }

        /// <summary>
        /// Драйвер фискальной памяти
        /// </summary>
        public FiscalMemoryDriver FiscalMemory { get; private set; }

        /// <summary>
        /// Флаги состояния ФР
        /// </summary>
        public bool[] FRFlags { get; private set; }

        /// <summary>
        /// Текущий режим устройства
        /// </summary>
        public Mode Mode { get; set; }

        /// <summary>
        /// Текущий подрежим устройства
        /// </summary>
        public SubMode SubMode { get; set; }

        /// <summary>
        /// Обработчик сообщений
        /// </summary>
        public AbstractMessageHandler Handler { get; set; }

        /// <summary>
        /// Хэлпер для ведения поблочной печати
        /// </summary>
        public BillPrinterHelper BillPrinterHelper { get; set; }

        /// <summary>
        /// Менеджер эмулятора шрифтов
        /// </summary>
        public EmulatorFontsManager EmulatorFonts { get; private set; }

        /// <summary>
        /// Менеджер таблиц
        /// </summary>
        public TablesManager TablesManager { get; private set; }

        /// <summary>
        /// Хранилище сообщений при формировании подложки чека
        /// </summary>
        public TicketMessagesStorage Ticket { get; private set; }

        /// <summary>
        /// QR-кодов
        /// </summary>
        public QRCodeConfiguration QRCodeConfiguration { get; private set; }

        /// <summary>
        /// QR-кодов с двухмерными штрих-кодами
        /// </summary>
        public QRCodeMarkConfiguration QRCodeMarkConfiguration { get; private set; }

        /// <summary>
        /// Язык документа
        /// </summary>
        public string DocumentLanguage
        {
            get
            {
                return this.TablesManager.SettingsTable.DocumentLanguage;
            }
        }

        /// <summary>
        /// Параметры конфигурации поведения драйвера
        /// </summary>
        public BehaviourConfiguration BehaviourConfiguration { get; private set; }


        /// <summary>
        /// Таймер отсчета
        /// </summary>
        public Stopwatch Timer { get; private set; }

        /// <summary>
        /// Печать QR-кода строкой без отступа
        /// </summary>
        public bool PrintQRCodeAsString { get; private set; }

        /// <summary>
        /// Нужно ли перенаправлять печать X-отчета в файл
        /// </summary>
        public bool PrintXReportToFile { get; private set; }

        /// <summary>
        /// Нужно ли перенаправлять печать Z-отчета в файл
        /// </summary>
        public bool PrintZReportToFile { get; private set; }

        /// <summary>
        /// Информация о типе получателя, для котоого 
        /// выводится контактный адрес для связи в чеке.
        /// </summary>
        public PrintAddressType PrintAddressType { get; private set; }

        /// <summary>
        /// Текущая операция
        /// </summary>
        public LastOperation LastOperation { get; set; }

        /// <summary>
        /// Менеджер удаленных настроек
        /// </summary>
        public RemoteSettingsManager RemoteSettingsManager { get; set; }

        public DeviceContext(HardwareFootprintSourceType hardwareFootprintSourceType, BehaviourConfiguration behaviourConfiguration, RoundingConfiguration roundingConfiguration, AbstractModel model, EmulatorFontsManager emulatorFontsManager, 
            TablesManager tablesManager, bool printQRCodeAsString, bool printXReportToFile, bool printZReportToFile, PrintAddressType printAddressType, FiscalizationConfiguration fiscalizationConfiguration, StateChangedEventHandler stateChanged,
            SettingsConfiguration settingsConfiguration, QRCodeConfiguration qrCodeConfiguration, QRCodeMarkConfiguration qrCodeMarkConfiguration)
        {
            this.Timer = new Stopwatch();
            this.HardwareFootprintSourceType = hardwareFootprintSourceType;
            this.PrintQRCodeAsString = printQRCodeAsString;
            this.PrintXReportToFile = printXReportToFile;
            this.PrintZReportToFile = printZReportToFile;
            this.PrintAddressType = printAddressType;
            this.FiscalizationConfiguration = ASSERT_COMPLETE(fiscalizationConfiguration);
            this.StateChanged = stateChanged;
            this.QRCodeConfiguration = qrCodeConfiguration;
            this.QRCodeMarkConfiguration = qrCodeMarkConfiguration;
            this.Encoding = new STRK1048Encoding();
            this.BehaviourConfiguration = behaviourConfiguration;
            this.RoundingConfiguration = roundingConfiguration;
            this.Model = model;
            this.Printer = DeviceDriversManager.PrinterDriver;
            this.FilePrinter = DeviceDriversManager.FilePrinterDriver;
            this.MoneyBox = DeviceDriversManager.MoneyBoxDriver;
            this.TableStorage = DeviceDriversManager.TableStorageDriver;
            this.GraphicStorage = DeviceDriversManager.GraphicStorageDriver;
            this.FRFlags = new bool[16];
            this.EmulatorFonts = emulatorFontsManager;
            this.TablesManager = tablesManager;
            this.Ticket = new TicketMessagesStorage();
            this.FiscalMemory = new FiscalMemoryDriver(this);
            this.FiscalMemory.Initialize();
            this.BillPrinterHelper = new BillPrinterHelper(this);
            this.RemoteSettingsManager = new RemoteSettingsManager(this, settingsConfiguration.Applyers);
            this.Printer.ValidateQRCodeSettings(this.QRCodeConfiguration.ECCLevel, this.QRCodeConfiguration.Scale);
            this.Printer.ValidateQRCodeSettings(this.QRCodeMarkConfiguration.ECCLevel, this.QRCodeMarkConfiguration.Scale);
        }

        private FiscalizationConfiguration ASSERT_COMPLETE(FiscalizationConfiguration source)
        {
            PaymentTypeHelper.AssertComplete(source.PaymentTypeNumbers);

            return source;
        }

        /// <summary>
        /// Закрытие сессии печати (сброса пакета данных)
        /// </summary>
        public void EndPrintingSession()
        {
            FPG1000FKZPrinterAdapter fpg1000fkzPrinterAdapter = this.Printer.PrinterAdapter as FPG1000FKZPrinterAdapter;
            if (fpg1000fkzPrinterAdapter != null)
            {
                fpg1000fkzPrinterAdapter.EndPrintingSession();
            }
        }
    }
}
