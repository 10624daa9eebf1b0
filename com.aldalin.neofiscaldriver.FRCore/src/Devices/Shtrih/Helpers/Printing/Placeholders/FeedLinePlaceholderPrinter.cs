/*
 * Handles a feed-line placeholder by asking the current printer to feed and print one line.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders
{
    public class FeedLinePlaceholderPrinter : AbstarctPlaceholderPrinter
    {
        public FeedLinePlaceholderPrinter(DeviceContext deviceContext) : base(deviceContext) { }

        public override void Print()
        {
            CurrentPrinter.FeedNPrintLines(1);
        }
    }
}
