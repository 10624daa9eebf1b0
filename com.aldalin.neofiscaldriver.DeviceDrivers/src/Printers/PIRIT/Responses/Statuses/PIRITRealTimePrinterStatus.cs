namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    public class PIRITRealTimePrinterStatus
    {
        /// <summary>
        /// На выводе DSR сигнал высокого уровня (команда –drawer, GS / p / r/ s).
        /// </summary>
        public bool DrawerSignalHigh { get; set; }
        /// <summary>
        /// Состояние On-Line.
        /// </summary>
        public bool OnlineStatus { get; set; }
        /// <summary>
        /// Ожидание восстановления в состояние On-Line.
        /// </summary>
        public bool WaitingOnlineRecovery { get; set; }
    }
}
