using System;
using System.Globalization;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using ZXing.QrCode.Internal;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers
{
    /// <summary>
    /// Данные QR-кода чека (ссылка на чек у ОФД, в байтах UTF-8) и размер его изображения
    /// </summary>
    public static class QRCodeHelper
    {
        public static byte[] GenerateQRCode(string ofdUrl, string documentNumber, string rnm, decimal amount, DateTimeOffset dateTime)
        {
            return Encoding.UTF8.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0}?i={1}&f={2}&s={3:0.00}&t={4:yyyyMMddTHHmmss}",
                ofdUrl, documentNumber, rnm, amount, dateTime));
        }

        /// <summary>
        /// Число модулей на сторону QR-кода для данных
        /// </summary>
        public static int GetQRResolutionDescription(byte[] data, QRCodeECCLevel eccLevel)
        {
            return ZXing.QrCode.Internal.Encoder.encode(Encoding.UTF8.GetString(data), ErrorCorrectionLevel.forBits(Array.IndexOf(new[] { "M", "L", "H", "Q" }, eccLevel.Code))).Matrix.Width;
        }

        /// <summary>
        /// Наибольший масштаб, при котором QR-код помещается в область (в точках)
        /// </summary>
        public static int GetOptimalScaleToFit(int resolution, int area)
        {
            return area / resolution;
        }
    }
}
