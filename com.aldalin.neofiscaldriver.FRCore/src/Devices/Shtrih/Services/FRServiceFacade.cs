/*
 * Wraps an emulated fiscal register behind a typed API and a raw byte channel. InitializeFacade
 * builds the shared DeviceContext and the static managers. The device is started right away only
 * when the fiscal memory is already initialized; otherwise Initialize and then
 * ConfirmInitialization, called with the same token, start it. Raw host frames go through Process,
 * Fetch, Persist and Delete directly to DeviceManager. Each typed method instead passes a password
 * and its parameters through ProcessCommand, and settings, texts, payment types, tax groups and
 * sections go through ReadTable and WriteTable commands. The CreateCommandResult overloads turn
 * device errors and exceptions into result codes, so the public command methods report failures
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;
using PaymentType = com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums.PaymentType;
using TaxGroup = com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums.TaxGroup;
using Mode = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums.Mode;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services
{
    /// <summary>
    /// Owns the DeviceContext and DeviceManager it creates. Dispose releases the fiscal memory and
    /// also tears down the static driver-manager and database state.
    /// </summary>
    public sealed class FRServiceFacade : IDisposable
    {
        #region "Конфигурируемые параметры"

        /// <summary>
        /// The constructor captures these values and InitializeFacade uses them. Most go into the
        /// DeviceContext; the access password and the driver and protocol configurations go only to
        /// DeviceDriversManager.
        /// </summary>
        private readonly HardwareFootprintSourceType hardwareFootprintSourceType;
        private readonly BehaviourConfiguration behaviourConfiguration;
        private readonly RoundingConfiguration roundingConfiguration;
        private readonly EmulatorType emulatorType;
        private readonly Boolean printQrCodeAsString;
        private readonly Boolean printXReportToFile;
        private readonly Boolean printZReportToFile;
        private readonly PrintAddressType printAddressType;
        /// <summary>
        /// Distinct from the int password passed to every command method. This one is only handed
        /// to DeviceDriversManager.Initialize.
        /// </summary>
        private readonly String accessPassword;
        private readonly DeviceDriversConfiguration deviceDriversConfiguration;
        private readonly ProtocolConfiguration deviceProtocolConfiguration;
        /// <summary>
        /// Also read when the monitors start: its SettingsSynchronizationTimeout, in seconds, sets
        /// the settings synchronization period.
        /// </summary>
        private readonly FiscalizationConfiguration fiscalizationConfiguration;
        private readonly StateChangedEventHandler stateChanged;
        private readonly FRCore.Classes.Configuration.SettingsConfiguration settingsConfiguration;
        private readonly FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration.QRCodeConfiguration qrCodeConfiguration;
        private readonly FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration.QRCodeMarkConfiguration qrCodeMarkConfiguration;

        #endregion

        #region "Поля"

        /// <summary>
        /// Stays null until INTERNAL_INITIALIZATION runs. The raw host methods check for null and
        /// return null or false instead of throwing.
        /// </summary>
        private DeviceManager deviceManager;
        /// <summary>
        /// Null until InitializeFacade runs; the InitializationManager property and almost every
        /// command dereference it.
        /// </summary>
        private DeviceContext deviceContext;
        /// <summary>
        /// Token and view from the latest Initialize call. ConfirmInitialization requires the view
        /// and compares the token; a second Initialize overwrites both.
        /// </summary>
        private String initializationToken;
        private KKMInitializationView initializationView;
        /// <summary>
        /// Supplies the setting map, the payment-type rows and the encoders for taxes, payments,
        /// modifiers and text blocks, all built over the same context.
        /// </summary>
        private ServiceHelper serviceHelper;

        /// <summary>
        /// Throws NullReferenceException before InitializeFacade because deviceContext is still
        /// null. IsInitialized and Initialize depend on their catch blocks to handle that case.
        /// </summary>
        private InitializationManager InitializationManager
        {
            get { return deviceContext.FiscalMemory.InitializationManager; }
        }

        #endregion

        #region "Конструктор"

        /// <summary>
        /// Only stores arguments. No driver, device or database work happens until
        /// InitializeFacade.
        /// </summary>
        public FRServiceFacade(HardwareFootprintSourceType hardwareFootprintSourceType, BehaviourConfiguration behaviourConfiguration, RoundingConfiguration roundingConfiguration, EmulatorType emulatorType, Boolean printQrCodeAsString, Boolean printXReportToFile, Boolean printZReportToFile, PrintAddressType printAddressType, String accessPassword, DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration deviceProtocolConfiguration, FiscalizationConfiguration fiscalizationConfiguration, StateChangedEventHandler stateChanged, FRCore.Classes.Configuration.SettingsConfiguration settingsConfiguration, FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration.QRCodeConfiguration qrCodeConfiguration, FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration.QRCodeMarkConfiguration qrCodeMarkConfiguration)
        {
            this.hardwareFootprintSourceType = hardwareFootprintSourceType;
            this.behaviourConfiguration = behaviourConfiguration;
            this.roundingConfiguration = roundingConfiguration;
            this.emulatorType = emulatorType;
            this.printQrCodeAsString = printQrCodeAsString;
            this.printXReportToFile = printXReportToFile;
            this.printZReportToFile = printZReportToFile;
            this.printAddressType = printAddressType;
            this.accessPassword = accessPassword;
            this.deviceDriversConfiguration = deviceDriversConfiguration;
            this.deviceProtocolConfiguration = deviceProtocolConfiguration;
            this.fiscalizationConfiguration = fiscalizationConfiguration;
            this.stateChanged = stateChanged;
            this.settingsConfiguration = settingsConfiguration;
            this.qrCodeConfiguration = qrCodeConfiguration;
            this.qrCodeMarkConfiguration = qrCodeMarkConfiguration;
        }

        #endregion

        #region "Инициализация"

        /// <summary>
        /// Must run before any other member. A single TablesManager instance goes to the
        /// default-settings manager, the drivers manager and the context, so all of them see the
        /// same tables. An unsupported emulator type throws from GetModel before the context
        /// exists.
        /// </summary>
        public void InitializeFacade()
        {
            var emulatorFontsManager = new EmulatorFontsManager(emulatorType);
            var tablesManager = new TablesManager(emulatorType);

            //Инициализация менеджеров(порядок вызова имеет значение)
            DefaultDriverSettingsManager.Initialize(tablesManager);
            DeviceDriversManager.Initialize(emulatorType, deviceDriversConfiguration, deviceProtocolConfiguration, accessPassword, tablesManager);

            deviceContext = new DeviceContext(
                hardwareFootprintSourceType,
                behaviourConfiguration,
                roundingConfiguration,
                GetModel(emulatorType),
                emulatorFontsManager,
                tablesManager,
                printQrCodeAsString,
                printXReportToFile,
                printZReportToFile,
                printAddressType,
                fiscalizationConfiguration,
                stateChanged,
                settingsConfiguration,
                qrCodeConfiguration,
                qrCodeMarkConfiguration
                );

            serviceHelper = new ServiceHelper(deviceContext);

            // With an already-initialized fiscal memory the device starts at once. Otherwise it
            // waits for Initialize and ConfirmInitialization, and no DeviceManager exists in the
            // meantime.
            if (deviceContext.FiscalMemory.InitializationManager.IsInitialized)
                INTERNAL_INITIALIZATION();
        }

        /// <summary>
        /// Maps each of the three supported emulator types to its model object; any other value
        /// throws, which leaves deviceContext null, so IsInitialized later reports false.
        /// </summary>
        private static AbstractModel GetModel(EmulatorType type)
        {
            if (type == EmulatorType.SHTRIH_FR_F_KZ)
                return new SHTRIH_FR_F_KZ();

            if (type == EmulatorType.SHTRIH_M_FR_KZ)
                return new SHTRIH_M_FR_KZ();

            if (type == EmulatorType.SHTRIH_FR_PTK_RR_02_KZ)
                return new SHTRIH_FR_PTK_RR_02_KZ();

            throw new Exception("Передан не поддерживаемый тип эмулятора");
        }

        /// <summary>
        /// Called by InitializeFacade and ConfirmInitialization. Steps run in this order: the
        /// static managers get the context; the mode is set from the work session (open gives
        /// MODE_2, expired MODE_3, closed MODE_4, and with none of these the mode keeps its current
        /// value); the synchronization managers start; the DeviceManager is created last. Process
        /// and Fetch therefore keep returning null until this method finishes.
        /// </summary>
        private void INTERNAL_INITIALIZATION()
        {
            //Первоначальная инициализация компонентов
            TablesTransferManager.Initialzie(deviceContext);
            DocumentCopyPrinter.Initialize(deviceContext);
            ZReportCopyPrinter.Initialize(deviceContext);
            SubroutineManager.Initialize(deviceContext);
            StateManager.Initialize(deviceContext);

            //Запускает установленный режим, т.к. при MODE_2 нам необходимо переводить устройство в MODE_3
            if (deviceContext.FiscalMemory.WorkSession.IsOpen)
                deviceContext.Mode = Mode.MODE_2;
            else if (deviceContext.FiscalMemory.WorkSession.IsExpired)
                deviceContext.Mode = Mode.MODE_3;
            else if (deviceContext.FiscalMemory.WorkSession.IsClosed)
                deviceContext.Mode = Mode.MODE_4;

            //Запуск монитора
            deviceContext.FiscalMemory.FiscalizationManager.OperationsSynchronizationManager.Start(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(30), TimeSpan.FromMilliseconds(100));
            // All three managers take 5 seconds as their first argument. The operations manager
            // also gets 100 ms as a third argument. The settings period comes from configuration,
            // so a timeout of 60 gives TimeSpan.FromSeconds(60).
            deviceContext.FiscalMemory.FiscalizationManager.SettingsSynchronizationManager.Start(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(fiscalizationConfiguration.SettingsSynchronizationTimeout));
            deviceContext.FiscalMemory.FiscalizationManager.SendContextDataSynchronizationManager.Start(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(300));

            //Инициализация менеджера обработчика сообщений
            deviceManager = new DeviceManager(deviceContext);

            // Must run after the DeviceManager exists, since it replays a stored message through
            // it.
            PROCESS_NOT_PROCESSED();
        }

        /// <summary>
        /// Replays at most one pending message: the message FetchNotProcessed returns is processed
        /// and then marked accepted. Its reply is discarded, and any further pending messages are
        /// left to the host.
        /// </summary>
        private void PROCESS_NOT_PROCESSED()
        {
            CommonMessage message = deviceManager.FetchNotProcessed();
            if (message == null) return;

            deviceManager.Process(message);
            deviceManager.Accepted(message);
        }

        #endregion

        #region "Команды с COM-порта хоста"

        /// <summary>
        /// The raw path for host frames: the whole byte array is wrapped as a CommonMessage and the
        /// reply is flattened by TO_BYTES. Unlike ProcessCommand, it neither checks initialization
        /// nor marks the message accepted.
        /// </summary>
        public byte[] Process(byte[] command)
        {
            return deviceManager == null ? null : TO_BYTES(deviceManager.Process(new CommonMessage(command)));
        }

        /// <summary>
        /// Returns the pending message's bytes without calling Accepted; acceptance is left to
        /// Delete.
        /// </summary>
        public byte[] Fetch()
        {
            return deviceManager == null ? null : TO_BYTES(deviceManager.FetchNotProcessed());
        }

        /// <summary>
        /// Forwards to Received. Returns false both when no manager exists yet and when Received
        /// reports false.
        /// </summary>
        public bool Persist(byte[] command)
        {
            return deviceManager != null && deviceManager.Received(new CommonMessage(command));
        }

        /// <summary>
        /// Same pattern as Persist but forwards to Accepted. ProcessCommand does Process and then
        /// Accepted internally; on the host path, Delete supplies the Accepted step.
        /// </summary>
        public bool Delete(byte[] command)
        {
            return deviceManager != null && deviceManager.Accepted(new CommonMessage(command));
        }

        /// <summary>
        /// Puts the code byte first and then the parameters, so code C with parameters [P1, P2]
        /// gives [C, P1, P2]. A null message, such as a null from FetchNotProcessed, yields null.
        /// </summary>
        private static byte[] TO_BYTES(CommonMessage message)
        {
            return message == null ? null : new[] { message.Code }.Concat(message.Parameters).ToArray();
        }

        #endregion

        #region "Прочие методы"

        /// <summary>
        /// Also returns false before InitializeFacade has run, because the property access throws
        /// and the exception is logged and swallowed.
        /// </summary>
        public Boolean IsInitialized()
        {
            try
            {
                return InitializationManager.IsInitialized;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// First step of the two-step initialization; it does not start the device. Only a
        /// FiscalizationException gives VALIDATION_ERROR; every other exception type, including a
        /// missing context, gives ERROR with the exception message.
        /// </summary>
        public InitializationResponse Initialize(String token)
        {
            try
            {
                AssertionHelper.AssertTrue(InitializationManager.IsNotInitialized).Return("Устройство уже инициализированно");

                // Stored before PerformInitialization runs. If that call throws, the token is
                // already replaced while the view keeps its previous value.
                initializationToken = token;
                initializationView = InitializationManager.PerformInitialization(token);

                return new InitializationResponse()
                {
                    Status = InitializationStatus.OK,
                    Description = "Нет ошибок",
                    Data = new InitializationData()
                        {
                            Address = initializationView.Address,
                            ShortAddress = initializationView.ShortAddress,
                            Department = initializationView.Department,
                            TaxPayer = initializationView.TaxPayer,
                            ClientAreaContext = initializationView.ClientAreaContext,
                            BIN = initializationView.BIN,
                            CashDeskCode = initializationView.CashDeskCode,
                            RNM = initializationView.RNM,
                            SerialNumber = initializationView.SerialNumber,
                            Taxation = initializationView.Taxation,
                            OFDType = initializationView.OFDType
                        }
                };
            }
            catch (Exception exception)
            {
                Log.Error(exception);

                if (exception is FiscalizationException)
                {
                    return new InitializationResponse()
                    {
                        Status = InitializationStatus.VALIDATION_ERROR,
                        Description = exception.Message
                    };
                }
                else
                {
                    return new InitializationResponse()
                    {
                        Status = InitializationStatus.ERROR,
                        Description = exception.Message
                    };
                }
            }
        }

        /// <summary>
        /// The checks run in order: the device is not yet initialized, a view from Initialize
        /// exists, and the token matches. Only then is the initialization committed and the device
        /// started. A mismatched token therefore leaves the device uninitialized, and the method
        /// returns false.
        /// </summary>
        public Boolean ConfirmInitialization(String token)
        {
            try
            {
                AssertionHelper.AssertTrue(InitializationManager.IsNotInitialized).Return("Устройство уже инициализированно");
                AssertionHelper.AssertIsNotEmpty(initializationView).Return("InitializationResponse пуст. Возможно, не был вызван метод Initialize");
                AssertionHelper.AssertThat(initializationToken).IsEqualTo(token).Return("Переданный токен, не совпадает с токеном переданными при инициализации");

                InitializationManager.ConfirmInitialization(token, initializationView);
                // Runs after the commit. An exception here is caught and logged too, and the
                // method returns false.
                INTERNAL_INITIALIZATION();
                return true;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                return false;
            }
        }

        #endregion

        #region "Настройки"

        /// <summary>
        /// Finds the table field mapped to the setting and refreshes it with a ReadTable command,
        /// then converts its Value. Enum types go through Enum.ToObject and other types through
        /// Convert.ChangeType, so a value of 1 mapped to Boolean returns true. A device error on
        /// the read becomes the result code with a null object.
        /// </summary>
        public CommandResult<Object> GetSetting(int password, Setting setting)
        {
            return CreateCommandResult(() =>
            {
                var fieldInfo = serviceHelper.SettingsMap[setting];
                var source = (ByteTableField)deviceContext.TablesManager.SettingsTable.GetField(fieldInfo.Code);
                PerformReadTable(password, source);

                return fieldInfo.Type.IsEnum ? Enum.ToObject(fieldInfo.Type, source.Value) : Convert.ChangeType(source.Value, fieldInfo.Type);
            });
        }

        /// <summary>
        /// Every setting is written as a single byte. Convert.ChangeType to Byte throws
        /// OverflowException for values above 255 or below 0, and that is reported as ERR_FFH with
        /// the exception text.
        /// </summary>
        public CommandResult SetSetting(int password, Setting setting, Object value)
        {
            return CreateCommandResult(() =>
                                                  {
                                                      var fieldInfo = serviceHelper.SettingsMap[setting];
                                                      var tableField = deviceContext.TablesManager.SettingsTable.GetField(fieldInfo.Code);

                                                      // The null check has to come before value.GetType(),
                                                      // which would otherwise throw
                                                      // NullReferenceException.
                                                      AssertionHelper.AssertIsNotEmpty(value).Return("Значение настройки не может быть пустым");
                                                      AssertionHelper.AssertTrue(value.GetType().IsAssignableFrom(fieldInfo.Type)).Return("Значение настройки содержит некорректный тип объекта. Ожидался: {0}".FillWith(fieldInfo.Type.Name));

                                                      PerformWriteTable(password, tableField, x => x.WriteByte((Byte)Convert.ChangeType(value, typeof(Byte))));
                                                  });
        }

        #endregion

        #region "Текст"

        /// <summary>
        /// In BillTextsTable the first three rows hold the advertisement and the remaining rows
        /// hold the cliche. Each getter/setter pair uses the same Take(3)/Skip(3) split.
        /// </summary>
        public CommandResult<String> GetClicheText(int password)
        {
            return CreateCommandResult(() => GetBillTexts(password, deviceContext.TablesManager.BillTextsTable.Skip(3)));
        }

        /// <summary>
        /// Lines are assigned to rows in order; SetBillTexts decides what happens when the text has
        /// fewer or more lines than there are rows.
        /// </summary>
        public CommandResult SetClicheText(int password, String cliche)
        {
            return CreateCommandResult(() => SetBillTexts(password, deviceContext.TablesManager.BillTextsTable.Skip(3), cliche));
        }

        public CommandResult<String> GetAdvertisementText(int password)
        {
            return CreateCommandResult(() => GetBillTexts(password, deviceContext.TablesManager.BillTextsTable.Take(3)));
        }

        public CommandResult SetAdvertisementText(int password, String advertisement)
        {
            return CreateCommandResult(() => SetBillTexts(password, deviceContext.TablesManager.BillTextsTable.Take(3), advertisement));
        }

        #endregion

        #region "Типы оплат"

        /// <summary>
        /// Refreshes field 1 of the payment-type row with ReadTable and only then reads the row's
        /// Name.
        /// </summary>
        public CommandResult<PaymentTypeParameters> GetPaymentTypeParameters(int password, PaymentType paymentType)
        {
            return CreateCommandResult(() =>
                                            {
                                                var paymentTypesRow = serviceHelper.ProvidePaymentTypeEntry(paymentType);

                                                PerformReadTable(password, paymentTypesRow[1]);
                                                var printableName = paymentTypesRow.Name;

                                                return new PaymentTypeParameters()
                                                           {
                                                               PrintableName = printableName
                                                           };
                                            });
        }

        public CommandResult SetPaymentTypeParameters(int password, PaymentType paymentType, String printableName)
        {
            return CreateCommandResult(() =>
                                            {
                                                var paymentTypesRow = serviceHelper.ProvidePaymentTypeEntry(paymentType);

                                                // A null name is written as an empty string instead
                                                // of failing.
                                                PerformWriteTable(password, paymentTypesRow[1], x => x.WriteText(printableName ?? String.Empty));
                                            });
        }

        #endregion

        #region "Налоговые группы"

        /// <summary>
        /// First throws InvalidOperationException when no row has the group's number, and that is
        /// reported as ERR_FFH. Fields 1 and 2 are refreshed before Percent and Name are taken from
        /// the row.
        /// </summary>
        public CommandResult<TaxGroupParameters> GetTaxGroupParameters(int password, TaxGroup taxGroup)
        {
            return CreateCommandResult(() =>
            {
                var taxGroupTable = deviceContext.TablesManager.TaxGroupsTable;
                var taxGroupRow = taxGroupTable.First(x => x.Number == (UInt16)taxGroup);

                PerformReadTable(password, taxGroupRow[1]);
                PerformReadTable(password, taxGroupRow[2]);
                var percent = (decimal) taxGroupRow.Percent;
                var printableName = taxGroupRow.Name;

                return new TaxGroupParameters() { Percent = percent, PrintableName = printableName };
            });
        }

        public CommandResult SetTaxGroupParameters(int password, TaxGroup taxGroup, decimal percent, string printableName)
        {
            return CreateCommandResult(() =>
            {
                var taxGroupTable = deviceContext.TablesManager.TaxGroupsTable;
                var taxGroupRow = taxGroupTable.First(x => x.Number == (UInt16)taxGroup);

                // Percent is stored as an unsigned integer in hundredths: 12.5 becomes 1250, and
                // 12.345 truncates to 1234. A negative percent throws OverflowException in the
                // cast. The two writes are separate commands, so a failure on the name leaves the
                // new percent already written.
                PerformWriteTable(password, taxGroupRow[1], x => x.WriteUInt32((uint)(percent * 100)));
                PerformWriteTable(password, taxGroupRow[2], x => x.WriteText(printableName ?? String.Empty));
            });
        }

        #endregion

        #region "Секции"

        /// <summary>
        /// Looks up the row by section number with First, so an unknown number reports ERR_FFH.
        /// Field 1 is refreshed before Name is read.
        /// </summary>
        public CommandResult<SectionParameters> GetSectionParameters(int password, byte sectionNumber)
        {
            return CreateCommandResult(() =>
            {
                var tableSections = deviceContext.TablesManager.SectionsTable;
                var section = tableSections.First(x => x.Number == sectionNumber);

                PerformReadTable(password, section[1]);
                var printableName = section.Name;

                return new SectionParameters() { PrintableName = printableName };
            });
        }

        public CommandResult SetSectionParameters(int password, byte sectionNumber, string printableName)
        {
            return CreateCommandResult(() =>
            {
                var tableSections = deviceContext.TablesManager.SectionsTable;
                var section = tableSections.First(x => x.Number == sectionNumber);

                PerformWriteTable(password, section[1], x => x.WriteText(printableName ?? String.Empty));
            });
        }

        #endregion

        #region "Регистры и состояния"

        /// <summary>
        /// The ReadPOSState command only decides whether a state is returned. On any error other
        /// than ERR_00H the caller gets the code and no state object. Otherwise the state is filled
        /// from the context and the fiscal memory, not from the command's reply, and the drawer is
        /// always reported ready.
        /// </summary>
        public CommandResult<CurrentState> ReadState(int password)
        {
            return CreateCommandResult<CurrentState>(() => ProcessCommand((Byte)Command.ReadPOSState, password), result =>
            {
                result.AppicationDescription = "Компьютерная система \"Программный Фискализатор\" версия 3.0.1";
                result.Mode = serviceHelper.FetchMode(deviceContext.Mode);
                result.DocumentNumber = deviceContext.FiscalMemory.FiscalizationManager.CountersManager.DocumentNumber.Value;
                result.WorkSessionNumber = deviceContext.FiscalMemory.FiscalizationManager.WorkSessionManager.Number;
                result.IsCoverOpen = deviceContext.Printer.CoverOpen;
                result.IsPaperOut = deviceContext.Printer.PaperOut;
                result.IsPaperNearEnd = deviceContext.Printer.PaperNearEnd;
                result.IsDrawerOpen = deviceContext.Printer.CashDrawerOpen;
                result.IsDrawerReady = true;
                result.IsPrinterReady = deviceContext.Printer.IsReady;
                result.RNM = deviceContext.FiscalMemory.Info.RNM;
                result.SerialNumber = deviceContext.FiscalMemory.Info.SerialNumber;
                result.TaxPayerBIN = deviceContext.FiscalMemory.Info.BIN;
                result.TaxPayerName = deviceContext.FiscalMemory.Info.TaxPayer;
                result.WorkSessionIsExpired = deviceContext.FiscalMemory.WorkSession.IsExpired;
                result.WorkSessionIsOpen = deviceContext.FiscalMemory.WorkSession.IsOpen;
                result.WorkSessionIsClosed = deviceContext.FiscalMemory.WorkSession.IsClosed;
            });
        }

        /// <summary>
        /// The value comes from deviceContext.Handler after processing, so the last handled command
        /// must have left a MoneyRegisterMessageHandler there. Any other handler makes the cast
        /// throw, which is reported as ERR_FFH. The producer runs only on ERR_00H.
        /// </summary>
        public CommandResult<Decimal> ReadMoneyRegister(int password, byte registerNumber)
        {
            return CreateCommandResult(
                () => ProcessCommand((Byte)Command.ReadMoneyRegister, password, writer => writer.WriteByte(registerNumber)), 
                () => ((MoneyRegisterMessageHandler)deviceContext.Handler).Value
            );
        }

        /// <summary>
        /// Same pattern as ReadMoneyRegister, but the handler's value is cast to Decimal.
        /// </summary>
        public CommandResult<Decimal> ReadOperationalRegister(int password, byte registerNumber)
        {
            return CreateCommandResult(
                () => ProcessCommand((Byte)Command.ReadOperationalRegister, password, writer => writer.WriteByte(registerNumber)), 
                () => (Decimal)((OperationalRegisterMessageHandler)deviceContext.Handler).Value
            );
        }

        #endregion

        #region "Работа с фискальным принтером"

        public CommandResult Beep(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte) Command.Beep, password));
        }

        public CommandResult OpenDrawer(int password, byte drawerNumber)
        {
            return CreateCommandResult(() => ProcessCommand((Byte) Command.OpenDrawer, password, writer => writer.WriteByte(drawerNumber)));
        }

        /// <summary>
        /// The font metrics come from the handler's CommandResult.ResultObject, cast to the font
        /// settings type, and are copied into a new FontParameters only after a successful command.
        /// </summary>
        public CommandResult<FontParameters> ReadFontParameters(int password, byte fontNumber)
        {
            return CreateCommandResult<FontParameters>(() => ProcessCommand((Byte)Command.ReadFontSettings, password, writer => writer.WriteByte(fontNumber)), (result) =>
            {
                var response = (SHTRIHFontSettings)((ReadFontSettingsMessageHandler)deviceContext.Handler).CommandResult.ResultObject;

                result.CharacterHeight = response.CharacterHeight;
                result.CharacterWidth = response.CharacterWidth;
                result.FontsCount = response.TotalFontsCount;
                result.PrintAreaWidth = response.PrintableAreaWidth;
            });
        }

        /// <summary>
        /// The print commands here send a fixed leading byte 2 before their data; PrintFontString
        /// adds the font number after it.
        /// </summary>
        public CommandResult PrintString(int password, String text)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintString, password, writer => writer.WriteByte(2).WriteText(text)));
        }

        public CommandResult PrintBoldString(int password, String text)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintBoldString, password, writer => writer.WriteByte(2).WriteText(text)));
        }

        public CommandResult PrintFontString(int password, byte fontNumber, String text)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintFontString, password, writer => writer.WriteByte(2).WriteByte(fontNumber).WriteText(text)));
        }

        /// <summary>
        /// Uses the same leading byte 2, followed by the line count.
        /// </summary>
        public CommandResult FeedDocument(int password, byte linesCount)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.FeedDocument, password, writer => writer.WriteByte(2).WriteByte(linesCount)));
        }

        /// <summary>
        /// true is sent as 0 and false as 1.
        /// </summary>
        public CommandResult CutDocument(int password, Boolean cutType)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.CutCheck, password, writer => writer.WriteByte((Byte)(cutType ? 0 : 1))));
        }

        /// <summary>
        /// The name is passed through NormalizeToBytes(30) before it is written. The number is cast
        /// to UInt16, so in an unchecked context 70000 wraps to 4464.
        /// </summary>
        public CommandResult PrintDocumentHeader(int password, String documentName, int documentNumber)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintLine, password, writer => writer.WriteText(documentName.NormalizeToBytes(30)).WriteUInt16((ushort)documentNumber)));
        }

        public CommandResult PrintXReport(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintXReport, password));
        }

        public CommandResult PrintZReport(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintZReport, password));
        }

        /// <summary>
        /// The amount is sent in hundredths as a five-byte unsigned integer: 12.34 becomes 1234,
        /// and 1.239 truncates to 123. A negative amount throws OverflowException in the UInt64
        /// cast, which is reported as ERR_FFH.
        /// </summary>
        public CommandResult MakeServiceIncome(int password, Decimal amount)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.Income, password, writer => writer.WriteUInteger((UInt64)(amount * 100), 5)));
        }

        /// <summary>
        /// Uses the same amount encoding as MakeServiceIncome.
        /// </summary>
        public CommandResult MakeServiceOutgoing(int password, Decimal amount)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.Outgoing, password, writer => writer.WriteUInteger((UInt64)(amount * 100), 5)));
        }

        #endregion

        #region "Работа с документами"

        /// <summary>
        /// The DocumentType value is sent as a single byte.
        /// </summary>
        public CommandResult OpenDocument(int password, DocumentType documentType)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.OpenCheck, password, writer => writer.WriteByte((Byte)documentType)));
        }

        /// <summary>
        /// After the password come the quantity in thousandths and the price in hundredths (five
        /// bytes each), then the section byte, the tax bytes and the trade text block. For example,
        /// quantity 1.5 at price 2.99 is sent as 1500 and 299. The three methods that follow differ
        /// only in the command code.
        /// </summary>
        public CommandResult MakeSell(int password, Decimal quantity, Decimal price, Byte sectionNumber, HashSet<TaxGroup> taxes, String text, String exciseStamp, String physicalLabel, String productId, String barcode, String measureUnitCode)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.Sell, password, writer => writer.WriteUInteger((UInt64)(quantity * 1000), 5).WriteUInteger((UInt64)(price * 100), 5).WriteByte(sectionNumber).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(serviceHelper.FetchTradeTextBlock(text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode))));
        }

        public CommandResult MakeBuy(int password, Decimal quantity, Decimal price, Byte sectionNumber, HashSet<TaxGroup> taxes, String text, String exciseStamp, String physicalLabel, String productId, String barcode, String measureUnitCode)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.Buy, password, writer => writer.WriteUInteger((UInt64)(quantity * 1000), 5).WriteUInteger((UInt64)(price * 100), 5).WriteByte(sectionNumber).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(serviceHelper.FetchTradeTextBlock(text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode))));
        }

        public CommandResult MakeSellReturn(int password, Decimal quantity, Decimal price, Byte sectionNumber, HashSet<TaxGroup> taxes, String text, String exciseStamp, String physicalLabel, String productId, String barcode, String measureUnitCode)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.SellReturn, password, writer => writer.WriteUInteger((UInt64)(quantity * 1000), 5).WriteUInteger((UInt64)(price * 100), 5).WriteByte(sectionNumber).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(serviceHelper.FetchTradeTextBlock(text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode))));
        }

        public CommandResult MakeBuyReturn(int password, Decimal quantity, Decimal price, Byte sectionNumber, HashSet<TaxGroup> taxes, String text, String exciseStamp, String physicalLabel, String productId, String barcode, String measureUnitCode)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.BuyReturn, password, writer => writer.WriteUInteger((UInt64)(quantity * 1000), 5).WriteUInteger((UInt64)(price * 100), 5).WriteByte(sectionNumber).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(serviceHelper.FetchTradeTextBlock(text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode))));
        }

        /// <summary>
        /// Sends the amount in hundredths over five bytes, then the tax bytes and the raw text,
        /// without the trade text block the sale methods use.
        /// </summary>
        public CommandResult MakeDiscount(int password, Decimal amount, HashSet<TaxGroup> taxes, String text)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.MakeDiscount, password, writer => writer.WriteUInteger((UInt64)(amount * 100), 5).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(text)));
        }

        public CommandResult MakeSurcharge(int password, Decimal amount, HashSet<TaxGroup> taxes, String text)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.MakeSurcharge, password, writer => writer.WriteUInteger((UInt64)(amount * 100), 5).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(text)));
        }

        /// <summary>
        /// The subtotal is read from the handler only when the command returns ERR_00H.
        /// </summary>
        public CommandResult<Decimal> DocumentSubtotal(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.DocumentSubtotal, password), () => ((SubTotalTicketMessageHandler)deviceContext.Handler).SubTotal);
        }

        public CommandResult CancelDocument(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.CancelCheck, password));
        }

        /// <summary>
        /// Writes payments, the modifier built from discount, the taxes and the closing text block,
        /// in that order. The change amount is read from the handler only after a successful close.
        /// </summary>
        public CommandResult<Decimal> CloseDocument(int password, Dictionary<PaymentType, Decimal> payments, Decimal discount, HashSet<TaxGroup> taxes, String text, String customerEmail, String customerPhone, String customerBIN, String tag)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.CloseTicket, password, writer => writer.WriteBytes(serviceHelper.FetchPayments(payments)).WriteBytes(serviceHelper.FetchModifierPercent(discount)).WriteBytes(serviceHelper.FetchTaxes(taxes)).WriteText(serviceHelper.FetchCloseTicketTextBlock(text, customerEmail, customerPhone, customerBIN, tag))), () => ((CloseTicketMessageHandler)deviceContext.Handler).ChangeAmount);
        }

        public CommandResult RepeatDocument(int password)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.RepeatDocument, password));
        }

        #endregion

        #region "Графика"

        /// <summary>
        /// lineNumber is cast to Byte, so only its low eight bits are sent: 300 is sent as 44.
        /// PrintGraphicData, by contrast, sends full UInt16 line numbers.
        /// </summary>
        public CommandResult LoadGraphicData(int password, UInt16 lineNumber, Boolean[] graphicData)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.LoadGraphicData, password, writer => writer.WriteByte((Byte)lineNumber).WriteBitArray(graphicData)));
        }

        public CommandResult PrintGraphicData(int password, UInt16 startLineNumber, UInt16 endLineNumber)
        {
            return CreateCommandResult(() => ProcessCommand((Byte)Command.PrintGraphicData, password, writer => writer.WriteUInt16(startLineNumber).WriteUInt16(endLineNumber)));
        }

        #endregion

        #region "Вспомогательные функции"

        /// <summary>
        /// Each row's field 1 is refreshed with its own ReadTable command, and a device error on
        /// any row aborts the whole read. Rows whose value fails IsNotEmpty are skipped, and each
        /// kept line ends in \n, so rows A, a skipped row and B give "A\nB\n".
        /// </summary>
        private String GetBillTexts(int password, IEnumerable<BillText> rows)
        {
            var cliche = new StringBuilder();

            foreach (var row in rows)
            {
                var field = (StringTableField)row[1];
                PerformReadTable(password, field);

                var value = field.Value;
                if (value.IsNotEmpty())
                {
                    cliche.AppendFormat("{0}\n", value);
                }
            }

            return cliche.ToString();
        }

        /// <summary>
        /// Splits on \n and trims \r from both ends of each line, then writes the lines to the rows
        /// in order. Rows beyond the last line get empty text, and lines beyond the last row are
        /// dropped, so "L1\r\nL2" over three rows writes L1, L2 and an empty line. A null text
        /// throws before any write; a failing write stops the loop with the earlier rows already
        /// changed.
        /// </summary>
        private void SetBillTexts(int password, IEnumerable<BillText> rows, String text)
        {
            // Split always returns at least one element for a non-null string, so the first node
            // is not null when the loop starts.
            var lines = new LinkedList<String>(text.Split(new[] { '\n' }).Select(x => x.Trim(new [] { '\r' }))).First;

            foreach (var row in rows)
            {
                var field = row[1];
                var line = lines == null ? String.Empty : lines.Value;

                PerformWriteTable(password, field, x => x.WriteText(line));
                // Once the nodes run out, lines stays null, so every remaining row receives empty
                // text.
                if (lines != null) lines = lines.Next;
            }
        }

        /// <summary>
        /// Addresses a field as a table-number byte, a UInt16 row number and a field-number byte
        /// after the password. Any error other than ERR_00H is thrown as ValidationException, so
        /// the enclosing CreateCommandResult reports that error's code and name.
        /// </summary>
        private void PerformReadTable(int password, AbstractTableField source)
        {
            var result  = ProcessCommand((Byte)Command.ReadTable, password, writer => writer.WriteByte(source.Row.Table.Number).WriteUInt16(source.Row.Number).WriteByte(source.Number));
            if (result.Error != Error.ERR_00H)
                throw new ValidationException(result.Error);
        }

        /// <summary>
        /// Builds the value bytes with a fresh writer in the device encoding and appends them after
        /// the same table, row and field address that reads use.
        /// </summary>
        private void PerformWriteTable(int password, AbstractTableField source, Func<ByteArrayWriter, ByteArrayWriter> valueWriter)
        {
            var result = ProcessCommand((Byte)Command.WriteTable, password, writer => writer.WriteByte(source.Row.Table.Number).WriteUInt16(source.Row.Number).WriteByte(source.Number).WriteBytes(valueWriter.Invoke(CreateDataWriter()).ToArray()));
            if (result.Error != Error.ERR_00H)
                throw new ValidationException(result.Error);
        }

        /// <summary>
        /// Used by lambdas that return nothing. A ValidationException keeps its device error; any
        /// other exception becomes ERR_FFH with its message.
        /// </summary>
        private static CommandResult CreateCommandResult(Action command)
        {
            var resultError = Error.ERR_00H.Code;
            var resultMessage = Error.ERR_00H.Name;

            try
            {
                command.Invoke();
            }
            catch (ValidationException exception)
            {
                Log.Error(exception);
                resultError = exception.Error.Code;
                resultMessage = exception.Error.Name;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                resultError =Error.ERR_FFH.Code;
                resultMessage = exception.Message;
            }

            return new CommandResult
                   {
                       Code = resultError,
                       Message = resultMessage
                   };
        }

        /// <summary>
        /// Under C# overload rules, lambdas that return the ProcessCommand result bind here rather
        /// than to the Action overload, so the device's error code is reported. Any exception,
        /// including the not-initialized assertion, becomes ERR_FFH.
        /// </summary>
        private static CommandResult CreateCommandResult(Func<CommonMessage> processor)
        {
            try
            {
                var message = processor.Invoke();

                return new CommandResult
                       {
                           Code = message.Error.Code,
                           Message = message.Error.Name
                       };
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                return new CommandResult
                       {
                           Code = Error.ERR_FFH.Code,
                           Message = exception.Message
                       };
            }
        }

        /// <summary>
        /// Used where the body returns a value and throws ValidationException on device errors. On
        /// any failure ResultObject stays default(T).
        /// </summary>
        private static CommandResult<T> CreateCommandResult<T>(Func<T> command)
        {
            var resultError = Error.ERR_00H.Code;
            var resultMessage = Error.ERR_00H.Name;
            var result = default(T);

            try
            {
                result = command.Invoke();
            }
            catch (ValidationException exception)
            {
                Log.Error(exception);
                resultError = exception.Error.Code;
                resultMessage = exception.Error.Name;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                resultError = Error.ERR_FFH.Code;
                resultMessage = exception.Message;
            }

            return new CommandResult<T>
                   {
                       Code = resultError,
                       Message = resultMessage,
                       ResultObject = result
                   };
        }

        /// <summary>
        /// Creates a fresh T and lets the updater fill it. The updater runs only after the command
        /// returns ERR_00H.
        /// </summary>
        private static CommandResult<T> CreateCommandResult<T>(Func<CommonMessage> processor, Action<T> resultUpdater) where T : new()
        {
            return CreateCommandResult(processor, () =>
                                                       {
                                                           var result = new T();
                                                           resultUpdater.Invoke(result);
                                                           return result;
                                                       });
        }

        /// <summary>
        /// The producer is called only when the message error is ERR_00H, so producers that read
        /// handler state never run after a failed command. On a failed command the code is returned
        /// without a result object, and an exception from the producer becomes ERR_FFH.
        /// </summary>
        private static CommandResult<T> CreateCommandResult<T>(Func<CommonMessage> processor, Func<T> resultProducer)
        {
            try
            {
                var message = processor.Invoke();

                if ((message.Error != Error.ERR_00H))
                    return new CommandResult<T>
                           {
                               Code = message.Error.Code,
                               Message = message.Error.Name
                           };

                return new CommandResult<T>
                       {
                           Code = message.Error.Code,
                           Message = message.Error.Name,
                           ResultObject = resultProducer.Invoke()
                       };
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                return new CommandResult<T>
                       {
                           Code = Error.ERR_FFH.Code,
                           Message = exception.Message
                       };
            }
        }

        /// <summary>
        /// Sends a command whose only parameter is the password.
        /// </summary>
        private CommonMessage ProcessCommand(Byte command, int password)
        {
            return ProcessCommand(command, password, x => x);
        }

        /// <summary>
        /// Every typed command passes through here. It asserts initialization, writes the password
        /// as a four-byte unsigned integer ahead of the command's own parameters, processes the
        /// message and then marks it accepted. It returns the reply so callers can inspect its
        /// Error.
        /// </summary>
        private CommonMessage ProcessCommand(Byte command, int password, Func<ByteArrayWriter, ByteArrayWriter> parametersWriter)
        {
            // IsInitialized checks the fiscal memory's initialization flag, not whether
            // deviceManager exists.
            AssertionHelper.AssertTrue(IsInitialized()).Return("Устройство НЕ инициализированно");

            var message = new CommonMessage(command, parametersWriter.Invoke(CreateDataWriter().WriteUInteger((UInt64)password, 4)).ToArray());
            var result = deviceManager.Process(message);
            deviceManager.Accepted(message);

            return result;
        }

        /// <summary>
        /// Uses the context's encoding for all text parameters, so it needs InitializeFacade to
        /// have run.
        /// </summary>
        private ByteArrayWriter CreateDataWriter()
        {
            return new ByteArrayWriter(deviceContext.Encoding);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The fiscal memory is disposed only when a context exists, but the static driver manager
        /// and the database context are deinitialized every time, even if InitializeFacade never
        /// ran.
        /// </summary>
        public void Dispose()
        {
            if (deviceContext != null)
            {
                if(deviceContext.FiscalMemory != null) deviceContext.FiscalMemory.Dispose();
            }

            DeviceDriversManager.Deinitialize();
            DataBase.DbContext.Deinitialize();
        }

        #endregion
    }
}
