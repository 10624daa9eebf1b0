/*
 * Renders QR-code rows as a centered inline base64 PNG. Empty data or a failed encoding gives a
 * localized placeholder in nested `qrCode`/`qrCodeData` divs. `GenerateQrCode` is public and
 * static because the barcode renderer reuses it for QR-format barcodes. Failures are logged with
 * the QR data and never propagate.
 */
using System;
using System.Text;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System.Drawing;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using MessagingToolkit.QRCode.Codec;
using com.aldalin.brasalor.Commons.Localization.Extensions;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public class BaseQrCodeRowRenderer : AbstractBillContentRowRenderer<QrCodeRow>
    {
        private const string ImageHtml = "<br /><center><img src=\"data:image/png;base64,{0}\" /></center>";

        protected override string RenderInternal(QrCodeRow billContentRow)
        {
            return RenderQrCode(billContentRow.Text, billContentRow.Language);
        }

        /// <summary>
        /// An `IndexOutOfRangeException` is caught first, and its log entry says the data is too
        /// long for a QR code. Every other exception is logged generically. Both paths return the
        /// placeholder.
        /// </summary>
        public static string RenderQrCode(string qrCode, string language)
        {
            try
            {
                if (qrCode.IsNotEmpty())
                {
                    using (Image image = GenerateQrCode(qrCode))
                    {
                        return ImageHtml.FillWith(image.BitmapToBase64String());
                    }
                }
                return QRCodeEmptyHTML(language);
            }
            catch (IndexOutOfRangeException ex)
            {
                Log.Error("При отображении штрих-кода возникла ошибка: {0}. Превышен максимальный размер длины строки. Данные QR-кода: {1}".FillWith(ex.ToString(), qrCode));
                return QRCodeEmptyHTML(language);
            }
            catch (Exception ex)
            {
                Log.Error("При отображении штрих-кода возникла ошибка: {0}. Данные QR-кода: {1}".FillWith(ex.ToString(), qrCode));
                return QRCodeEmptyHTML(language);
            }
        }

        /// <summary>
        /// Byte mode with UTF-8 lets arbitrary text, including Cyrillic, be encoded.
        /// Error-correction level Q is a fixed setting here. The caller owns the returned `Image`.
        /// </summary>
        public static Image GenerateQrCode(string text)
        {
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.Q;

            return qrCodeEncoder.Encode(text, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Produces `&lt;div class="qrCode"&gt;&lt;div
        /// class="qrCodeData"&gt;TEXT&lt;/div&gt;&lt;/div&gt;`, where `TEXT` is the localized
        /// caption.
        /// </summary>
        private static string QRCodeEmptyHTML(string language)
        {
            string dataString = "QR-Код".Localize(language);
            return dataString.WrapHTMLIntoContainer("div", "qrCodeData").WrapHTMLIntoContainer("div", "qrCode");
        }
    }
}
