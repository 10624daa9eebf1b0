/*
 * Prints the content of a common bill from a request before the document is registered. Values
 * known only after registration (the OFD number, the document number and the QR code) are
 * therefore printed as placeholders from BillContentPlaceholders. SetData must be called before
 * printing, because AssertExecutionContext rejects a missing request or handler. The close-ticket
 * message always directly follows the body, and HEADER_AT_THE_END decides whether the header comes
 * first or last.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
    public sealed class CommonBillContentPrinter : AbstractCommonBillPrinter<CommonBillContentPrinter>
    {

        private AbstractComplexOperationRequest Request { get; set; }

        private CloseTicketMessageHandler Handler { get; set; }

        public CommonBillContentPrinter(DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        /// <summary>
        /// Returns this so the call can be chained into printing.
        /// </summary>
        public CommonBillContentPrinter SetData(AbstractComplexOperationRequest request, CloseTicketMessageHandler handler)
        {
            Request = request;
            Handler = handler;
            return this;
        }

        protected override void AssertExecutionContext()
        {
            base.AssertExecutionContext();
            ASSERT_DATA_SET();
        }

        private void ASSERT_DATA_SET()
        {
            AssertionHelper.AssertIsNotNull(Request).Return("[Request] context is not specified");
            AssertionHelper.AssertIsNotNull(Handler).Return("[Handler] context is not specified");
        }

        /// <summary>
        /// After the body and header, the logo is always requested. Then come the QR placeholder as
        /// plain text, the system description, the promo block with true, and the advertisements.
        /// </summary>
        protected override void ProcessCommonDocumentBody()
        {
            var operationDateTime = Request.OperationDateTime;
            var operationType = OPERATION_TYPE(Request).Name;
            var synchronizedWithOFD = BillContentPlaceholders.OFD_DN.Placeholder;
            var documentNumber = BillContentPlaceholders.DN.Placeholder;
            // The QR placeholder is printed as normal text rather than as a rendered code.
            var qrCode = BillContentPlaceholders.QR_CODE.Placeholder;

            // Регистрация документа на Фиск. носителе и выдача слипа
            if (HEADER_AT_THE_END)
            {
                // With the header last, the body and the close-ticket message stay together and
                // the header closes the section.
                PrintCommonBody();
                PrintCloseTicketMessage(Handler, Request);
                PrintCommonHeader(operationDateTime, operationType, synchronizedWithOFD, documentNumber);
            }
            else
            {
                PrintCommonHeader(operationDateTime, operationType, synchronizedWithOFD, documentNumber);
                PrintCommonBody();
                PrintCloseTicketMessage(Handler, Request);
            }

            // Печать логотипа
            PrintFiscalLogo(true);

            // Печать QR-кода
            PrintQRCode(qrCode);

            // Печать наименования разработчика и системы АТ
            PrintSystemDescription();

            // Печать доп. инструкции к продаже
            PrintSellOperationPromo(true);

            // Печать Эл. Вестник
            PRINT_ADVERTASINGS();
        }

        private static OperationType OPERATION_TYPE(AbstractComplexOperationRequest request)
        {
            // Maps the request directly to its operation type.
            return OperationTypeHelper.ProvideOperationType(request);
        }

        private void PrintQRCode(string sourceData)
        {
            PRINT(NORMAL_TEXT, sourceData);
        }

    }
}
