namespace com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations
{
    /// <summary>
    /// Настройки подключения к устройству по COM-порту
    /// </summary>
    public class ProtocolConfiguration
    {
        public string PortName { get; set; }

        public int BaudRate { get; set; }

        public bool DtrEnable { get; set; }

        /// <summary>
        /// Таймаут ожидания байта, мс
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Таймаут выполнения команды, мс
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// Количество попыток передачи сообщения
        /// </summary>
        public int IMaxValue { get; set; }

        /// <summary>
        /// Количество попыток получения ответа
        /// </summary>
        public int JMaxValue { get; set; }
    }
}
