/*
 * Adds an embedded mode to data-based Z/X report printers, so the same report can print either as
 * a standalone document or inside another document. CreateProperties supplies an
 * AEZXRDBPProperties instance, InitializeProperties sets Embedded to false on it, and the typed
 * Properties getter casts back to that class. PRINT_HEADER reads the flag: a standalone report
 * gets the full base header, while an embedded one gets only its title framed by asterisk
 * separators.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX
{
    public abstract class AbstractEmbeddableZXReportDataBasedPrinter : AbstractZXReportDataBasedPrinter
    {
        protected AbstractEmbeddableZXReportDataBasedPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #region Properties

        public new AEZXRDBPProperties Properties
        {
            // The cast holds only while CreateProperties returns an AEZXRDBPProperties; a subclass
            // returning another properties type would make this getter throw InvalidCastException.
            get { return (AEZXRDBPProperties)base.Properties; }
        }

        protected override AbstractDocumentContentPrinter.ADCPProperties InitializeProperties()
        {
            AEZXRDBPProperties properties = (AEZXRDBPProperties)base.InitializeProperties();

            // By default
            properties.Embedded = false;

            return properties;
        }

        protected override AbstractDocumentContentPrinter.ADCPProperties CreateProperties()
        {
            return new AEZXRDBPProperties();
        }

        #endregion

        protected override void PRINT_HEADER(AbstractCommonBlockPrinter.HeaderDescription headerDescription)
        {
            #region Preconditions

            // Print header when it not embedded printAction
            if (!Properties.Embedded)
            {
                // In standalone mode the base header covers the whole header, so the early return
                // skips the reduced embedded header below.
                base.PRINT_HEADER(headerDescription);

                return;
            }

            #endregion

            // Print manually cause common one is absent
            PRINT_SEPARATOR_BLOCK('*', null);
            PRINT_TITLE_BLOCK(ReportTitle);
            PRINT_SEPARATOR_BLOCK('*', null);
        }

        #region AEZXRDBPProperties (Class)

        // Abstract Embeddable ZX Report Document Based Printer Properties
        public class AEZXRDBPProperties : AbstractDocumentPrinter.ADPProperties
        {
            #region public: Properties

            /// <summary>
            /// Starts as false from InitializeProperties, so a printer is standalone unless the
            /// flag is switched on before printing.
            /// </summary>
            public bool Embedded { get; set; }

            #endregion
        }

        #endregion
    }
}
