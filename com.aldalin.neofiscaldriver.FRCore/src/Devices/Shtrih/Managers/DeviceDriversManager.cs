/*
 * Creates the device drivers the fiscal core uses and keeps them in static properties: a main
 * printer driver, a printer driver that writes to files, a money box driver, an optional table
 * storage driver and a graphic storage driver. Initialize picks one hardware family from the
 * configured printer type. The matching Initialize_ helper sets the protocol object, printer
 * adapter, table storage and money box driver, and Initialize then wraps the adapters in
 * PrinterDriver instances. Most hardware helpers share one protocol object between the printer
 * adapter and the money box driver. Deinitialize disposes that object after everything built on
 * it. Initialize overwrites the properties without disposing earlier values, so Deinitialize is
 * the only place that releases them.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.Pos;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIRCH.BPT3B;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using MoneyBoxes = com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
    {
    /// <summary>
    /// Static, so the process holds a single set of drivers and every caller reads the same
    /// instances.
    /// </summary>
    public static class DeviceDriversManager
        {
        /// <summary>
        /// Typed as IDisposable so Deinitialize can release any protocol. The helpers cast it back
        /// to the concrete protocol type they have just assigned. It is null for FILE, POS and
        /// WINDOWS.
        /// </summary>
        private static IDisposable ProtocolImplementation { get; set; }
        /// <summary>
        /// Wraps the adapter chosen by the printer type, so it talks to the real device, the OPOS
        /// or Windows printer, or the file adapter.
        /// </summary>
        public static PrinterDriver PrinterDriver { get; private set; }
        /// <summary>
        /// Always writes through a FilePrinterAdapter, even when the main printer is a hardware
        /// device.
        /// </summary>
        public static PrinterDriver FilePrinterDriver { get; private set; }
        /// <summary>
        /// Set to SimpleMoneyBoxDriver when the configured MoneyBox is not DEFAULT, and for the
        /// FILE, POS, WINDOWS and TG2480H types, which build no drawer driver at all.
        /// </summary>
        public static IMoneyBoxDriver MoneyBoxDriver { get; private set; }
        /// <summary>
        /// Only the SHTRIH path assigns a real value. Every other type sets it to null, so callers
        /// must check it before use.
        /// </summary>
        public static ITableStorageDriver TableStorageDriver { get; private set; }
        /// <summary>
        /// Created in Initialize for every printer type, independent of the selected hardware.
        /// </summary>
        public static IGraphicStorageDrvier GraphicStorageDriver { get; private set; }

        /// <summary>
        /// Private; outside code reaches it only through PrinterDriver.
        /// </summary>
        private static IPrinterAdapter PrinterAdapter { get; set; }
        /// <summary>
        /// For the FILE printer type this is the same instance as PrinterAdapter; otherwise it is a
        /// separate adapter.
        /// </summary>
        private static FilePrinterAdapter FilePrinterAdapter { get; set; }


        /// <summary>
        /// Throws NotSupportedException for an unknown printer type, or, on the SHTRIH path, for an
        /// unknown emulator type. In that case the PrinterDriver properties are not rebuilt.
        /// </summary>
        public static void Initialize(EmulatorType emulatorType, DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, string deviceAccessPassword, TablesManager tablesManager)
            {
            // Must run first, because the next line reads the PrinterAdapter that this call
            // assigns.
            InitializeDevicePart(emulatorType, deviceDriversConfiguration, protocolConfiguration, deviceAccessPassword, tablesManager);

            // When the FILE type already created a FilePrinterAdapter, it is reused, so both
            // drivers write through one object. Otherwise a new adapter is made on the relative
            // path Data/Printer, which is resolved against the current working directory.
            FilePrinterAdapter = (PrinterAdapter as FilePrinterAdapter) ?? new FilePrinterAdapter(new System.IO.DirectoryInfo(System.IO.Path.Combine("Data", "Printer")));

            // Both drivers get the same AcceptMultilineText and SplitTextOnOverflow flags, so text
            // is wrapped and split the same way on paper and in files.
            PrinterDriver = new PrinterDriver(PrinterAdapter, deviceDriversConfiguration.AcceptMultilineText, deviceDriversConfiguration.SplitTextOnOverflow);
            // The cast picks the interface type that the PrinterDriver constructor takes.
            FilePrinterDriver = new PrinterDriver((IPrinterAdapter)FilePrinterAdapter, deviceDriversConfiguration.AcceptMultilineText, deviceDriversConfiguration.SplitTextOnOverflow);
            GraphicStorageDriver = new GraphicStorageDriver();
            }


        /// <summary>
        /// Selects the hardware family from deviceDriversConfiguration.Printer and passes each
        /// helper only the inputs it uses. The password is handled in three ways. SHTRIH parses it
        /// to an int here. PRIM88 and MEBIUS3K receive the raw string. AURAFR01 and ATOL77F split
        /// it on '|' themselves. Only SHTRIH looks at emulatorType.
        /// </summary>
        private static void InitializeDevicePart(EmulatorType emulatorType, DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, string deviceAccessPassword, TablesManager tablesManager)
            {
            if (deviceDriversConfiguration.Printer == PrinterDriverType.DEFAULT)
                {
                // По умолчанию пароль доступа устанавливаем равным 30
                var appliedDeviceAccessPassword = deviceAccessPassword.SafelyParseInt() ?? 30;

                // A password of "5" reaches the driver as 5. When SafelyParseInt returns null, 30
                // is used instead.
                Initialize_SHTRIH(emulatorType, deviceDriversConfiguration, protocolConfiguration, appliedDeviceAccessPassword);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.FILE)
                {
                // Needs no configuration; output goes to the Data/Printer directory.
                Initialize_FILE();
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.PRIM88)
                {
                Initialize_PRIM88(deviceDriversConfiguration, protocolConfiguration, tablesManager, deviceAccessPassword);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.NCR7197)
                {
                Initialize_NCR7197(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.MEBIUS3K)
                {
                Initialize_MEBIUS3K(deviceDriversConfiguration, protocolConfiguration, tablesManager, deviceAccessPassword);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.POS)
                {
                Initialize_POS(deviceDriversConfiguration);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.AURAFR01)
                {
                Initialize_AURAFR01(deviceDriversConfiguration, protocolConfiguration, deviceAccessPassword);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.WINDOWS)
                {
                Initialize_WINDOWS(deviceDriversConfiguration);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.TG2480H)
                {
                Initialize_TG2480H(deviceDriversConfiguration);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.FPG1000FKZ)
                {
                Initialize_FPG1000FKZ(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.SENORGTP180)
                {
                Initialize_SENORGTP180(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.ATOL77F)
                {
                Initialize_ATOL77F(deviceDriversConfiguration, protocolConfiguration, deviceAccessPassword);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.CITIZENCTS310II)
                {
                Initialize_CITIZENCTS310II(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.RONGTARP328)
                {
                Initialize_RONGTARP328(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.EPSONT88IV)
                {
                Initialize_EPSONT88IV(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.PIRIT)
                {
                Initialize_PIRIT(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.BIXOLONSRP350III)
                {
                Initialize_BIXOLONSRP350III(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else if (deviceDriversConfiguration.Printer == PrinterDriverType.BIRCHBPT3B)
                {
                Initialize_BIRCHBPT3B(deviceDriversConfiguration, protocolConfiguration, tablesManager);
                }
            else
                {
                // Reached for any PrinterDriverType value without a branch above. A new type
                // therefore needs both a branch here and a helper.
                throw new NotSupportedException();
                }
            }



        /// <summary>
        /// One protocol object and one device driver serve the table storage, the printer adapter
        /// and, on the DEFAULT money box path, the cash drawer adapter.
        /// </summary>
        private static void Initialize_SHTRIH(EmulatorType emulatorType, DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, int deviceAccessPassword)
            {
            var protocolImpl = new SHTRIHProtocolImplementation(protocolConfiguration);
            var deviceDriver = new SHTRIHDeviceDriver(protocolImpl, deviceAccessPassword);

            // Stored so that Deinitialize disposes it after the adapters that use it.
            ProtocolImplementation = protocolImpl;
            // Assigned before the emulator check. If emulatorType is unsupported, the throw below
            // leaves ProtocolImplementation and TableStorageDriver already set, while
            // PrinterAdapter and MoneyBoxDriver keep their earlier values.
            TableStorageDriver = new SHTRIHTableStorageAdapter(deviceDriver);

            // The emulator type only selects the printer adapter class. Protocol, device driver
            // and table storage are the same for all three cases.
            if (emulatorType == EmulatorType.SHTRIH_FR_F_KZ)
                {
                PrinterAdapter = new SHTRIH_FR_F_PrinterAdapter(deviceDriver);
                }
            else if (emulatorType == EmulatorType.SHTRIH_M_FR_KZ)
                {
                PrinterAdapter = new SHTRIH_M_FR_PrinterAdapter(deviceDriver);
                }
            else if (emulatorType == EmulatorType.SHTRIH_FR_PTK_RR_02_KZ)
                {
                PrinterAdapter = new SHTRIH_FR_PTK_RR_02_KZ_PrinterAdapter(deviceDriver);
                }
            else
                {
                throw new NotSupportedException();
                }

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new SHTRIHCashDrawerAdapter(deviceDriver);
                // Only this DEFAULT SHTRIH money box path calls OverwriteMoneyBoxSettings; no
                // other family does.
                DefaultDriverSettingsManager.OverwriteMoneyBoxSettings();
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Clears the protocol and table storage so Deinitialize has nothing of a hardware device
        /// to release. The adapter writes into Data/Printer.
        /// </summary>
        private static void Initialize_FILE()
            {
            ProtocolImplementation = null;
            TableStorageDriver = null;
            PrinterAdapter = new FilePrinterAdapter(new System.IO.DirectoryInfo(System.IO.Path.Combine("Data", "Printer")));
            MoneyBoxDriver = new SimpleMoneyBoxDriver();
            }

        /// <summary>
        /// The PRIM88 device driver takes the password as the unparsed string. The protocol object
        /// is shared by the printer adapter and the cash drawer adapter through one device driver.
        /// </summary>
        private static void Initialize_PRIM88(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager, string deviceAccessPassword)
            {
            var protocolImpl = new PRIM88ProtocolImplementation(protocolConfiguration);
            var deviceDriver = new PRIM88DeviceDriver(protocolImpl, deviceAccessPassword);

            ProtocolImplementation = protocolImpl;
            TableStorageDriver = null;
            PrinterAdapter = new PRIM88PrinterAdapter(deviceDriver);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                // The lambdas read tablesManager.SettingsTable each time they are invoked. The
                // drawer therefore uses the impulse and pause periods current at opening time, not
                // those present during initialization.
                MoneyBoxDriver = new PRIM88CashDrawerAdapter(deviceDriver, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// No separate device driver is made here. The adapter and the money box driver both take
        /// the protocol object directly.
        /// </summary>
        private static void Initialize_NCR7197(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new NCR7197ProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            // The cast back from IDisposable cannot fail, because the line above has just stored
            // an NCR7197ProtocolImplementation.
            PrinterAdapter = new NCR7197PrinterAdapter((NCR7197ProtocolImplementation)ProtocolImplementation);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.NCR.NCR7197MoneyBoxDriver((NCR7197ProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        private static void Initialize_MEBIUS3K(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager, string deviceAccessPassword)
            {
            // Each setting is looked up by key and parsed. A missing key, or one that parsing
            // turns into null, gets the default after ??. For example, no DSRWaitingTimeout entry
            // gives 5000 and no DelayTimeout entry gives 0.
            var printerSettings = deviceDriversConfiguration.PrinterSettings;
            var dsrWaitingTimeout = printerSettings.ValueOrDefault("DSRWaitingTimeout").SafelyParseInt() ?? 5000;
            var delayTimeout = printerSettings.ValueOrDefault("DelayTimeout").SafelyParseInt() ?? 0;
            var commandTimeout = printerSettings.ValueOrDefault("CommandTimeout").SafelyParseInt() ?? 5000;
            var readByteTimeout = printerSettings.ValueOrDefault("ReadByteTimeout").SafelyParseInt() ?? 500;
            var strictVersionDeclaration = printerSettings.ValueOrDefault("StrictVersionDeclaration").SafelyParseBool() ?? false;

            var protocolImpl = new MEBIUS3KProtocolImplementation(protocolConfiguration, dsrWaitingTimeout, delayTimeout, commandTimeout, readByteTimeout);
            var deviceDriver = new MEBIUS3KDeviceDriver(protocolImpl, deviceAccessPassword);
            // The factory picks the concrete MEBIUS3K adapter class. It is given the device driver
            // and the StrictVersionDeclaration flag, which defaults to false.
            var printerAdapterFactory = new MEBIUS3KPrinterAdapterFactory(deviceDriver, strictVersionDeclaration);

            // Runs before any static property is assigned. If it throws, nothing from this branch
            // is stored, so Deinitialize does not see this protocol object.
            MEBIUS3K_Base_PrinterAdapter printerAdapter = printerAdapterFactory.FetchPrinterAdapter();

            ProtocolImplementation = protocolImpl;
            TableStorageDriver = null;
            PrinterAdapter = printerAdapter;

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                // Uses the protocol object directly, like NCR7197, with impulse and pause periods
                // read from the settings table at call time.
                MoneyBoxDriver = new MoneyBoxes.NCR.MEBIUS3KMoneyBoxDriver((MEBIUS3KProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Uses an OPOS printer with no protocol object or table storage, and never builds a drawer
        /// driver. If the settings give no LogicDeviceName, an empty string is passed.
        /// CommandTimeout, ReconnectCount and ReconnectTimeout default to 60, 5 and 3. Data/Printer
        /// is also passed to this adapter.
        /// </summary>
        private static void Initialize_POS(DeviceDriversConfiguration deviceDriversConfiguration)
            {
            ProtocolImplementation = null;
            TableStorageDriver = null;
            PrinterAdapter = new BasicOPOSPrinterAdapter(deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LogicDeviceName").IfEmpty(string.Empty),
                                                         deviceDriversConfiguration.PrinterSettings.ValueOrDefault("CommandTimeout").SafelyParseInt() ?? 60,
                                                         deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ReconnectCount").SafelyParseInt() ?? 5,
                                                         deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ReconnectTimeout").SafelyParseInt() ?? 3,
                                                         new System.IO.DirectoryInfo(System.IO.Path.Combine("Data", "Printer")));
            MoneyBoxDriver = new SimpleMoneyBoxDriver();
            }

        /// <summary>
        /// The password string holds an access password, optionally followed by '|' and a user
        /// password. "12|34" gives 12 and 34. "12" gives 12 and the default user password 30. When
        /// a part parses to null, the access password becomes 0 and the user password 30. The
        /// string must not be null, because Split is an instance method.
        /// </summary>
        private static void Initialize_AURAFR01(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, string deviceAccessPassword)
            {
            string[] deviceAccessPasswords = deviceAccessPassword.Split('|');
            var accessPassword = deviceAccessPasswords[0].SafelyParseInt() ?? 0;
            var userAccessPassword = (deviceAccessPasswords.Length > 1 ? deviceAccessPasswords[1].SafelyParseInt() : null) ?? 30;

            // One ATOL protocol object is shared by the printer adapter and the money box driver.
            ProtocolImplementation = new ATOLProtocolImplementationV2(protocolConfiguration);
            TableStorageDriver = null;
            // The byte settings FontNumber, CharsPerRow, CharSpacing, LineSpacing and LeftPadding
            // have no ?? fallback, so missing values stay null in the configuration. Use80mmPaper
            // defaults to true. The barcode font defaults to Arial at size 22.
            PrinterAdapter = new AURAFR01PrinterAdapter(new AURAFR01PrinterAdapterConfiguration()
                {
                ProtocolImplementation = (ATOLProtocolImplementationV2)ProtocolImplementation,
                AccessPassword = accessPassword,
                UserAccessPassword = userAccessPassword,

                Use80mmPaper = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("Use80mmPaper").SafelyParseBool() ?? true,
                FontNumber = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("FontNumber").SafelyParseByte(),
                CharsPerRow = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("CharsPerRow").SafelyParseByte(),
                CharSpacing = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("CharSpacing").SafelyParseByte(),
                LineSpacing = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LineSpacing").SafelyParseByte(),
                LeftPadding = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LeftPadding").SafelyParseByte(),
                BarcodeFontName = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontName").IfEmpty("Arial"),
                BarcodeFontSize = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontSize").SafelyParseFloatExtended() ?? 22
                });

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                // The money box gets only the access password; the user password goes to the
                // printer adapter alone.
                MoneyBoxDriver = new MoneyBoxes.ATOL.AURAFR01MoneyBoxDriver((ATOLProtocolImplementationV2)ProtocolImplementation, accessPassword);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Prints through a named Windows printer and builds no protocol object, table storage or
        /// drawer driver.
        /// </summary>
        private static void Initialize_WINDOWS(DeviceDriversConfiguration deviceDriversConfiguration)
            {
            ProtocolImplementation = null;
            TableStorageDriver = null;

            // An empty PrinterName becomes null before it is passed to the adapter.
            var printerName = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("PrinterName").IfEmpty(null);
            var billWidth = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BillWidth").SafelyParseInt() ?? 0;
            string defaultFontName;
            // A temporary font from the generic monospace family supplies only the name used as
            // the default FontName. The using block disposes the font at once.
            using (var defaultFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8))
                {
                defaultFontName = defaultFont.Name;
                }
            // The font settings fall back in a chain. A missing BarcodeFontName takes FontName,
            // which itself falls back to the monospace name. A missing BarcodeFontSize takes
            // FontSize, which falls back to 8. For example, FontSize "10" with no BarcodeFontSize
            // prints barcodes at 10.
            var fontName = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("FontName").IfEmpty(defaultFontName);
            var fontSize = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("FontSize").SafelyParseFloatExtended() ?? 8;
            var barcodeFontName = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontName").IfEmpty(fontName);
            var barcodeFontSize = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontSize").SafelyParseFloatExtended() ?? fontSize;
            PrinterAdapter = new WindowsPrinterAdapter(printerName, billWidth, fontName, fontSize, barcodeFontName, barcodeFontSize);
            MoneyBoxDriver = new SimpleMoneyBoxDriver();
            }

        private static void Initialize_TG2480H(DeviceDriversConfiguration deviceDriversConfiguration)
            {
            // The USB protocol object is built from PrinterSettings alone; the
            // ProtocolConfiguration is not used for this type. The read and write timeouts default
            // to 1000, the reconnect count to 5 and the reconnect timeout to 200.
            ProtocolImplementation = new TG2480HUsbProtocolImplementation(deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ReadTimeout").SafelyParseInt() ?? 1000,
                                                                          deviceDriversConfiguration.PrinterSettings.ValueOrDefault("WriteTimeout").SafelyParseInt() ?? 1000,
                                                                          deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ReconnectCount").SafelyParseInt() ?? 5,
                                                                          deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ReconnectTimeout").SafelyParseInt() ?? 200);
            TableStorageDriver = null;

            // PrintWidth defaults to 76, UseFontA to true and UseLessCpi to false.
            PrinterAdapter = new TG2480HPrinterAdapter((TG2480HUsbProtocolImplementation)ProtocolImplementation,
                                                       deviceDriversConfiguration.PrinterSettings.ValueOrDefault("PrintWidth").SafelyParseByte() ?? 76,
                                                       deviceDriversConfiguration.PrinterSettings.ValueOrDefault("UseFontA").SafelyParseBool() ?? true,
                                                       deviceDriversConfiguration.PrinterSettings.ValueOrDefault("UseLessCpi").SafelyParseBool() ?? false);

            // This type builds no drawer driver, whatever MoneyBox is configured.
            MoneyBoxDriver = new SimpleMoneyBoxDriver();
            }

        private static void Initialize_FPG1000FKZ(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new FPG1000FKZProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;

            // The device driver is created inline and held only by the adapter.
            // ShouldProcessPaperNearEndStatusOnKnifeCut defaults to true.
            PrinterAdapter = new FPG1000FKZPrinterAdapter(new FPG1000FKZDeviceDriver((FPG1000FKZProtocolImplementation)ProtocolImplementation),
                                                          deviceDriversConfiguration.PrinterSettings.ValueOrDefault("ShouldProcessPaperNearEndStatusOnKnifeCut").SafelyParseBool() ?? true);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                // Unlike the other drawer drivers, this one is given only the impulse period and
                // no pause period. It is read from the settings table at call time.
                MoneyBoxDriver = new FPG1000FKZCashDrawerAdapter((FPG1000FKZProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The protocol object is passed straight to both the printer adapter and the money box
        /// driver.
        /// </summary>
        private static void Initialize_SENORGTP180(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new SenorGTP180ProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            PrinterAdapter = new SenorGTP180PrinterAdapter((SenorGTP180ProtocolImplementation)ProtocolImplementation);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new SenorGTP180MoneyBoxDriver((SenorGTP180ProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Same password parsing and shared ATOL protocol object as AURAFR01. The printer
        /// configuration has Brightness where AURAFR01 has CharSpacing, and all its byte settings
        /// may stay null.
        /// </summary>
        private static void Initialize_ATOL77F(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, string deviceAccessPassword)
            {
            string[] deviceAccessPasswords = deviceAccessPassword.Split('|');
            var accessPassword = deviceAccessPasswords[0].SafelyParseInt() ?? 0;
            var userAccessPassword = (deviceAccessPasswords.Length > 1 ? deviceAccessPasswords[1].SafelyParseInt() : null) ?? 30;

            ProtocolImplementation = new ATOLProtocolImplementationV2(protocolConfiguration);
            TableStorageDriver = null;
            PrinterAdapter = new ATOL77FPrinterAdapter(new ATOL77FPrinterAdapterConfiguration()
                {
                ProtocolImplementation = (ATOLProtocolImplementationV2)ProtocolImplementation,
                AccessPassword = accessPassword,
                UserAccessPassword = userAccessPassword,

                Use80mmPaper = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("Use80mmPaper").SafelyParseBool() ?? true,
                FontNumber = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("FontNumber").SafelyParseByte(),
                Brightness = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("Brightness").SafelyParseByte(),
                CharsPerRow = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("CharsPerRow").SafelyParseByte(),
                LineSpacing = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LineSpacing").SafelyParseByte(),
                LeftPadding = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LeftPadding").SafelyParseByte(),
                BarcodeFontName = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontName").IfEmpty("Arial"),
                BarcodeFontSize = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("BarcodeFontSize").SafelyParseFloatExtended() ?? 22
                });

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.ATOL.ATOL77FMoneyBoxDriver((ATOLProtocolImplementationV2)ProtocolImplementation, accessPassword);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The protocol object is passed directly to the printer adapter and the money box driver,
        /// with the drawer periods read from the settings table at call time.
        /// </summary>
        private static void Initialize_CITIZENCTS310II(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new CitizenCTS310IIProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            PrinterAdapter = new CitizenCTS310IIPrinterAdapter((CitizenCTS310IIProtocolImplementation)ProtocolImplementation);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.CITIZEN.CitizenCTS310IIMoneyBoxDriver((CitizenCTS310IIProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The money box receives the device driver rather than the protocol object, so both
        /// devices issue commands through the same driver instance.
        /// </summary>
        private static void Initialize_RONGTARP328(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new RongtaRP328ProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;

            var deviceDriver = new RongtaRP328DeviceDriver((RongtaRP328ProtocolImplementation)ProtocolImplementation);
            PrinterAdapter = new RongtaRP328PrinterAdapter(deviceDriver);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.RONGTA.RongtaRP328MoneyBoxDriver(deviceDriver, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The protocol object is passed straight to both the printer adapter and the money box
        /// driver.
        /// </summary>
        private static void Initialize_EPSONT88IV(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new EpsonT88IVProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            PrinterAdapter = new EpsonT88IVPrinterAdapter((EpsonT88IVProtocolImplementation)ProtocolImplementation);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.EpsonT88IVMoneyBoxDriver((EpsonT88IVProtocolImplementation)ProtocolImplementation, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The wrapper device driver is placed in the printer configuration and also given to the
        /// money box driver. LineSpacing defaults to 48; FontNumber has no fallback and may stay
        /// null.
        /// </summary>
        private static void Initialize_PIRIT(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new PIRITProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            var deviceDriver = new PIRITDeviceDriverWrapper((PIRITProtocolImplementation)ProtocolImplementation);

            var printerAdapterConfiguration = new PIRITPrinterAdapterConfiguration()
                {
                DeviceDriver = deviceDriver,
                Use80mmPaper = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("Use80mmPaper").SafelyParseBool() ?? true,
                FontNumber = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("FontNumber").SafelyParseByte(),
                LineSpacing = deviceDriversConfiguration.PrinterSettings.ValueOrDefault("LineSpacing").SafelyParseByte() ?? 48
                };
            PrinterAdapter = new PIRITPrinterAdapter(printerAdapterConfiguration);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.PIRIT.PIRITMoneyBoxDriver(deviceDriver, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// The device driver is shared by the printer adapter and the money box driver, which reads
        /// the drawer periods from the settings table at call time.
        /// </summary>
        private static void Initialize_BIXOLONSRP350III(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new BixolonSRP350IIIProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            var deviceDriver = new BixolonSRP350IIIDeviceDriver((BixolonSRP350IIIProtocolImplementation)ProtocolImplementation);
            PrinterAdapter = new BixolonSRP350IIIPrinterAdapter(deviceDriver);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.BIXOLON.BixolonSRP350IIIMoneyBoxDriver(deviceDriver, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Same structure as the Bixolon helper: one device driver on one protocol object serves
        /// both the printer and the drawer.
        /// </summary>
        private static void Initialize_BIRCHBPT3B(DeviceDriversConfiguration deviceDriversConfiguration, ProtocolConfiguration protocolConfiguration, TablesManager tablesManager)
            {
            ProtocolImplementation = new BirchBPT3BProtocolImplementation(protocolConfiguration);
            TableStorageDriver = null;
            var deviceDriver = new BirchBPT3BDeviceDriver((BirchBPT3BProtocolImplementation)ProtocolImplementation);
            PrinterAdapter = new BirchBPT3BPrinterAdapter(deviceDriver);

            if (deviceDriversConfiguration.MoneyBox == MoneyBoxDriverType.DEFAULT)
                {
                MoneyBoxDriver = new MoneyBoxes.BIRCH.BirchBPT3BMoneyBoxDriver(deviceDriver, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePeriod, () => tablesManager.SettingsTable.MoneyBoxOpenImpulsePausePeriod);
                }
            else
                {
                MoneyBoxDriver = new SimpleMoneyBoxDriver();
                }
            }

        /// <summary>
        /// Releases in a fixed order: table storage, printer adapter, money box, file adapter, then
        /// the protocol object. The objects built on a shared protocol are thus disposed before it.
        /// Each property is set to null after disposal, so a second call does nothing.
        /// PrinterDriver, FilePrinterDriver and GraphicStorageDriver keep their references.
        /// </summary>
        public static void Deinitialize()
            {
            // Typed as an interface, so it is cast to IDisposable. Every table storage
            // implementation assigned here must therefore implement IDisposable.
            if (TableStorageDriver != null)
                {
                ((IDisposable)TableStorageDriver).Dispose();
                TableStorageDriver = null;
                }
            // Cast to IDisposable, like the table storage, so every printer adapter must implement
            // it.
            if (PrinterAdapter != null)
                {
                ((IDisposable)PrinterAdapter).Dispose();
                PrinterAdapter = null;
                }
            // The same cast applies, so SimpleMoneyBoxDriver and every drawer driver must
            // implement IDisposable.
            if (MoneyBoxDriver != null)
                {
                ((IDisposable)MoneyBoxDriver).Dispose();
                MoneyBoxDriver = null;
                }
            // Disposed separately because it is a concrete field, not the interface property.
            if (FilePrinterAdapter != null)
                {
                FilePrinterAdapter.Dispose();
                FilePrinterAdapter = null;
                }
            // Last, because the adapters and drivers disposed above were constructed on this
            // protocol object.
            if (ProtocolImplementation != null)
                {
                ProtocolImplementation.Dispose();
                ProtocolImplementation = null;
                }
            }
        }
    }
