/*
 * Checks that bill text plus per-line style metadata becomes HTML through a converter built from
 * one renderer per row type. The QR and barcode images in that HTML are decoded back with ZXing to
 * prove what they hold. The tests also cover consumer OFD URL lookup, language validation, unknown
 * OFD codes, and the refusal of a second renderer for the same row type. Every test builds its own
 * converter, so no state is shared between them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.FSCCommons.Classes.Configuration.Settings.Providers;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;
using Xunit;
using ZXing;

namespace Domain.Tests
{
    public class FSCCommonsTests
    {
        private const string QrData = "http://127.0.0.1/consumer?i=42&f=010101&s=1500.00";

        /// <summary>
        /// Registers one renderer for each row type the tests produce. Both tags are "div", which
        /// is why the bill as a whole and each text row come out as div elements.
        /// </summary>
        private static BillContentHTMLConverter Converter()
        {
            var renderers = new BillContentRendererFactoryManager();
            renderers.Add<StringRow>(new BaseStringRowRenderer("div"));
            renderers.Add<LineRow>(new BaseLineRowRenderer());
            renderers.Add<BrRow>(new BaseBrRowRenderer());
            renderers.Add<QrCodeRow>(new BaseQrCodeRowRenderer());
            renderers.Add<BarCodeRow>(new BaseBarCodeRowRenderer());
            return new BillContentHTMLConverter(renderers, "div");
        }

        /// <summary>
        /// The QR row's payload is QrData as UTF-8, and the fourth argument is what replaces the
        /// [OFD_DN] placeholder, as "ФД   123456" in the first test shows. Only content, metadata
        /// and language vary between tests.
        /// </summary>
        private static FiscalItemBillDetails Bill(string content, string metadata, string language)
        {
            return new FiscalItemBillDetails(content, metadata, Encoding.UTF8.GetBytes(QrData), "123456", "42", true, false, OFDType.KTC, language);
        }

        /// <summary>
        /// Finds every base64 PNG data URI in document order and reads each image with ZXing. Each
        /// image gives its text, or null when no code is recognised, so the result lines up
        /// one-to-one with the images.
        /// </summary>
        private static string[] DecodeImages(string html)
        {
            var reader = new BarcodeReader();
            return Regex.Matches(html, "data:image/png;base64,([^\"]+)").Cast<Match>().Select(m =>
            {
                using (var bitmap = new Bitmap(new MemoryStream(Convert.FromBase64String(m.Groups[1].Value))))
                {
                    var result = reader.Decode(bitmap);
                    return result == null ? null : result.Text;
                }
            }).ToArray();
        }

        [Fact]
        public void BillContentBecomesHtmlOfTextLinesBreaksAndCodeImages()
        {
            // Lines may end in \r\n or \n. Each line pairs with the metadata line at the same
            // position, so eight content lines take eight styles. [LINE], [BR] and [QR_CODE] are
            // markers, not text.
            string content = "РНМ 010101 ИИН 123456789012\r\nФД [OFD_DN]\nИТОГО: 1500\n[LINE]\nСпасибо за покупку, приходите к нам снова!\n[BR]\n[QR_CODE]\n4607001234567";
            string metadata = "NORMAL\nBOLD\nTOTAL\nNORMAL\nNORMAL\nNORMAL\nQRCODE\nBARCODE:CODE128";

            string html = Converter().ConvertBillContentToHTML(Bill(content, metadata, "ru"));
            // Decoding entities and turning no-break spaces into plain ones lets the Cyrillic and
            // padded text be compared literally. The structural checks run on the raw html
            // instead.
            string text = WebUtility.HtmlDecode(html).Replace('\u00A0', ' ');

            Assert.StartsWith("<div class=\"bill\"><div class=\"font normal\">", html);
            Assert.Contains("<div class=\"font bold\">ФД   123456</div>", text);
            Assert.Contains("<div class=\"font total\">ИТОГО: 1500</div><hr class=\"hrLine\"/>", text);
            // The long row is wrapped at the width of the ИИН row.
            Assert.Contains("<br/>", html);
            Assert.Contains("приходи<br/>те", text);
            Assert.Contains("<br /><br /><center><img src=\"data:image/png;base64,", html);
            Assert.EndsWith("\" /></center></div>", html);
            // The QR image must hold QrData and the CODE128 image the last content line, in that
            // order.
            Assert.Equal(new[] { QrData, "4607001234567" }, DecodeImages(html));
        }

        [Fact]
        public void ConsumerOFDUrlComesFromTheConfigurationElseTheDefault()
        {
            var provider = new OFDUrlProvider();

            Assert.Equal("http://127.0.0.1:8080/consumer/", provider.GetValue(OFDType.KTC));
            Assert.Equal("https://consumer.oofd.kz/", provider.GetValue(OFDType.GetByCode("TTC")));
        }

        [Fact]
        public void UnsupportedLanguagesAndUnknownCodesTakeTheirErrorPaths()
        {
            Assert.Throws<NotSupportedException>(() => DocumentLanguageHelper.AssertIsValid("xx"));
            Assert.Null(OFDType.GetByCode("NO_SUCH_OFD"));

            // An unsupported language is dropped and the bill is still rendered; an unknown
            // barcode type gives its placeholder.
            string html = WebUtility.HtmlDecode(Converter().ConvertBillContentToHTML(Bill("Чек\n12345", "NORMAL\nBARCODE:NO_SUCH_TYPE", "xx")));
            // The whole output is compared, so the barcode row must yield only the placeholder div
            // and no image.
            Assert.Equal("<div class=\"bill\"><div class=\"font normal\">Чек</div><div class=\"barCode\"><div class=\"barCodeData\">Штрих-код</div></div></div>", html);

            var renderers = new BillContentRendererFactoryManager();
            renderers.Add<LineRow>(new BaseLineRowRenderer());
            // Registering a second renderer for a row type already in the manager throws instead
            // of replacing the first.
            Assert.Throws<ArgumentException>(() => renderers.Add<LineRow>(new BaseLineRowRenderer()));
        }
    }
}
