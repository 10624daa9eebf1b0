/*
 * Entry point that turns one receipt's details into HTML. It first validates the language, then
 * parses the stored text into rows and wraps over-long string rows. Finally it renders all rows
 * through the registered renderers inside the configured container.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public class BillContentHTMLConverter {
        private readonly BillContentRendererFactoryManager rendererFactory;
        private readonly string defaultRowContainer;

        public BillContentHTMLConverter(BillContentRendererFactoryManager rendererFactory, string defaultRowContainer) {
            this.rendererFactory = rendererFactory;
            this.defaultRowContainer = defaultRowContainer;
        }

        public string ConvertBillContentToHTML(FiscalItemBillDetails fiscalItemContext) {
            if (fiscalItemContext.IsEmpty()) 
                return string.Empty;

            // The language is checked before the empty-content message so that message is
            // localized with an allowed or empty language. An empty language is cleared silently,
            // without logging.
            if (!fiscalItemContext.DocumentLanguage.IsLanguageAllowed()) {
                if (fiscalItemContext.DocumentLanguage.IsNotEmpty()) {
                    Log.Error( "Ошибка конфигурирования системы язык " + fiscalItemContext.DocumentLanguage + " не поддерживается в системе" );
                }
                fiscalItemContext.DocumentLanguage = string.Empty;
            }

            if (fiscalItemContext.BillContent.IsEmpty())
                return "Чек платежа пуст".Localize( fiscalItemContext.DocumentLanguage );

            BillContentRowRenderer gRenderRows = new BillContentRowRenderer( rendererFactory );
            // Parsing must come before normalisation, because the wrap width is derived from the
            // parsed string rows.
            BillContentParsedData parsedData = BillContentParser.Parse( fiscalItemContext ).NormalizeStringRows();
            return new BillContentRenderer( gRenderRows ).Render( parsedData, defaultRowContainer );
        }
    }
}
