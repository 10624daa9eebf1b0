/*
 * Builds fiscal documents for one device context in two ways. ProvideServiceBillData and
 * ProvideCommonBillData render a bill into an in-memory BillContentPrinterDriver and return its
 * text, metadata, width and language as BillData. The Print* methods build a configured printer
 * object through the upper-case factory methods and send it to the device printer. X and Z reports
 * go to the file printer instead when the context's flags ask for it. Common bills pass this
 * helper to their printer as execution context, so the buffer, OperationRequest and
 * ExtractedOperationData are per-document state that Clear resets.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Format;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Parts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
  public class BillPrinterHelper
  {
    private DeviceContext DeviceContext { get; }

    /// <summary>
    /// The factory is created once, but PrepareActual is called again for every document rather
    /// than having its result stored.
    /// </summary>
    private DocumentFormatFactory DocumentFormatFactory { get; }

    public BillPrinterHelper(DeviceContext deviceContext)
    {
      DeviceContext = deviceContext;
      DocumentFormatFactory = new DocumentFormatFactory(DeviceContext);
      // The buffer lives as long as the helper, and only Clear empties it.
      BillPrinterBuffer = new BillPrinterBuffer();
    }

    internal BillPrinterBuffer BillPrinterBuffer { get; }

    /// <summary>
    /// Set by ProvideCommonBillData and reset to null by Clear.
    /// </summary>
    internal AbstractComplexOperationRequest OperationRequest { get; set; }

    /// <summary>
    /// Holds the bytes QRCodeMarkDataExtractor pulled from the last common bill request, or null
    /// after Clear.
    /// </summary>
    internal byte[] ExtractedOperationData { get; set; }

    /// <summary>
    /// The constraint admits only handlers that are both an AbstractMessageHandler and
    /// IBillIncludable.
    /// </summary>
    public void AddToBuffer<T>(T messageHandler) where T : AbstractMessageHandler, IBillIncludable => 
        BillPrinterBuffer.Add(messageHandler);

    /// <summary>
    /// Resets all per-document state together, so a later common bill built with this helper as its
    /// context starts from an empty buffer and null request data.
    /// </summary>
    public void Clear()
    {
      BillPrinterBuffer.Clear();
      OperationRequest = null;
      ExtractedOperationData = null;
    }

    /// <summary>
    /// Prints into a content driver wrapping the device printer, then reads its content and
    /// metadata buffers. FallbackOnError is false, so a rendering error is not replaced by fallback
    /// text, and no end cut is requested. Unlike the common bill, no execution context is attached.
    /// </summary>
    public BillData ProvideServiceBillData(AbstractServiceOperationRequest source)
    {
      BillContentPrinterDriver billContentPrinterDriver = new BillContentPrinterDriver(DeviceContext.Printer);
      DocumentPrintingHelper.Print(DocumentPrintingHelper.SetPrinterDriver(new ServiceBillContentPrinter(DeviceContext), billContentPrinterDriver).SetData(source), x =>
      {
        // If the request has no DocumentLanguage (null), the device context's language is used,
        // both here and in the returned BillData.
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackOnError = false;
        x.PerformDocumentEndCut = false;
      });
      return new BillData()
      {
        Content = billContentPrinterDriver.ContentBuffer.ToString(),
        MetaData = billContentPrinterDriver.MetaDataBuffer.ToString(),
        BillWidth = billContentPrinterDriver.NormalFontLineLength(),
        DocumentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage
      };
    }

    /// <summary>
    /// Same rendering path as the service bill, but it also records the request and its extracted
    /// QR code mark data, and passes this helper as execution context along with the close-ticket
    /// handler.
    /// </summary>
    public BillData ProvideCommonBillData(
        AbstractComplexOperationRequest source,
        CloseTicketMessageHandler handler)
    {
      // Both fields are assigned before printing, because this helper is handed to the printer as
      // execution context in the same call.
      OperationRequest = source;
      ExtractedOperationData = new QRCodeMarkDataExtractor(DeviceContext).ExtractData(source);
      BillContentPrinterDriver billContentPrinterDriver = new BillContentPrinterDriver(DeviceContext.Printer);
      DocumentPrintingHelper.Print(DocumentPrintingHelper.SetPrinterDriver(new CommonBillContentPrinter(DeviceContext), billContentPrinterDriver).SetExecutionContext(this).SetData(source, handler), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackOnError = false;
        x.PerformDocumentEndCut = false;
      });
      return new BillData()
      {
        Content = billContentPrinterDriver.ContentBuffer.ToString(),
        MetaData = billContentPrinterDriver.MetaDataBuffer.ToString(),
        BillWidth = billContentPrinterDriver.NormalFontLineLength(),
        DocumentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage
      };
    }

    public void PrintDocumentHeader(
        DateTimeOffset documentDateTime,
        string documentTitle,
        short documentNumber) => 
        PRINT(ON_DEVICE, DOCUMENT_HEADER(documentDateTime, documentTitle, documentNumber));

    public void PrintServiceBill(FiscalizationResult<ExtendedBill> fiscalizationResult) => PRINT(ON_DEVICE, SERVICE_BILL(fiscalizationResult.Result));

    public void PrintCommonBill(FiscalizationResult<ExtendedBill> fiscalizationResult) => PRINT(ON_DEVICE, COMMON_BILL(fiscalizationResult.Result));

    public void PrintSectionsReportBill(FiscalizationResult<OFDXReportData> fiscalizationResult) => 
        PRINT(ON_DEVICE, SECTIONS_REPORT(fiscalizationResult.Result));

    public void PrintTaxesReportBill(FiscalizationResult<OFDXReportData> fiscalizationResult) => 
        PRINT(ON_DEVICE, TAXES_REPORT(fiscalizationResult.Result));

    /// <summary>
    /// PrintXReportToFile picks the destination, so the same X report can go to the file printer or
    /// to the device.
    /// </summary>
    public void PrintXReportBill(FiscalizationResult<OFDXReportData> fiscalizationResult) => 
        PRINT(DeviceContext.PrintXReportToFile ? INTO_FILE : ON_DEVICE, X_REPORT(fiscalizationResult.Result));

    /// <summary>
    /// Only the ZReport part of the work session view is printed, and PrintZReportToFile chooses
    /// file or device.
    /// </summary>
    public void PrintZReportBill(FiscalizationResult<ExtendedWorkSessionView> fiscalizationResult) => 
        PRINT(DeviceContext.PrintZReportToFile ? INTO_FILE : ON_DEVICE, Z_REPORT(fiscalizationResult.Result.ZReport));

    protected PrinterDriver ON_DEVICE => DeviceContext.Printer;

    protected PrinterDriver INTO_FILE => DeviceContext.FilePrinter;

    /// <summary>
    /// Overload for block printers such as the document header. It sets only language and format
    /// here, so fallback text and end cut keep the printer's defaults.
    /// </summary>
    protected void PRINT(PrinterDriver destination, AbstractCommonBlockPrinter abstractContentProvider) => 
        DocumentPrintingHelper.Print(DocumentPrintingHelper.SetPrinterDriver(abstractContentProvider, destination), x =>
    {
      // Block output always uses the device context's language, since there is no source document
      // whose language could override it.
      x.ContentLanguage = DeviceContext.DocumentLanguage;
      x.DocumentFormat = DocumentFormatFactory.PrepareActual();
    });

    protected DocumentHeaderPrinter DOCUMENT_HEADER(
        DateTimeOffset documentDateTime,
        string documentTitle,
        short documentNumber)
    {
      return new DocumentHeaderPrinter(DeviceContext).SetData(documentDateTime, documentTitle, documentNumber);
    }

    /// <summary>
    /// Overload for document printers, which already carry their properties from the factory
    /// methods, so it only attaches the destination and prints.
    /// </summary>
    protected void PRINT(PrinterDriver destination, AbstractDocumentPrinter abstractDocumentProvider) => 
        DocumentPrintingHelper.SetPrinterDriver(abstractDocumentProvider, destination).Print();

    /// <summary>
    /// Configures language, current format and a fallback text that carries the bill's document
    /// number, then binds the bill as data.
    /// </summary>
    protected ServiceBillPrinter SERVICE_BILL(ExtendedBill source)
    {
      return DocumentPrintingHelper.SetProperties(new ServiceBillPrinter(DeviceContext), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_OPERATION_BILL_FALLBACK_TEXT(source);
      }).SetData(source);
    }

    private CommonBillPrinter COMMON_BILL(ExtendedBill source)
    {
      // The common bill printer gets this helper as execution context, so it prints with whatever
      // buffer and request state the helper holds at that moment.
      return DocumentPrintingHelper.SetProperties(new CommonBillPrinter(DeviceContext).SetExecutionContext(this), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_OPERATION_BILL_FALLBACK_TEXT(source);
      }).SetData(source);
    }

    /// <summary>
    /// Report factories share one fixed fallback text that uses no report data.
    /// </summary>
    protected SectionsReportPrinter SECTIONS_REPORT(OFDZXReportData source)
    {
      return DocumentPrintingHelper.SetProperties(new SectionsReportPrinter(DeviceContext), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_ZXREPORTBASED_REPORT_FALLBACK_TEXT();
      }).SetData(source);
    }

    protected TaxesReportPrinter TAXES_REPORT(OFDZXReportData source)
    {
      return DocumentPrintingHelper.SetProperties(new TaxesReportPrinter(DeviceContext), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_ZXREPORTBASED_REPORT_FALLBACK_TEXT();
      }).SetData(source);
    }

    protected ZReportPrinter Z_REPORT(OFDZReportData source)
    {
      return DocumentPrintingHelper.SetProperties(new ZReportPrinter(DeviceContext), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_ZXREPORTBASED_REPORT_FALLBACK_TEXT();
      }).SetData(source);
    }

    protected XReportPrinter X_REPORT(OFDXReportData source)
    {
      return DocumentPrintingHelper.SetProperties(new XReportPrinter(DeviceContext), x =>
      {
        x.ContentLanguage = source.DocumentLanguage ?? DeviceContext.DocumentLanguage;
        x.DocumentFormat = DocumentFormatFactory.PrepareActual();
        x.FallbackText = PROVIDE_ZXREPORTBASED_REPORT_FALLBACK_TEXT();
      }).SetData(source);
    }

    /// <summary>
    /// Fills the placeholder {0} with the bill's document number.
    /// </summary>
    private static string PROVIDE_OPERATION_BILL_FALLBACK_TEXT(ExtendedBill extendedBill) => 
        "Для печати дубликата воспользуйтесь командой 'Повтор документа (8Ch)', либо через контекстное меню NFD 'Печать копии документа' с номером документа '{0}'"
    .FillWith(new object[1] { extendedBill.DocumentNumber });

    private static string PROVIDE_ZXREPORTBASED_REPORT_FALLBACK_TEXT() => 
        "Для получения отчета пройдите в 'Рабочее место клиента системы (РМКС)', системы 'Программный фискализатор 3.0.1'";
  }
}
