/*
 * Renders a text row as HTML-escaped text inside a configurable container element, styled by the
 * row's string type. Box-drawing dashes become plain hyphens, and spaces become non-breaking
 * spaces so that the receipt's column alignment survives HTML whitespace collapsing.
 */
using System;
using System.Net;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public class BaseStringRowRenderer : AbstractBillContentRowRenderer<StringRow>
    {
        /// <summary>
        /// The element name used to wrap each row, for example `div`.
        /// </summary>
        public string HtmlRowContainer { get; set; }

        public BaseStringRowRenderer(string htmlRowContainer)
        {
            this.HtmlRowContainer = htmlRowContainer;
        }

        protected override string RenderInternal(StringRow billContentRow)
        {
            // The order matters. The text is HTML-encoded before spaces become `&nbsp;`; doing it
            // the other way round would turn the ampersand into `&amp;nbsp;`. The `<br/>` breaks
            // the normalizer put into long rows stay HTML.
            string encodedText = BillContentRendererHelper.ReplaceSymbolWith(
                WebUtility.HtmlEncode(BillContentRendererHelper.ReplaceSymbolWith(billContentRow.Text, "─", "-")).ReplaceSymbolWith(WebUtility.HtmlEncode("<br/>"), "<br/>"),
                " ", "&nbsp;");
            // With container `div` and a type code `ABC`, the text `a b` becomes `<div class="font
            // abc">a&nbsp;b</div>`.
            return encodedText.WrapHTMLIntoContainer(this.HtmlRowContainer, "font", billContentRow.StringType.Code.ToLower());
        }
    }
}
