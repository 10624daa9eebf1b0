/*
 * Prints the sections report from Z/X report data: a header, then each section with a count and
 * amount line per operation type, then section totals, a discount and markup breakdown, and
 * overall totals. SetData must be called before printing, because the base assertion rejects a
 * null ReportData. Each per-operation block walks OperationType.Values in the same order, so rows
 * line up across sections, modifiers and totals. A modifier type absent from the data is replaced
 * by an empty ModificatorView of that type, so its block still prints.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX
{
    public sealed class SectionsReportPrinter : AbstractEmbeddableZXReportDataBasedPrinter
    {
        protected override string ReportTitle
        {
            get { return "ОТЧЕТ ПО СЕКЦИЯМ"; }
        }

        #region Constructors

        public SectionsReportPrinter(Contexts.DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #endregion

        /// <summary>
        /// Returns this so the data can be set in the same expression that creates the printer.
        /// </summary>
        public SectionsReportPrinter SetData(OFDZXReportData reportData)
        {
            ReportData = reportData;

            return this;
        }

        protected override void ProcessCommonDocumentBody()
        {
            #region Duty

            // The empty lambda leaves the prepared header unchanged; PRINT_HEADER then prints
            // either the full header or just the framed title, depending on Embedded.
            PRINT_HEADER(x => { });

            #endregion

            // Raw sections operations information
            SectionView[] reportDataSections = ReportData.Sections;
            // An empty Sections array prints no section blocks, and the output goes straight to
            // the totals.
            foreach (SectionView sectionData in reportDataSections)
            {
                // Print section title block
                PRINT_WRAPED(NORMAL_TEXT, FORMAT("{0} '{1}'", LOCALIZE("СЕКЦИЯ"), sectionData.Name), ALIGNED_CENTER);

                // Iterates through all operation types
                foreach (OperationType operationType in OperationType.Values)
                {
                    // Print raw operations information
                    PRINT_OPERATION_TYPE_INFO_BLOCK(operationType,
                                                   sectionData.GetCount(operationType),
                                                   sectionData.GetAmount(operationType));
                }

                // Print separator belongs to only previous data presence
                if (sectionData != reportDataSections.Last())
                {
                    // A dash separator appears only between sections; after the last one, the '='
                    // separator below takes its place.
                    PRINT_SEPARATOR_BLOCK('-', 19);
                }
            }

            // Sections total
            PRINT_SEPARATOR_BLOCK('=', 19);

            // The totals show amounts only; the per-section counts are not summed here.
            PRINT(NORMAL_TEXT, LOCALIZE("ИТОГ ПО СЕКЦИЯМ"), ALIGNED_LEFT);

            SectionView sectionsTotal = ReportData.SectionsTotal;
            foreach (OperationType operationType in OperationType.Values)
            {
                PRINT_VALUE_BLOCK(PLURAL_DESCRIPTION_OF(operationType), sectionsTotal.GetAmount(operationType));
            }

            // Modifiers (discounts & markups)
            foreach (ModifierType modifierType in ModifierType.Values)
            {
                // Every modifier block opens with its own separator, so the first one is also set
                // apart from the section totals.
                PRINT_SEPARATOR_BLOCK('-', 19);

                PRINT(NORMAL_TEXT, LOCALIZE(PLURAL_DESCRIPTION_OF(modifierType)), ALIGNED_LEFT);

                ModificatorView modificator = ReportData.Modificators
                                                        .SingleOrDefault(x => x.Type == modifierType.Name)
                                              ?? new ModificatorView
                                                     {
                                                         Type = modifierType.Name
                                                     };

                // Iterates through all operation types
                foreach (OperationType operationType in OperationType.Values)
                {
                    // Print raw operations information
                    PRINT_OPERATION_TYPE_INFO_BLOCK(operationType,
                                                   modificator.GetCount(operationType),
                                                   modificator.GetAmount(operationType));
                }
            }

            // TotalResult
            PRINT_SEPARATOR_BLOCK('=', 19);

            PRINT(NORMAL_TEXT, LOCALIZE("ВСЕГО"), ALIGNED_LEFT);

            // The grand total comes from TotalResult as supplied by the data, not from adding up
            // the figures printed above.
            TotalResultView totalResult = ReportData.TotalResult;
            foreach (OperationType operationType in OperationType.Values)
            {
                PRINT_VALUE_BLOCK(PLURAL_DESCRIPTION_OF(operationType), totalResult.GetAmount(operationType));
            }
        }

        #region Auxiliaries

        /// <summary>
        /// Count is zero-padded to four digits and the amount given two decimals, e.g. count 1 and
        /// amount 1000000 print "0001 &lt;operation&gt;" on the left and "1000000.00" on the right;
        /// counts over 9999 print in full.
        /// </summary>
        void PRINT_OPERATION_TYPE_INFO_BLOCK(OperationType operationType, long operationsCount, decimal operationsAmount)
        {
            // [0001 ОПЕРАЦИЯ] [1000000.00]
            PRINT(NORMAL_TEXT, x => x.LEFT(FORMAT("{0:0000}", operationsCount) + " " + LOCALIZE(PLURAL_DESCRIPTION_OF(operationType)))
                                     .RIGHT(FORMAT("{0:0.00}", operationsAmount)));
        }

        #endregion
    }
}
