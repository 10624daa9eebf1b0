/*
 * Renders every parsed row in list order through the row renderer, concatenates the HTML and wraps
 * it in the given container, passing "bill" along. An empty row list returns an empty string
 * without any container.
 */
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders {
    public class BillContentRenderer {
        private readonly BillContentRowRenderer renderer;

        public BillContentRenderer(BillContentRowRenderer renderer) {
            this.renderer = renderer;
        }

        public string Render(BillContentParsedData parsedData, string htmlRowContainer) {
            if (parsedData.Data.IsEmpty())
                return string.Empty;

            var sb = new StringBuilder();

            foreach (var row in parsedData.Data) {
                var renderRow = renderer.Render( row );
                sb.Append( renderRow );
            }
            return HTMLHelper.WrapHTMLIntoContainer( sb.ToString(), htmlRowContainer, new[] {"bill"} );
        }
    }
}
