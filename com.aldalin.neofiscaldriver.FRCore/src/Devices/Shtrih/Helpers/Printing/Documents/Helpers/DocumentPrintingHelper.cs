/*
 * Extension methods that let a document printer be set up fluently and then printed.
 * SetPrinterDriver and the SetProperties overloads change the printer and return it, so calls
 * chain. Each Print overload fills in properties through the matching SetProperties and only then
 * calls the printer's own Print, so the settings are in place before any output.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX;
using System;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Helpers
{

  public static class DocumentPrintingHelper
  {


    #region SET
    /// <summary>
    /// Stores the driver on the printer and returns the same instance so further Set calls can
    /// chain on it.
    /// </summary>
    public static T SetPrinterDriver<T>(this T source, PrinterDriver printerDriver) where T : AbstractDocumentContentPrinter
    {
      source.PrinterDriver = printerDriver;
      return source;
    }
    #endregion SET


    #region SET PROPERTIES
    /// <summary>
    /// Passes the printer's Properties object to the callback for in-place changes and returns the
    /// printer; a null callback throws NullReferenceException.
    /// </summary>
    public static T SetProperties<T>(this T source, Action<AbstractDocumentContentPrinter.ADCPProperties> action) where T : AbstractDocumentContentPrinter
    {
      action(source.Properties);
      return source;
    }


    public static T SetProperties<T>(this T source, Action<AbstractCommonBlockPrinter.ACBPProperties> action) where T : AbstractCommonBlockPrinter
    {
      // The cast binds Properties as declared on AbstractCommonBlockPrinter, so the callback gets
      // that class's properties type even if a subclass hides Properties with a new member.
      action(((AbstractCommonBlockPrinter)source).Properties);
      return source;
    }


    public static T SetProperties<T>(this T source, Action<AbstractDocumentPrinter.ADPProperties> action) where T : AbstractDocumentPrinter
    {
      // As above, the cast selects the Properties declared on AbstractDocumentPrinter.
      action(((AbstractDocumentPrinter)source).Properties);
      return source;
    }

    public static T SetProperties<T>(this T source, Action<AbstractEmbeddableZXReportDataBasedPrinter.AEZXRDBPProperties> action) where T : AbstractEmbeddableZXReportDataBasedPrinter
    {
      // As above, the cast selects the Properties declared on
      // AbstractEmbeddableZXReportDataBasedPrinter.
      action(((AbstractEmbeddableZXReportDataBasedPrinter)source).Properties);
      return source;
    }

    #endregion SET PROPERTIES


    #region PRINT
    public static void Print(this AbstractDocumentContentPrinter source, Action<AbstractDocumentContentPrinter.ADCPProperties> action)
    {
      // The explicit type argument picks the SetProperties overload whose callback type matches
      // this Print overload.
      SetProperties<AbstractDocumentContentPrinter>(source, action);
      // Printing comes after configuration, so the output reflects whatever the callback changed.
      source.Print();
    }


    public static void Print(this AbstractCommonBlockPrinter source, Action<AbstractCommonBlockPrinter.ACBPProperties> action)
    {
      SetProperties<AbstractCommonBlockPrinter>(source, action);
      source.Print();
    }

    public static void Print(this AbstractDocumentPrinter source, Action<AbstractDocumentPrinter.ADPProperties> action)
    {
      SetProperties<AbstractDocumentPrinter>(source, action);
      source.Print();
    }

    public static void Print(this AbstractEmbeddableZXReportDataBasedPrinter source, Action<AbstractEmbeddableZXReportDataBasedPrinter.AEZXRDBPProperties> action)
    {
      SetProperties<AbstractEmbeddableZXReportDataBasedPrinter>(source, action);
      source.Print();
    }
    #endregion PRINT

  }
}
