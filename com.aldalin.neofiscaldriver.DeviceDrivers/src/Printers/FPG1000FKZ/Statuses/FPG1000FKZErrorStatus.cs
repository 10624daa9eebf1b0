namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Statuses
{
    /// <summary>
    /// Статус выполнения команды
    /// </summary>
    public enum FPG1000FKZErrorStatus : int
    {
        /// <summary>
        /// Команда обработана
        /// </summary>
        Processed = 0,

        /// <summary>
        /// Команда не обработана, если единица
        /// </summary>
        Failed = 1
    }
}
