namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PIRIT.Responses.Statuses
{
    /// <summary>
    /// Статус отвечает за наличие ошибок в работе подключенного денежного ящика.
    /// </summary>
    public class PIRITPeripheralDeviceStatus
    {
        /// <summary>
        /// Денежный ящик один закрыт (пдел для разъема 1).
        /// </summary>
        public bool DrawerOneClosed { get; set; }
        /// <summary>
        /// Денежный ящик два закрыт (пдел для разъема 2).
        /// </summary>
        public bool DrawerTwoClosed { get; set; }
    }
}
