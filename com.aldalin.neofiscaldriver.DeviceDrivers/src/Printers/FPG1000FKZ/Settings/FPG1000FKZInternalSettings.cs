/*
 * Groups device state values (fiscal flags, receipt counters, data transfer dates and error codes)
 * as FPG1000FKZSetting objects. The constructor fetches each one from the base class's
 * GetOrAddSetting under its own key string, so these properties stay fixed after construction. Any
 * change made through one of them acts on whatever object that call returned. IsOnline derives a
 * flag from two of these settings by comparing their string values. Setting a new key here means
 * adding both a property and a matching GetOrAddSetting call.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings
{
    public class FPG1000FKZInternalSettings : FPG1000FKZBaseSettings
    {
        public FPG1000FKZSetting Fiscalized { get; private set; }
        public FPG1000FKZSetting DFR_needed { get; private set; }
        public FPG1000FKZSetting Block24h { get; private set; }
        public FPG1000FKZSetting nBon { get; private set; }
        public FPG1000FKZSetting nFBon { get; private set; }
        public FPG1000FKZSetting nRBon { get; private set; }
        public FPG1000FKZSetting nRBonDailyCount { get; private set; }
        public FPG1000FKZSetting nFBonDailyCount { get; private set; }
        public FPG1000FKZSetting DtNumberFromServer { get; private set; }
        public FPG1000FKZSetting DtLastGenerated { get; private set; }
        public FPG1000FKZSetting DtLastSent { get; private set; }
        public FPG1000FKZSetting DtDateOfflineBeg { get; private set; }
        public FPG1000FKZSetting DtDateOfflineEnd { get; private set; }
        public FPG1000FKZSetting DtErrorCodeConnection { get; private set; }
        public FPG1000FKZSetting DtErrorCodeFromServer { get; private set; }
        public FPG1000FKZSetting DtErrorCodeNoSynch { get; private set; }
        public FPG1000FKZSetting DtErrorBufferFromServer { get; private set; }

        /// <summary>
        /// True only when both DtDateOfflineBeg and DtDateOfflineEnd hold exactly "00-00-00
        /// 00:00:00". Any other text in either setting, including an empty string, gives false.
        /// </summary>
        public bool IsOnline
        {
            get { return DtDateOfflineBeg.Value == "00-00-00 00:00:00" && DtDateOfflineEnd.Value == "00-00-00 00:00:00"; }
        }

        public FPG1000FKZInternalSettings()
        {
            Fiscalized = GetOrAddSetting("Fiscalized");
            DFR_needed = GetOrAddSetting("DFR_needed");
            nBon = GetOrAddSetting("nBon");
            nFBon = GetOrAddSetting("nFBon");
            nRBon = GetOrAddSetting("nRBon");
            nFBonDailyCount = GetOrAddSetting("nFBonDailyCount");
            nRBonDailyCount = GetOrAddSetting("nRBonDailyCount");
            Block24h = GetOrAddSetting("Block24h");
            DtNumberFromServer = GetOrAddSetting("DtNumberFromServer");
            DtLastGenerated = GetOrAddSetting("DtLastGenerated");
            DtLastSent = GetOrAddSetting("DtLastSent");
            DtDateOfflineBeg = GetOrAddSetting("DtDateOfflineBeg");
            DtDateOfflineEnd = GetOrAddSetting("DtDateOfflineEnd");
            DtErrorCodeConnection = GetOrAddSetting("DtErrorCodeConnection");
            DtErrorCodeFromServer = GetOrAddSetting("DtErrorCodeFromServer");
            DtErrorCodeNoSynch = GetOrAddSetting("DtErrorCodeNoSynch");
            DtErrorBufferFromServer = GetOrAddSetting("DtErrorBufferFromServer");
        }
    }
}
