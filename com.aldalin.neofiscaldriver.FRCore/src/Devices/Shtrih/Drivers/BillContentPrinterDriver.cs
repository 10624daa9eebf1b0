/*
 * Wraps an existing printer driver so that its output goes into a BillContentPrinterAdapter built
 * around that driver's adapter, and exposes the adapter's content and metadata buffers. The
 * constructor reuses the wrapped driver's multiline and overflow-splitting settings, and Dispose
 * passes disposal on to the adapter.
 */
using System;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers
{
    public class BillContentPrinterDriver : PrinterDriver, IDisposable
    {

        public new BillContentPrinterAdapter PrinterAdapter
        {
            // The cast holds because the constructor always passes a BillContentPrinterAdapter to
            // the base class.
            get { return ((BillContentPrinterAdapter) base.PrinterAdapter); }
        }

        public StringBuilder ContentBuffer
        {
            get { return PrinterAdapter.ContentBuffer; }
        }

        public StringBuilder MetaDataBuffer
        {
            get { return PrinterAdapter.MetaDataBuffer; }
        }

        public BillContentPrinterDriver(PrinterDriver basePrinter)
            : base(new BillContentPrinterAdapter(basePrinter.PrinterAdapter), basePrinter.AcceptMultiline, basePrinter.SplitOnOverflow)
        {
        }

        public void Dispose()
        {
            PrinterAdapter.Dispose();
        }
    }
}
