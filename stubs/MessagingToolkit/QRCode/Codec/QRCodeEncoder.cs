/*
 * Stand-in for the QR code encoder of the MessagingToolkit library (MessagingToolkit.QRCode.Codec):
 * a QR symbol of the given error correction drawn as a bitmap, QRCodeScale pixels per module, with
 * no quiet zone. The symbol is made by ZXing.Net, which picks the data mode itself.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace MessagingToolkit.QRCode.Codec
{
    public class QRCodeEncoder
    {
        /// <summary>
        /// Only BYTE exists here, while MessagingToolkit's encoder also offers NUMERIC and
        /// ALPHA_NUMERIC modes.
        /// </summary>
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public QRCodeEncoder()
        {
            QRCodeEncodeMode = ENCODE_MODE.BYTE;
            QRCodeErrorCorrect = ERROR_CORRECTION.M;
            QRCodeScale = 4;
            QRCodeForegroundColor = Color.Black;
            QRCodeBackgroundColor = Color.White;
        }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        public int QRCodeScale { get; set; }

        public Color QRCodeForegroundColor { get; set; }

        public Color QRCodeBackgroundColor { get; set; }

        public Bitmap Encode(string content)
        {
            return Encode(content, Encoding.UTF8);
        }

        public Bitmap Encode(string content, Encoding encoding)
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.ERROR_CORRECTION, ToLevel(QRCodeErrorCorrect) },
                { EncodeHintType.CHARACTER_SET, encoding.WebName },
                { EncodeHintType.MARGIN, 0 }
            };
            var matrix = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, 0, 0, hints);

            var bitmap = new Bitmap(matrix.Width * QRCodeScale, matrix.Height * QRCodeScale);
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    bitmap.SetPixel(x, y, matrix[x / QRCodeScale, y / QRCodeScale] ? QRCodeForegroundColor : QRCodeBackgroundColor);
                }
            }
            return bitmap;
        }

        private static ErrorCorrectionLevel ToLevel(ERROR_CORRECTION level)
        {
            switch (level)
            {
                case ERROR_CORRECTION.L: return ErrorCorrectionLevel.L;
                case ERROR_CORRECTION.Q: return ErrorCorrectionLevel.Q;
                case ERROR_CORRECTION.H: return ErrorCorrectionLevel.H;
                default: return ErrorCorrectionLevel.M;
            }
        }
    }
}
