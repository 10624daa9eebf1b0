/*
 * Prints the sections report. The base Print calls PrintInternal, which prints an optional header
 * and then the main body. The body prints each section in ReportData, then the sections total,
 * then one block per modifier type, and finally the grand total, all through PrintOperations. The
 * header flag is false until the chained SetPrintHeader sets it before Print.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports.Base;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using System.Linq;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports
{
    /// <summary>
    /// Класс печати отчета по секциям.
    /// </summary>
    public class SectionsReportPrinter : AbstractZXReportBasedPrinter
    {
        #region Поля

        /// <summary>
        /// Указатель на то, что необходимо печатать заголовок чека.
        /// </summary>
        private bool shouldPrintHeader;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SectionsReportPrinter" />.
        /// </summary>
        /// <param name="context">Контекст драйвера устройства.</param>
        public SectionsReportPrinter(DeviceContext context)
            : base(context)
        {
        }

        #endregion

        #region Методы

        /// <summary>
        /// Устанавливает указатель на то, что необходимо печатать заголовок чека.
        /// </summary>
        /// <param name="value">Указатель на то, что необходимо печатать заголовок чека.</param>
        /// <returns>Экземпляр текущего класса.</returns>
        public SectionsReportPrinter SetPrintHeader(bool value)
        {
            shouldPrintHeader = value;
            return this;
        }

        /// <summary>
        /// Печатает отчет по секциям.
        /// </summary>
        protected override void PrintInternal()
        {
            // The header is skipped unless SetPrintHeader(true) was called, and the offline marker
            // is appended only when IsSynchronizedWithOFD is false.
            if (shouldPrintHeader)
                PrintHeader(Localize("ОТЧЕТ ПО СЕКЦИЯМ") + (ReportData.IsSynchronizedWithOFD ? "" : " " + Localize("(автономный)")));

            PrintMainBody();
        }

        /// <summary>
        /// Печатает основную часть чека.
        /// </summary>
        private void PrintMainBody()
        {
            // The sections are materialized once, so Last() in the loop compares against the same
            // instances being iterated.
            var sections = ReportData.Sections.ToList();

            foreach (var section in sections)
            {
                // The heading is wrapped to the normal-font width and split on the newlines that
                // WrapSmartTo inserts, so a long section name prints as several centered lines.
                foreach (var line in String.Format("{0} '{1}'", Localize("СЕКЦИЯ"), section.Name).WrapSmartTo(CurrentPrinter.NormalFontLineLength()).Split('\n'))
                {
                    string line1 = line;
                    PrintNormalString(x => x.Center(line1));
                }

                PrintOperations(section.SellCount, section.BuyCount, section.SellReturnCount, section.BuyReturnCount, section.SellAmount, section.BuyAmount, section.SellReturnAmount, section.BuyReturnAmount);

                // The reference comparison with the last section prints a '-' line between
                // sections and a '=' line after the final one, both 19 characters wide rather than
                // the full line.
                PrintSeparator((object)section != (object)sections.Last() ? '-' : '=', 19);
            }

            PrintNormalString(x => x.Left(Localize("ИТОГ ПО СЕКЦИЯМ")));
            // The totals use the amounts-only overload of PrintOperations, so no counts are
            // printed here.
            PrintOperations(ReportData.SectionsTotal.SellAmount, ReportData.SectionsTotal.BuyAmount, ReportData.SectionsTotal.SellReturnAmount, ReportData.SectionsTotal.BuyReturnAmount);

            foreach (var modifierType in ModifierType.Values)
            {
                var currentType = modifierType;
                // SingleOrDefault throws if two modificators share a type. A missing type gets a
                // view with only Type set, so every modifier type still prints a block.
                var modifier = ReportData.Modificators.SingleOrDefault(x => x.Type == currentType.Name) ?? new ModificatorView {Type = currentType.Name};

                PrintSeparator('-', 19);
                PrintNormalString(x => x.Left(Localize(GetPluralModifierTypeDescription(modifier.Type))));
                PrintOperations(modifier.SellCount, modifier.BuyCount, modifier.SellReturnCount, modifier.BuyReturnCount, modifier.SellAmount, modifier.BuyAmount, modifier.SellReturnAmount, modifier.BuyReturnAmount);
            }

            PrintSeparator('=', 19);
            PrintNormalString(x => x.Left(Localize("ВСЕГО")));
            PrintOperations(ReportData.TotalResult.SellAmount, ReportData.TotalResult.BuyAmount, ReportData.TotalResult.SellReturnAmount, ReportData.TotalResult.BuyReturnAmount);
        }

        #endregion
    }
}
