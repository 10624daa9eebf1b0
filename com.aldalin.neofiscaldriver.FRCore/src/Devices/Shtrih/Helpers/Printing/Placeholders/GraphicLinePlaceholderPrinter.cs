/*
 * Prints a separator as graphics. It builds one row of 0xFF bytes as wide as the printer's graphic
 * line and loads it LINE_HEIGHT times, so every dot is set in a band two rows high.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders
{
    /// <summary>
    /// Печать разделительной линии графикой во всю ширину ленты
    /// </summary>
    public class GraphicLinePlaceholderPrinter : AbstarctPlaceholderPrinter
    {
        /// <summary>
        /// Number of identical rows loaded into the graphic; changing it changes the band's height.
        /// </summary>
        private const int LINE_HEIGHT = 2;

        public GraphicLinePlaceholderPrinter(DeviceContext deviceContext) : base(deviceContext) { }

        public override void Print()
        {
            var line = Enumerable.Repeat((byte)0xFF, CurrentPrinter.GetGraphicLineWidth()).ToArray();
            var graphic = new Graphic();

            for (int i = 0; i < LINE_HEIGHT; i++)
            {
                graphic.Load(line);
            }

            CurrentPrinter.PrintGraphic(graphic);
        }
    }
}
