/*
 * Prints a QR code on the receipt printer either as wrapped UTF-8 text or as a picture. The
 * constructor reads line widths, string mode and the printer from a device context. The chained
 * setters override mode and printer and set the ECC level, scale and fill factor, which the
 * constructor leaves unset, so these belong before Print. In image mode, a printer with native QR
 * support gets the raw data. Otherwise the code is rendered with QRCodeEncoder and sent as a dot
 * graphic, one bit row per image row.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Enums;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Storage;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using MessagingToolkit.QRCode.Codec;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing
{
    public class QRCodePrinter
    {
        /// <summary>
        /// Graphic line width, multiplied by 8 in PrintAsImage to get dot columns.
        /// </summary>
        private readonly int billWidth;
        private readonly int billTextWidth;
        private QRCodeECCLevel eccLevel;
        private QRCodeScale scale;
        private float graphicAreaFillFactor;
        private bool printAsString;
        private PrinterDriver printer;

        public QRCodePrinter(DeviceContext context)
        {
            billWidth = context.Printer.GetGraphicLineWidth();
            billTextWidth = context.Printer.NormalFontLineLength();
            printAsString = context.PrintQRCodeAsString;
            printer = context.Printer;
        }

        public QRCodePrinter SetECCLevel(QRCodeECCLevel eccLevel)
        {
            this.eccLevel = eccLevel;
            return this;
        }

        public QRCodePrinter SetScale(QRCodeScale scale)
        {
            this.scale = scale;
            return this;
        }

        public QRCodePrinter SetGraphicAreaFillFactor(float graphicAreaFillFactor)
        {
            this.graphicAreaFillFactor = graphicAreaFillFactor;
            return this;
        }

        public QRCodePrinter SetPrintMode(bool printAsString)
        {
            this.printAsString = printAsString;
            return this;
        }

        public QRCodePrinter SetPrinter(PrinterDriver printer)
        {
            this.printer = printer;
            return this;
        }

        public void Print(byte[] data)
        {
            // Empty data prints nothing.
            if (data.IsEmpty())
                return;

            if (printAsString)
                PrintAsString(data);
            else
                PrintAsImage(data);
        }

        private void PrintAsString(byte[] data)
        {
            // Text mode decodes the data as UTF-8 and wraps it to the normal font width.
            var qrData = Encoding.UTF8.GetString(data).WrapSmartTo(billTextWidth, "\n");

            foreach (var qrPart in qrData.Split('\n'))
            {
                printer.PrintNormalString(qrPart);
            }
        }

        private void PrintAsImage(byte[] data)
        {
            // With a graphic width of 48, the area is 384 dot columns, and each row's BitArray of
            // that many bits packs back into 48 bytes.
            int area = 8 * billWidth;

            QRCodeScale scaleStrategy = scale;

            // With Auto, the scale is the one QRCodeHelper returns for the code's resolution
            // within the fill area; 384 columns with factor 0.5 leave 192. A result below 1 is
            // raised to 1.
            if (scaleStrategy == QRCodeScale.Auto)
            {
                int fillArea = (int)(area * graphicAreaFillFactor);

                int optimalScale = QRCodeHelper.GetOptimalScaleToFit(QRCodeHelper.GetQRResolutionDescription(data, eccLevel), fillArea);

                if (optimalScale < 1)
                    optimalScale = 1;

                scaleStrategy = QRCodeScale.GetByCode(optimalScale);
            }

            // Printers with their own QR command get the raw data, the ECC level and the chosen
            // scale.
            if (printer.HasNativeQRCodeSupport)
            {
                printer.PrintQRCode(data, eccLevel, scaleStrategy);
            }
            else
            {
                var qrCodeEncoder = new QRCodeEncoder
                {
                    QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                    QRCodeErrorCorrect = eccLevel.Code.Parse<QRCodeEncoder.ERROR_CORRECTION>(),
                    QRCodeScale = scaleStrategy.Value
                };

                Image qrCode = qrCodeEncoder.Encode(Encoding.UTF8.GetString(data));

                // Foreground pixels become set bits and background pixels clear bits; a pixel of
                // any other color leaves its bit clear.
                int emptyOnColor = qrCodeEncoder.QRCodeForegroundColor.ToArgb();
                int nonEmptyOnColor = qrCodeEncoder.QRCodeBackgroundColor.ToArgb();

                // Five dot rows of feed go above the picture, and five more after it.
                printer.FeedNDotRows(5);

                var graphicImage = new Graphic();

                // Centers the code: 384 columns and a 200-pixel-wide image give an offset of 91.
                // An image wider than the area starts at column 0, and its rows take the image's
                // width.
                int xOffset = (area - qrCode.Width) / 2 - 1;
                if (xOffset < 0)
                    xOffset = 0;
                int graphicPixelColumnCountToUse = area;

                if (qrCode.Width > area)
                {
                    xOffset = 0;
                    graphicPixelColumnCountToUse = qrCode.Width;
                }

                for (int y = 0; y < qrCode.Height; y++)
                {
                    var bits = new BitArray(graphicPixelColumnCountToUse);

                    for (int x = 0; x < qrCode.Width; x++)
                    {
                        int curentOnColor = ((Bitmap)qrCode).GetPixel(x, y).ToArgb();

                        if (curentOnColor == emptyOnColor)
                            bits[x + xOffset] = true;
                        else if (curentOnColor == nonEmptyOnColor)
                            bits[x + xOffset] = false;
                    }

                    graphicImage.Load(bits.ToBytes());
                }

                // The bitmap is released before the assembled graphic is sent.
                qrCode.Dispose();
             
                printer.PrintGraphic(graphicImage);
                printer.FeedNDotRows(5);
            }
        }
    }
}
