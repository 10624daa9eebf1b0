/*
 * Base for printers that render one placeholder-marked line of receipt content. The printer is
 * taken from the device context once, in the constructor, and subclasses print to that cached
 * instance from Print.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders
{
    /// <summary>
    /// Печать строки содержимого чека, отмеченной заполнителем (линия, QR-код метки, перевод строки)
    /// </summary>
    public abstract class AbstarctPlaceholderPrinter
    {
        protected DeviceContext DeviceContext { get; private set; }

        protected PrinterDriver CurrentPrinter { get; private set; }

        protected AbstarctPlaceholderPrinter(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;
            CurrentPrinter = deviceContext.Printer;
        }

        public abstract void Print();
    }
}
