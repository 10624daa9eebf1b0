/*
 * The settings that the settings dialog edits, kept as appSettings entries (key = property name)
 * of the program's configuration file (NeoFiscalDriver.exe.config). Assignments change the values
 * in memory; Save writes them to the file and lets ConfigurationManager.AppSettings read them anew.
 */
namespace com.aldalin.neofiscaldriver.NeoFiscalDriver.Classes.Settings
{
    using System;
    using System.Configuration;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    public sealed class ApplicationSettings
    {
        /// <summary>
        /// Opened once, on first use of the class, from the running application's configuration
        /// file. Every property reads and writes this one object, so an assigned value reads back
        /// at once, even before anything is on disk.
        /// </summary>
        private static readonly Configuration Configuration = ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
            ConfigurationUserLevel.None);

        /// <summary>
        /// The values live in static state, so this instance and any other see the same settings.
        /// </summary>
        public static readonly ApplicationSettings Default = new ApplicationSettings();

        /// <summary>
        /// The key is the property name, passed in through CallerMemberName, so renaming a property
        /// changes the appSettings key it uses. A missing key reads as null.
        /// </summary>
        public string EmulatorType { get { return Get(); } set { Set(value); } }

        public string HostCOMPortName { get { return Get(); } set { Set(value); } }

        /// <summary>
        /// An int property throws when its key is missing, since int.Parse then gets null. It also
        /// throws when the value isn't an invariant-culture integer such as '9600'.
        /// </summary>
        public int HostBaudRate { get { return GetInt(); } set { SetInt(value); } }

        public int HostReadTimeout { get { return GetInt(); } set { SetInt(value); } }

        public string DevicePrinterDriverType { get { return Get(); } set { Set(value); } }

        public string DeviceCOMPortName { get { return Get(); } set { Set(value); } }

        public int DeviceBaudRate { get { return GetInt(); } set { SetInt(value); } }

        public int DeviceReadTimeout { get { return GetInt(); } set { SetInt(value); } }

        public string DeviceAccessPassword { get { return Get(); } set { Set(value); } }

        public string DevicePrinterDriverSettings { get { return Get(); } set { Set(value); } }

        public string FiscalizationProxyType { get { return Get(); } set { Set(value); } }

        public string FiscalizationProxyCustomHttpAddress { get { return Get(); } set { Set(value); } }

        public string FiscalizationCashierIDConfiguration { get { return Get(); } set { Set(value); } }

        public string FiscalizationCashierDefaultID { get { return Get(); } set { Set(value); } }

        /// <summary>
        /// Program splits this on ';' into integers, so '1;2;3' becomes 1, 2, 3.
        /// </summary>
        public string FiscalizationPaymentTypeNumbers { get { return Get(); } set { Set(value); } }

        public static void Save()
        {
            Configuration.Save(ConfigurationSaveMode.Modified);
            // Only after the save, so the reread sees the new file.
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static string Get([CallerMemberName] string key = null)
        {
            var setting = Configuration.AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        private static void Set(string value, [CallerMemberName] string key = null)
        {
            var settings = Configuration.AppSettings.Settings;
            // Adds the entry when the key is absent and otherwise updates it in place, so a key is
            // never added twice.
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
        }

        private static int GetInt([CallerMemberName] string key = null)
        {
            return int.Parse(Get(key), CultureInfo.InvariantCulture);
        }

        private static void SetInt(int value, [CallerMemberName] string key = null)
        {
            // Invariant culture, so GetInt reads back exactly what is written here.
            Set(value.ToString(CultureInfo.InvariantCulture), key);
        }
    }
}
