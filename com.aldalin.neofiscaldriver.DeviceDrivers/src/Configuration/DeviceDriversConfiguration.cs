/*
 * Settings holder that selects the printer and money box driver types and carries printer-specific
 * key/value settings plus two text-handling flags.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration
{
    using System.Collections.Generic;
    using DeviceDrivers.Enums.Drivers;

    public class DeviceDriversConfiguration
    {
        public PrinterDriverType Printer { get; set; }

        public MoneyBoxDriverType MoneyBox { get; set; }

        public Dictionary<string, string> PrinterSettings { get; set; }

        public bool AcceptMultilineText { get; set; }

        public bool SplitTextOnOverflow { get; set; }
    }
}
