/*
 * Prints a registered service bill from an ExtendedBill with its real date, document number and
 * amount. SetData must be called first, because AssertExecutionContext rejects a missing source.
 * The header and the total line are printed in the order HEADER_AT_THE_END selects.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
    public sealed class ServiceBillPrinter : AbstractServiceBillPrinter
    {

        private ExtendedBill Source { get; set; }

        public ServiceBillPrinter(DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        public ServiceBillPrinter SetData(ExtendedBill source)
        {
            Source = source;
            return this;
        }

        protected override void AssertExecutionContext()
        {
            base.AssertExecutionContext();
            ASSERT_DATA_SET();
        }

        private void ASSERT_DATA_SET()
        {
            AssertionHelper.AssertIsNotNull(Source).Return("[Source] context is not specified");
        }

        protected override void ProcessCommonDocumentBody()
        {
            var operationDateTime = Source.OperationDateTime;
            // A synchronized bill gets an empty suffix, so its title ends with a trailing space;
            // an unsynchronized bill gets the localized offline label appended.
            var synchronizedWithOFD = Source.IsSynchronizedWithOFD ? String.Empty : LOCALIZE("(автономный)");
            var operationType = ProvideMoneyPlacementType(Source).Name;
            // DocumentNumber is passed to the header as text, and the header formats it with the
            // common document number format.
            var documentNumber = Source.DocumentNumber;
            var amount = Source.Amount;

            // Регистрация и печать + Гашение слипа
            if (HEADER_AT_THE_END)
            {
                PrintServiceBody(amount);
                PrintServiceHeader(operationDateTime, synchronizedWithOFD, operationType, documentNumber);
            }
            else
            {
                PrintServiceHeader(operationDateTime, synchronizedWithOFD, operationType, documentNumber);
                PrintServiceBody(amount);
            }
        }

        private MoneyPlacementType ProvideMoneyPlacementType(ExtendedBill source)
        {
            // The bill's operation type is mapped to a request type and then to a money placement
            // type; a null result throws NotSupportedException instead of printing an unknown
            // type.
            return MoneyPlacementTypeHelper.ProvideMoneyPlacementType(BillOperationTypeHelper.ProvideOperationRequestType(source.OperationType))
                ?? throw new NotSupportedException();
        }

    }
}
