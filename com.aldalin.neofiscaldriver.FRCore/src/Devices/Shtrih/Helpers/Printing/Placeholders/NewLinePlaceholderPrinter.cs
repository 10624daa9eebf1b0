/*
 * Handles a new-line placeholder; its Print is empty, so the placeholder produces no printer
 * output of its own.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders
{
    public class NewLinePlaceholderPrinter : AbstarctPlaceholderPrinter
    {
        public NewLinePlaceholderPrinter(DeviceContext deviceContext) : base(deviceContext) { }

        public override void Print()
        {
        }
    }
}
