/*
 * Renders barcode rows as an inline PNG image embedded as base64 in a centered `img` tag. Rows
 * with no usable barcode become a localized text placeholder instead. QR-format barcodes are drawn
 * by the QR renderer's generator. Other formats are drawn by the barcode library's encoder. Any
 * failure is logged together with the barcode data and turns into the same placeholder, so one bad
 * barcode never stops the receipt from rendering.
 */
using System;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System.Drawing;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using MessagingToolkit.Barcode;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public class BaseBarCodeRowRenderer : AbstractBillContentRowRenderer<BarCodeRow>
    {
        /// <summary>
        /// `{0}` receives the base64 PNG bytes. The `data:image/png` prefix must match the PNG
        /// format written by `BitmapToBase64String`.
        /// </summary>
        private const string ImageHtml = "<br /><center><img src=\"data:image/png;base64,{0}\" /></center>";

        protected override string RenderInternal(BarCodeRow billContentRow)
        {
            return RenderBarCode(billContentRow.Text, billContentRow.BarCodeType, billContentRow.Language);
        }
        
        /// <summary>
        /// The result is always an HTML string. An `UNKNOWN` format or empty text gives the
        /// placeholder, and so does any exception thrown while encoding.
        /// </summary>
        public static string RenderBarCode(string text, BarcodeFormat barType, string language)
        {
            try
            {
                // `UNKNOWN` is what `ParseBarcodeFormat` returns for an unrecognised type, so such
                // rows skip encoding entirely.
                if (barType == BarcodeFormat.UNKNOWN) return BarCodeEmptyHTML(language);

                if (text.IsNotEmpty())
                {
                    using (Image barCodeImage = GenerateBarCode(text, barType))
                        return ImageHtml.FillWith(barCodeImage.BitmapToBase64String());
                }
                return BarCodeEmptyHTML(language);
            }
            catch (Exception ex)
            {
                Log.Error("При отображении штрих-кода возникла ошибка: {0}. Данные штрих-кода: {1}".FillWith(ex.ToString(), text));
                return BarCodeEmptyHTML(language);
            }
        }

        private static Image GenerateBarCode(string text, BarcodeFormat format)
        {
            if (format == BarcodeFormat.QR_CODE)
                return BaseQrCodeRowRenderer.GenerateQrCode(text);
            else
            {
                BarcodeEncoder barcodeEncoder = new BarcodeEncoder();
                barcodeEncoder.IncludeLabel = true;
                // The text is encoded as UTF-8 so that non-ASCII characters in the data reach the
                // encoder as bytes.
                barcodeEncoder.EncodingOptions.Add(EncodeOptions.CHARACTER_SET, "UTF-8");
                Image drawingImage = barcodeEncoder.Encode(format, text);
                return drawingImage;
            }
        }

        /// <summary>
        /// Produces, for example, `&lt;div class="barCode"&gt;&lt;div
        /// class="barCodeData"&gt;TEXT&lt;/div&gt;&lt;/div&gt;`, where `TEXT` is the localized
        /// caption.
        /// </summary>
        private static string BarCodeEmptyHTML(string language)
        {
            string dataString = "Штрих-код".Localize(language);
            string barCodeStyle = ((string)dataString).WrapHTMLIntoContainer("div", "barCodeData").WrapHTMLIntoContainer("div", "barCode");
            return barCodeStyle;
        }
    }
}
