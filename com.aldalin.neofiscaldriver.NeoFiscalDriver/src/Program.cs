/*
 * Starts the program: logs the configuration, starts the fiscal service (FRServiceImpl built from the
 * configuration file, hosted as IFRService over WCF, the host COM port listened to by the Shtrih-M
 * emulator), then stays in the tray until the exit item of the tray menu is chosen (or SIGTERM/SIGINT
 * comes). The settings item of the menu opens the settings dialog.
 */
namespace com.aldalin.neofiscaldriver.NeoFiscalDriver
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Windows.Forms;

    using com.aldalin.brasalor.Commons.Logging;
    using com.aldalin.brasalor.Commons.ParameterStrings;
    using com.aldalin.neofiscaldriver.ApplicationCommons.Application.Logging;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Configuration;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings;
    using com.aldalin.neofiscaldriver.FRServiceContracts.Classes;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Classes.Settings;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Forms;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Properties;

    /// <summary>
    /// Keeps the running parts in static fields, so that StopService, called from Main's finally
    /// block, can dispose of whatever StartService managed to create.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// These three are set in StartService and reset to null by StopService, so a null field
        /// marks a part that isn't running.
        /// </summary>
        private static FRServiceImpl service;

        private static ServiceHost serviceHost;

        private static DeviceEmulator deviceEmulator;

        /// <summary>
        /// Null while StartService runs, since Main creates the icon only afterwards; ShowState
        /// checks for that.
        /// </summary>
        private static NotifyIcon trayIcon;

        [STAThread]
        public static void Main()
        {
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws otherwise.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CommonLogging<Program>.LogConfiguration(CommonLogging<Program>.ApplicationConfiguration);

            // The fiscal service is started here, before the tray icon appears, and disposed of
            // after the message loop ends.
            try
            {
                // If StartService throws, for instance on a malformed setting, the exception
                // leaves Main only after the finally block has stopped the parts already started.
                StartService(ShowState);
                // Signals are watched only once the service runs, and they end the same message
                // loop as the exit menu item.
                ExitOnSignals();
                // Disposing of the icon when the loop ends removes it from the tray before the
                // service stops.
                using (trayIcon = CreateTrayIcon())
                {
                    // Run without a form keeps pumping messages until Application.Exit is called
                    // from the menu or the signal thread.
                    Application.Run();
                }
            }
            finally
            {
                StopService();
            }
        }

        /// <summary>
        /// Builds the fiscal service from the configuration file and starts it: the fiscal memory, the printer
        /// and the Shtrih tables (InitializeService), the IFRService host (system.serviceModel) and the host COM port.
        /// </summary>
        public static void StartService(StateChangedEventHandler stateChanged)
        {
            // The settings properties come from ApplicationSettings' own Configuration object. The
            // plain keys come through ConfigurationManager.AppSettings. Both reflect the same
            // file, the latter as last loaded or refreshed.
            var settings = ApplicationSettings.Default;
            var appSettings = ConfigurationManager.AppSettings;
            Directory.CreateDirectory("Data");

            // Absent keys behave differently. The scheme falls back to 'DEFAULT' and its settings
            // to an empty string, and an empty proxy address becomes null. The three flags read
            // false, because Convert.ToBoolean returns false for null. An absent FSCServiceUrl or
            // an empty payment type list throws. That list is split on ';' and parsed with
            // int.Parse, so '1;2' gives 1, 2.
            service = new FRServiceImpl(HardwareFootprintSourceType.FILE,
                new BehaviourConfiguration { Scheme = BehaviourScheme.GetByCode(appSettings["BehaviourConfiguration.Scheme"] ?? "DEFAULT"), Settings = appSettings["BehaviourConfiguration.Settings"] ?? "" },
                new RoundingConfiguration { RoundingTargets = new RoundingTarget[0], RoundingMethod = RoundingMethod.MATHEMATICAL },
                EmulatorType.GetByCode(settings.EmulatorType),
                false, false, false, PrintAddressType.LONG,
                settings.DeviceAccessPassword,
                new DeviceDriversConfiguration
                {
                    Printer = PrinterDriverType.GetByCode(settings.DevicePrinterDriverType),
                    PrinterSettings = new BasicKeyValueParser().Parse(settings.DevicePrinterDriverSettings),
                    MoneyBox = MoneyBoxDriverType.DEFAULT
                },
                new ProtocolConfiguration
                {
                    PortName = settings.DeviceCOMPortName, BaudRate = settings.DeviceBaudRate, Timeout = settings.DeviceReadTimeout,
                    CommandTimeout = settings.DeviceReadTimeout, IMaxValue = 10, JMaxValue = 10
                },
                new FiscalizationConfiguration
                {
                    ContextCashierConfiguration = new ContextCashierConfiguration
                    {
                        PermittedContextCashiers = settings.FiscalizationCashierIDConfiguration, DefaultContextCashier = settings.FiscalizationCashierDefaultID
                    },
                    PaymentTypeNumbers = settings.FiscalizationPaymentTypeNumbers.Split(';').Select(int.Parse).ToArray(),
                    TicketRequestCreatorType = TicketRequestCreatorType.GetByCode(appSettings["FiscalizationConfiguration.TicketRequestCreator"]),
                    ProxyType = ProxyType.GetByCode(settings.FiscalizationProxyType),
                    ProxyCustomHttpAddress = string.IsNullOrEmpty(settings.FiscalizationProxyCustomHttpAddress) ? null : new Uri(settings.FiscalizationProxyCustomHttpAddress),
                    FSCServiceUrl = new Uri(appSettings["FSCServiceUrl"]),
                    ContinuousDocumentNumberParts = new[] { ContinuousDocumentNumberPart.DOCUMENT_NUMBER },
                    // the OFD request times, ms
                    AllowedRegisterOperationTimeout = 10000, AllowedXReportTimeout = 10000, AllowedCloseWorkSessionTimeout = 10000, SettingsSynchronizationTimeout = 600,
                    BillContentMinWidth = 32, BillContentMaxWidth = 48,
                    DefaultMeasureUnitCode = appSettings["FiscalizationConfiguration.DefaultMeasureUnitCode"],
                    ShouldParseTextBlock = Convert.ToBoolean(appSettings["FiscalizationConfiguration.ShouldParseTextBlock"]),
                    PrintExciseStamp = Convert.ToBoolean(appSettings["FiscalizationConfiguration.PrintExciseStamp"]),
                    PrintCustomerInfo = Convert.ToBoolean(appSettings["FiscalizationConfiguration.PrintCustomerInfo"])
                },
                stateChanged,
                new SettingsConfiguration { Applyers = new IRemoteSettingApplyer[] { new OFDUrlSettingApplyer(), new AllowedOfflinePeriodSettingApplyer() } },
                new QRCodeConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto, GraphicAreaFillFactor = 0.4f },
                new QRCodeMarkConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto });
            // Runs before the host and the emulator are created, so neither can pass a call to the
            // service until it returns.
            service.InitializeService();

            // Hosting an existing object sends every call to this one service instance.
            serviceHost = new ServiceHost(service);
            // Swapping the serializer behaviors has to happen before Open, because the runtime is
            // built from the description when the host opens.
            foreach (var endpoint in serviceHost.Description.Endpoints)
            {
                KnownTypesSerializerBehavior.ApplyTo(endpoint.Contract);
            }
            serviceHost.Open();
            Log.Info("Сервис IFRService: {0}", string.Join(", ", serviceHost.Description.Endpoints.Select(x => x.Address.Uri)));

            // Created and started last, after the host is open, with the host COM port, baud rate
            // and timeout taken from the settings.
            deviceEmulator = new DeviceEmulator(new DeviceEmulatorConfiguration(service, service, settings.HostCOMPortName, settings.HostBaudRate, settings.HostReadTimeout));
            deviceEmulator.Start();
        }

        /// <summary>Stops the host COM port, closes the IFRService host and disposes of the fiscal service.</summary>
        public static void StopService()
        {
            // Logged only if a service was built, so a start that failed before that point logs
            // nothing here.
            if (service != null)
            {
                Log.Info("Остановка сервиса");
            }
            // Teardown runs in reverse order of start, so the service is disposed only after the
            // emulator and host are gone. Clearing each field makes a second call do nothing.
            if (deviceEmulator != null)
            {
                deviceEmulator.Dispose();
                deviceEmulator = null;
            }
            if (serviceHost != null)
            {
                // Abort ends the host at once instead of waiting for calls in progress, as Close
                // would.
                serviceHost.Abort();
                serviceHost = null;
            }
            if (service != null)
            {
                service.Dispose();
                service = null;
            }
        }

        /// <summary>Under Mono, SIGTERM and SIGINT end the message loop as the exit item of the tray menu does.</summary>
        private static void ExitOnSignals()
        {
            // Looked up by name, so the program needs no reference to Mono.Posix; where the type
            // can't be resolved, no signal handling is set up.
            var unixSignal = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            if (unixSignal == null)
            {
                return;
            }
            var signum = unixSignal.Assembly.GetType("Mono.Unix.Native.Signum");
            // Builds a UnixSignal array for SIGTERM and SIGINT by reflection, with the Signum
            // values parsed by name.
            var signals = Array.CreateInstance(unixSignal, 2);
            signals.SetValue(Activator.CreateInstance(unixSignal, Enum.Parse(signum, "SIGTERM")), 0);
            signals.SetValue(Activator.CreateInstance(unixSignal, Enum.Parse(signum, "SIGINT")), 1);
            // The WaitAny overload is chosen by the exact array type, UnixSignal[].
            var waitAny = unixSignal.GetMethod("WaitAny", new[] { signals.GetType() });
            // Blocks in WaitAny until one of the signals arrives, then ends the loop. As a
            // background thread it never keeps the process alive after Main returns.
            new Thread(() =>
            {
                waitAny.Invoke(null, new object[] { signals });
                Log.Info("Получен сигнал завершения");
                Application.Exit();
            }) { IsBackground = true, Name = "Signals" }.Start();
        }

        /// <summary>
        /// The icon starts with its fixed text; state changes reported while StartService ran
        /// appear only in the log.
        /// </summary>
        public static NotifyIcon CreateTrayIcon()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("Настройки", null, (sender, e) => ShowSettings());
            menu.Items.Add("Выход", null, (sender, e) => Application.Exit());

            return new NotifyIcon
            {
                Icon = Resources.DefaultIcon,
                Text = "NeoFiscalDriver",
                ContextMenuStrip = menu,
                Visible = true
            };
        }

        /// <summary>The KKM and work-session state of the fiscal memory in the tray's tooltip.</summary>
        private static void ShowState(BaseStateChangedEventArgs e)
        {
            // The event may carry the KKM state, the work-session state, both or neither, and each
            // present part adds a line. With both, the text has three lines; with neither, it is
            // just 'NeoFiscalDriver'.
            var kkm = e as IHasKKMState;
            var workSession = e as IHasWorkSessionState;
            var text = "NeoFiscalDriver"
                + (kkm != null ? "\nККМ: " + kkm.KKM : "")
                + (workSession != null ? "\nСмена: " + workSession.WorkSession : "");
            Log.Info(text.Replace('\n', ' '));
            // Without an icon, as during StartService, the state is only logged.
            if (trayIcon != null)
            {
                // NotifyIcon.Text holds at most 63 characters
                trayIcon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
            }
        }

        private static void ShowSettings()
        {
            // ShowDialog blocks the menu handler until the dialog closes, and then the form is
            // disposed, so each choice of the item builds a new one.
            using (var form = new SettingsForm())
            {
                form.ShowDialog();
            }
        }
    }
}
