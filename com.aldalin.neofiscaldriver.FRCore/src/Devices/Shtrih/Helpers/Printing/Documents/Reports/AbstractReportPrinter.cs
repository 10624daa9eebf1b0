/*
 * Report printer that adds shift data from fiscal memory to the document header and has helpers
 * for common report lines. PREPARE_HEADER_DESCRIPTION extends the base header with the address and
 * the shift's number and times. The PRINT_HEADER override prints the base header and then a
 * centred shift-number line. The BLOCK helpers print one line each, either a centred title or a
 * label or count on the left with a formatted number on the right.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using System;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports
{

  public abstract class AbstractReportPrinter : AbstractDocumentPrinter
  {


    protected AbstractReportPrinter(DeviceContext deviceContext) : base(deviceContext) { }



    #region PREPARE
    /// <summary>
    /// The cast works only if the base returns a ReportHeaderDescription, which the
    /// CREATE_HEADER_DESCRIPTION override below produces; any other type throws
    /// InvalidCastException.
    /// </summary>
    protected override HeaderDescription PREPARE_HEADER_DESCRIPTION()
    {
      InfoDriverPart info = DeviceContext.FiscalMemory.Info;
      WorkSessionDriverPart workSession = DeviceContext.FiscalMemory.WorkSession;

      ReportHeaderDescription result = (ReportHeaderDescription)base.PREPARE_HEADER_DESCRIPTION();

      result.Address                       = info.Address;
      result.WorkSessionNumber             = (int)workSession.Number;
      result.WorkSessionOpeningDateTime    = workSession.OpeningDateTime;
      result.WorkSessionClosureDateTime    = workSession.ClosureDateTime;

      return result;
    }
    #endregion PREPARE


    #region PRINT
    protected override HeaderDescription CREATE_HEADER_DESCRIPTION()
    {
      return new ReportHeaderDescription();
    }


    /// <summary>
    /// Builds the header from fiscal memory first and runs the caller's callback after that, so the
    /// callback can overwrite any filled field, for example a shift number, before printing.
    /// </summary>
    protected void PRINT_HEADER(Action<ReportHeaderDescription> additionalPrepareAction)
    {

      ReportHeaderDescription headerDescription = (ReportHeaderDescription)PREPARE_HEADER_DESCRIPTION();

      additionalPrepareAction(headerDescription);

      PRINT_HEADER((HeaderDescription)headerDescription);
    }


    /// <summary>
    /// Base header output comes first, then the shift line; a header not of ReportHeaderDescription
    /// type throws on the cast.
    /// </summary>
    protected override void PRINT_HEADER(HeaderDescription headerDescription)
    {
      base.PRINT_HEADER(headerDescription);
      PRINT_WORKSESSION_INFO((ReportHeaderDescription)headerDescription);
    }


    /// <summary>
    /// Replaces the base requisites entirely, printing only a centred title when it is not empty
    /// and the document date when it is set.
    /// </summary>
    protected override void PRINT_DOCUMENT_REQUISITES(HeaderDescription headerDescription)
    {

      if (headerDescription.DocumentTitle.IsNotEmpty())
      {
        PRINT(NORMAL_TEXT, x => x.CENTER(headerDescription.DocumentTitle));
      }

      if (headerDescription.DocumentDateTime != null)
      {
        PRINT(NORMAL_TEXT, FORMAT(headerDescription.DocumentDateTime), ALIGNED_CENTER);
      }
    }


    /// <summary>
    /// Virtual so reports can add more shift details; when WorkSessionNumber is null the line is
    /// skipped.
    /// </summary>
    protected virtual void PRINT_WORKSESSION_INFO(ReportHeaderDescription headerDescription)
    {
      if (headerDescription.WorkSessionNumber != null)
      {
        PRINT(NORMAL_TEXT, FORMAT(LOCALIZE("СМЕНА №{0}"), headerDescription.WorkSessionNumber), ALIGNED_CENTER);
      }
    }


    #region BLOCK
    protected void PRINT_TITLE_BLOCK(string value)
    {
      PRINT_WRAPED(NORMAL_TEXT, LOCALIZE(value), ALIGNED_CENTER);
    }


    /// <summary>
    /// The 0000 pattern pads the count to at least four digits (7 prints as 0007, 12345 stays
    /// 12345) and 0.00 gives two decimals (12.5 prints as 12.50); a null value leaves its side
    /// empty.
    /// </summary>
    protected void PRINT_COUNT_AMOUNT_BLOCK(long? count, decimal? amount = null)
    {
      PRINT(NORMAL_TEXT, x => x.LEFT(count != null ? FORMAT("{0:0000}", count.Value) : EMPTY)
                               .RIGHT(amount != null ? FORMAT("{0:0.00}", amount.Value) : EMPTY));
    }


    protected void PRINT_VALUE_BLOCK(string title, decimal value)
    {
      PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE(title))
                               .RIGHT(FORMAT("{0:0.00}", value)));
    }


    /// <summary>
    /// The long overload pads with 0000 instead of printing two decimals, so which overload the
    /// argument type selects decides the format.
    /// </summary>
    protected void PRINT_VALUE_BLOCK(string title, long value)
    {
      PRINT(NORMAL_TEXT, x => x.LEFT(LOCALIZE(title))
                               .RIGHT(FORMAT("{0:0000}", value)));
    }
    #endregion BLOCK
    #endregion PRINT




    #region DESCRIPTIONS
    /// <summary>
    /// Header data for reports; all three shift fields are nullable, and a null number suppresses
    /// the shift line.
    /// </summary>
    protected class ReportHeaderDescription : HeaderDescription
    {
      public int? WorkSessionNumber { get; set; }


      public DateTimeOffset? WorkSessionOpeningDateTime { get; set; }


      public DateTimeOffset? WorkSessionClosureDateTime { get; set; }
    }
    #endregion DESCRIPTIONS

  }
}
