/*
 * Repeats the command whose execution context fiscal memory still holds as not processed. It works
 * in every mode and reports ERR_FFH before fetching when no such context exists. Otherwise it
 * loads the stored context and dispatches on its type to re-run a ticket close, a cash income or
 * withdrawal, or a Z report. Each branch lets the matching fiscal-memory part repeat the
 * operation, prints from that part's Result, sets the next mode and builds a reply shaped like the
 * original command's reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Format;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports.ZX;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using Mode = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums.Mode;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
    public class NotProcessedMessageHandler : AbstractMessageHandler
    {
        private ExecutionContextManager ExecutionContextManager { get; }
        private DocumentFormatFactory DocumentFormatFactory { get; set; }
        private ExecutionContextContainer ExecutionContextContainer { get; set; }

        public NotProcessedMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // Unlike the handlers carrying a Command attribute, this one gets its code and name
            // assigned directly here.
            Code = -1;
            Name = "Завершение команды";
            WorkModes.AddItems(Mode.Values);
            ExecutionContextManager = Context.FiscalMemory.ExecutionContextManager;
            DocumentFormatFactory = new DocumentFormatFactory(Context);
        }

        protected override void BeforeFetchData()
        {
            // ERR_FFH is reported when the manager holds no pending context.
            if (!ExecutionContextManager.HasNotProcessed)
                Return(Error.ERR_FFH, "Контекст для повтора команды не найден");
        }

        protected override void FetchData()
        {
            ExecutionContextContainer = ExecutionContextManager.GetExecutionContext();
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            switch (ExecutionContextContainer.Type)
            {
                case ExecutionContextType.DOCUMENT_CLOSE_TICKET: return RepeatCloseDocument();
                case ExecutionContextType.MONEY_PLACEMENT_REGISTER_TICKET: return RepeatMoneyPlacement();
                case ExecutionContextType.Z_REPORT: return RepeatZReport();
                // Any other stored context type throws NotSupportedException instead of producing
                // a reply.
                default: throw new NotSupportedException();
            }
        }

        private CommonMessage RepeatCloseDocument()
        {
            // The copy printed below reads Ticket.Result, which is taken only after RepeatClose
            // has run.
            Context.FiscalMemory.Ticket.RepeatClose(ExecutionContextContainer);
            // After a repeated close the device goes to MODE_2 if the work session is still open,
            // otherwise to MODE_3.
            NextMode = Context.FiscalMemory.WorkSession.IsOpen ? Mode.MODE_2 : Mode.MODE_3;

            var  request  = (AbstractComplexOperationRequest)ExecutionContextContainer.Request;
            DocumentCopyPrinter.Print(request, Context.FiscalMemory.Ticket.Result);
            
            // The reply reuses the CLOSE_CHECK command code and carries a zero error code, a fixed
            // byte 30 and the change amount in hundredths with size argument 5, e.g. change 2.50
            // is written as 250.
            return new CommonMessage(ParametersWriter.WriteByte(Command.CLOSE_CHECK).WriteByte(Error.ERR_00H.Code)
                .WriteByte((byte)30)
                .WriteUInteger((ulong) (request.ChangeAmount*100), 5).ToArray());
        }

        private CommonMessage RepeatMoneyPlacement()
        {
            Context.FiscalMemory.MoneyPlacement.RepeatRegister(ExecutionContextContainer);
            NextMode = Context.FiscalMemory.WorkSession.IsOpen ? Mode.MODE_2 : Mode.MODE_3;

            var request = (AbstractOperationRequest)ExecutionContextContainer.Request;
            DocumentCopyPrinter.Print(request, Context.FiscalMemory.MoneyPlacement.Result);

            byte command;
            // The original command code is recovered from the request's runtime type; any request
            // other than service income or outgoing throws.
            if (request is ServiceIncomeOperationRequest) { command = Command.SERVICE_INCOME; }
            else if (request is ServiceOutgoingOperationRequest) { command = Command.SERVICE_WITHDRAW; }
            else { throw new NotSupportedException(); }

            return new CommonMessage(
                ParametersWriter.WriteByte(command).WriteByte(Error.ERR_00H.Code).
                WriteByte((byte)30).WriteUInteger((ulong)Context.FiscalMemory.MoneyPlacement.Result.Result.DocumentNumber.SafelyParseInt().GetValueOrDefault(), 2).ToArray());
        }

        private CommonMessage RepeatZReport()
        {
            var  driverPart  = Context.FiscalMemory.ZReport;
            driverPart.RepeatCreate(ExecutionContextContainer);
            // A repeated Z report always leaves the device in MODE_4, whatever the session state.
            NextMode = Mode.MODE_4;

            var  reportData = driverPart.Result.Result.ZReport;
            var zReport = DocumentPrintingHelper.SetPrinterDriver(new ZReportPrinter(Context), Context.Printer)
                .SetData(reportData);

            DocumentPrintingHelper.Print(zReport, properties => {
                // The report's own language wins; the device context's language is used only when
                // the report has none.
                properties.ContentLanguage = reportData.DocumentLanguage ?? Context.DocumentLanguage;
                properties.DocumentFormat = DocumentFormatFactory.PrepareActual();
            });

            // The reply uses command code 0x41 with a zero error code and the same fixed byte 30
            // as the other repeat replies.
            return new CommonMessage(ParametersWriter.WriteByte((byte)0x41).WriteByte(Error.ERR_00H.Code).WriteByte((byte)30).ToArray());
            }
    }
}
