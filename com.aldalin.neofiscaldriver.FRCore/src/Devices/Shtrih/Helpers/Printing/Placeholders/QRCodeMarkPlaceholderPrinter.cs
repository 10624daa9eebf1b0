/*
 * Prints the mark QR code for a QR_CODE_MARK placeholder. It hands the stored bytes to
 * SellOperationPromoPrinter with string mode off, so the data comes out as a picture rather than
 * being written back as placeholder text.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders
{
    /// <summary>
    /// Печать QR-кода метки (данные документа для получателя) по заполнителю QR_CODE_MARK
    /// </summary>
    public class QRCodeMarkPlaceholderPrinter : AbstarctPlaceholderPrinter
    {
        private readonly byte[] data;

        public QRCodeMarkPlaceholderPrinter(DeviceContext deviceContext, byte[] data) : base(deviceContext)
        {
            this.data = data;
        }

        public override void Print()
        {
            new SellOperationPromoPrinter(DeviceContext)
                .SetPrintMode(false)
                .SetPrinter(CurrentPrinter)
                .Print(data);
        }
    }
}
