/*
 * Z-report variant of the shift report: it supplies the Z titles and a typed SetData that returns
 * the printer itself for chaining.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX {
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

        public sealed class ZReportPrinter : AbstractZXReportPrinter {
            protected override string ReportTitle {
                get { return "Z-ОТЧЕТ"; }
            }

            protected override string MainBlockTitle {
                get { return "ОТЧЕТ С ГАШЕНИЕМ"; }
            }

            public ZReportPrinter(DeviceContext deviceContext) : base(deviceContext) { }

            /// <summary>
            /// Hides the base SetData so only Z-report data can be assigned and the typed printer
            /// is returned.
            /// </summary>
            public new ZReportPrinter SetData(OFDZReportData reportData) {
                this.ReportData = reportData;

                return this;
            }
        }
    }
