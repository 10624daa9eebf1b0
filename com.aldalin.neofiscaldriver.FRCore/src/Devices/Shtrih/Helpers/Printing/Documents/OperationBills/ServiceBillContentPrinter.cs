/*
 * Prints the content of a service bill from a request before registration. The synchronization
 * text and the document number are left as placeholders from BillContentPlaceholders. SetData must
 * be called first, because AssertExecutionContext rejects a missing request. HEADER_AT_THE_END
 * decides whether the header or the total line comes first.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
    public sealed class ServiceBillContentPrinter : AbstractServiceBillPrinter
    {

        private AbstractServiceOperationRequest Request { get; set; }

        public ServiceBillContentPrinter(DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        public ServiceBillContentPrinter SetData(AbstractServiceOperationRequest request)
        {
            Request = request;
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
        }

        protected override void ProcessCommonDocumentBody()
        {
            var operationDateTime = Request.OperationDateTime;
            // The IS_SYNC placeholder takes the place where the registered bill prints either
            // nothing or the offline label.
            var synchronizedWithOFD = BillContentPlaceholders.IS_SYNC.Placeholder;
            var operationType = MONEY_PLACEMENT_TYPE(Request).Name;
            var documentNumber = BillContentPlaceholders.DN.Placeholder;
            // The amount is known from the request, so the total line shows the real value,
            // formatted like "=1234.50".
            var amount = Request.Amount;

            // Регистрация и печать + Гашение слипа
            if (HEADER_AT_THE_END)
            {
                // When the header goes last, the order is body then header, as in the other bill
                // printers.
                PrintServiceBody(amount);
                PrintServiceHeader(operationDateTime, synchronizedWithOFD, operationType, documentNumber);
            }
            else
            {
                PrintServiceHeader(operationDateTime, synchronizedWithOFD, operationType, documentNumber);
                PrintServiceBody(amount);
            }
        }

        private static MoneyPlacementType MONEY_PLACEMENT_TYPE(AbstractServiceOperationRequest request)
        {
            // The money placement type is chosen from the request's runtime type, so the concrete
            // request class decides it.
            return MoneyPlacementTypeHelper.ProvideMoneyPlacementType(request.GetType());
        }

    }
}
