using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.brasalor.Commons.Logging;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing
{
    /// <summary>
    /// Абстрактный класс печати чека.
    /// </summary>
    public abstract class AbstractBillPrinter
    {
        #region Свойства

        /// <summary>
        /// Контекст драйвера устройства.
        /// </summary>
        protected DeviceContext Context { get; private set; }

        /// <summary>
        /// Драйвер текущего печатающего устройства.
        /// </summary>
        protected PrinterDriver CurrentPrinter { get; private set; }

        /// <summary>
        /// Указатель на то, что необходимо безопасно завершить печать (без выбрасывания исключения).
        /// </summary>
        protected bool PrintSafely { get; private set; }

        /// <summary>
        /// Указатель на то, что после печати необходимо обрезать бумагу.
        /// </summary>
        protected bool CutOnEnd { get; private set; }

        /// <summary>
        /// Указатель на то, что необходимо печатать дубликат чека.
        /// </summary>
        protected bool Duplicate { get; private set; }

        /// <summary>
        /// Длина строки (в символах) с шрифтом обычной высоты и ширины.
        /// </summary>
        protected int NormalFontLineLength { get { return CurrentPrinter.NormalFontLineLength(); } }

        /// <summary>
        /// Длина строки (в символах) с шрифтом обычной высоты и двойной ширины.
        /// </summary>
        protected int TotalFontLineLength { get { return CurrentPrinter.TotalFontLineLength(); } }

        /// <summary>
        /// Длина строки (в символах) с жирным шрифтом обычной высоты и ширины.
        /// </summary>
        protected int BoldFontLineLength { get { return CurrentPrinter.BoldFontLineLength(); } }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AbstractBillPrinter" />.
        /// </summary>
        /// <param name="context">Контекст драйвера устройства.</param>
        protected AbstractBillPrinter(DeviceContext context)
        {
            // Defaults: cut paper at the end, let print errors propagate, no duplicate marks. The
            // setters below change them fluently.
            Context = context;
            // Taken from the context once; SetPrinter can later redirect output to another printer
            // driver.
            CurrentPrinter = Context.Printer;
            PrintSafely = false;
            CutOnEnd = true;
            Duplicate = false;
        }

        #endregion

        #region Методы

        /// <summary>
        /// Печатает содержимое чека.
        /// </summary>
        protected abstract void PrintInternal();

        /// <summary>
        /// Устанавливает драйвер текущего печатающего устройства.
        /// </summary>
        /// <param name="printer">Драйвер текущего печатающего устройства.</param>
        /// <returns>Экземпляр текущего класса.</returns>
        public AbstractBillPrinter SetPrinter(PrinterDriver printer)
        {
            CurrentPrinter = printer;
            return this;
        }

        /// <summary>
        /// Устанавливает указатель на то, что после печати необходимо обрезать бумагу.
        /// </summary>
        /// <param name="value">Указатель на то, что после печати необходимо обрезать бумагу.</param>
        /// <returns>Экземпляр текущего класса.</returns>
        public AbstractBillPrinter SetCutOnEnd(bool value)
        {
            CutOnEnd = value;
            return this;
        }

        /// <summary>
        /// Устанавливает указатель на то, что необходимо безопасно завершить печать (без выбрасывания исключения).
        /// </summary>
        /// <param name="value">Указатель на то, что необходимо безопасно завершить печать (без выбрасывания исключения).</param>
        /// <returns>Экземпляр текущего класса.</returns>
        public AbstractBillPrinter SetPrintSafely(bool value)
        {
            PrintSafely = value;
            return this;
        }

        /// <summary>
        /// Устанавливает указатель на то, что необходимо печатать дубликат чека.
        /// </summary>
        /// <param name="value">Указатель на то, что необходимо печатать дубликат чека.</param>
        /// <returns>Экземпляр текущего класса.</returns>
        public AbstractBillPrinter SetDuplicate(bool value)
        {
            Duplicate = value;
            return this;
        }

        /// <summary>
        /// Печатает чек.
        /// </summary>
        public void Print()
        {
            try
            {
                // A duplicate is framed by the same marker block above and below the body, so a
                // torn-off fragment from either end still shows it is a copy.
                if (Duplicate)
                {
                    // Печатаем дубликат чека, если нужно.
                    PrintDuplicateText();
                    PrintInternal();
                    PrintDuplicateText();
                }
                else
                {
                    PrintInternal();
                }

                // Обрезаем бумагу, если нужно.
                if (CutOnEnd)
                    CutPaper();
            }
            catch (Exception exception)
            {
                // Without PrintSafely the original exception is rethrown with its stack intact and
                // no cut is made.
                if (!PrintSafely)
                    throw;

                // Failure note path: log, print a centred "Отказ печати" line, let subclasses add
                // detail, then cut. It runs after a partial print, so the note follows whatever
                // was already printed.
                try
                {
                    // Если нужно, то безопасно завершаем печать, не вызывая исключение.
                    Log.Error("При печати чека '{0}' возникла ошибка, тем не менее операция будет завершена: \n{1}", GetType().Name, exception);
                    PrintNormalString(x => x.Placeholder('*').Center(" Отказ печати "));
                    PrintAdditionalExceptionContext(exception);
                    // The cut here ignores the CutOnEnd flag; CutPaper still obeys the driver's
                    // CutOnEnd setting.
                    CutPaper();
                }
                catch (Exception ex)
                {
                    // Errors while printing the note are only logged, so PrintSafely always ends
                    // without an exception.
                    Log.Error("Не удалось напечатать сообщение об ошибке: \n" + ex);
                }
            }
        }

        /// <summary>
        /// Печатает дополнительную информацию в случае возникновения исключения.
        /// </summary>
        /// <param name="exception">Исключение, которое произошло при печати и которое нужно напечатать.</param>
        protected virtual void PrintAdditionalExceptionContext(Exception exception)
        {
        }

        /// <summary>
        /// Печатает разделительную линию указанным символом.
        /// </summary>
        /// <param name="symbol">Символ, которым будет напечатана разделительная линия.</param>
        /// <param name="width">Ширина разделительной линии.</param>
        protected void PrintSeparator(char symbol, int? width = null)
        {
            // Without a width the line fills the normal font line length, e.g. 48 characters when
            // the printer reports 48.
            PrintNormalString(x => x.Left(new string(symbol, width ?? NormalFontLineLength)));
        }

        /// <summary>
        /// Вызывает печать строки обычным шрифтом.
        /// </summary>
        /// <param name="textAligningAction">Действие для выравнивания строки.</param>
        protected void PrintNormalString(Action<AlignableString> textAligningAction)
        {
            CurrentPrinter.PrintNormalString(textAligningAction);
        }

        /// <summary>
        /// Вызывает печать строки шрифтом двойной ширины.
        /// </summary>
        /// <param name="textAligningAction">Действие для выравнивания строки.</param>
        protected void PrintTotalString(Action<AlignableString> textAligningAction)
        {
            CurrentPrinter.PrintTotalString(textAligningAction);
        }

        /// <summary>
        /// Вызывает печать строки полужирным шрифтом.
        /// </summary>
        /// <param name="textAligningAction">Действие для выравнивания строки.</param>
        protected void PrintBoldString(Action<AlignableString> textAligningAction)
        {
            CurrentPrinter.PrintBoldString(textAligningAction);
        }

        /// <summary>
        /// Обрезает фискальный чек, если это требуется в настройках драйвера.
        /// </summary>
        protected void CutPaper()
        {
            // The driver setting decides the cut: 0 none, 1 partial, 2 full. Any other value
            // leaves the paper uncut.
            switch (Context.Settings["CutOnEnd"])
            {
                case 0:
                    break;
                case 1:
                    CurrentPrinter.PerformSafeKnifeCut(PrinterCutMode.Partial);
                    break;
                case 2:
                    CurrentPrinter.PerformSafeKnifeCut(PrinterCutMode.Full);
                    break;
            }
        }

        /// <summary>
        /// Печатает клише по таблице настроек устройства, если это разрешено в настройках драйвера.
        /// </summary>
        protected void PrintCliche()
        {
            if (Context.Settings["ClicheEnabled"] == 0)
                return;

            var billTextsTable = Context.TablesManager.Get<BillTextsTable>();
            // The last six rows of the bill texts table are the header. With 10 rows, rows 5
            // through 10 are printed.
            PrintBillTexts(billTextsTable.Skip(billTextsTable.RowCount - 6));
        }

        /// <summary>
        /// Печатает рекламу по таблице настроек устройства, если это разрешено в настройках драйвера.
        /// </summary>
        protected void PrintAdvertising()
        {
            if (Context.Settings["AdvertasingEnabled"] == 0)
                return;

            var billTextsTable = Context.TablesManager.Get<BillTextsTable>();
            // All rows except the last six are advertising. With 10 rows, the first four are
            // printed. With six or fewer rows nothing is printed.
            PrintBillTexts(billTextsTable.Take(billTextsTable.RowCount - 6));
        }

        /// <summary>
        /// Возвращает локализованный текст.
        /// </summary>
        /// <param name="text">Исходная строка с текстом.</param>
        /// <returns>Локализованный текст.</returns>
        protected virtual string Localize(string text)
        {
            return text;
        }

        /// <summary>
        /// Печатает текст чека.
        /// </summary>
        /// <param name="billText">Текст чека.</param>
        private void PrintBillTexts(System.Collections.Generic.IEnumerable<BillText> billText)
        {
            // Rows are printed by their Number, not table order, and empty values are skipped, so
            // blank rows leave no blank lines.
            var lines = billText.OrderBy(x => x.Number).Select(x => x.Value).Where(x => x.IsNotEmpty());

            foreach (var line in lines)
            {
                // Copied to a local so each lambda captures its own line, since in C# 4 the
                // foreach variable is shared across iterations.
                var line1 = line;
                PrintNormalString(x => x.Left(line1));
            }
        }

        /// <summary>
        /// Печатает признак дубликата чека.
        /// </summary>
        private void PrintDuplicateText()
        {
            PrintSeparator('*');
            // Goes through Localize, so a subclass can replace the marker text.
            PrintNormalString(x => x.Center(Localize("[ДУБЛИКАТ]")));
            PrintSeparator('*');
        }

        #endregion
    }
}
