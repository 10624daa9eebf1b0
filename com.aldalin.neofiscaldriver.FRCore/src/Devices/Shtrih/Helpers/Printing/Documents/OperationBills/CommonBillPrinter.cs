/*
 * Prints a registered common bill from an ExtendedBill, using its real date, OFD number, document
 * number and QR data rather than placeholders. SetData must be called before printing, because
 * AssertExecutionContext rejects a missing source. HEADER_AT_THE_END decides whether the header
 * comes before or after the body. The logo, QR code, system description, promo and advertisements
 * follow.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
    public sealed class CommonBillPrinter : AbstractCommonBillPrinter<CommonBillPrinter>
    {

        private ExtendedBill Source { get; set; }

        public CommonBillPrinter(DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        public CommonBillPrinter SetData(ExtendedBill source)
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

        /// <summary>
        /// The logo is left out only when QR codes print as strings and QR data is present. The
        /// promo is printed with false, unlike in the content printer.
        /// </summary>
        protected override void ProcessCommonDocumentBody()
        {
            var operationDateTime = Source.OperationDateTime;
            var operationType = ProvideOperationType(Source).Name;
            var synchronizedWithOFD = Source.OFDDocumentNumber;
            var documentNumber = Source.DocumentNumber;
            // Here qrCode is raw bytes, which go to QRCodePrinter rather than into a text
            // placeholder.
            var qrCode = Source.QRCode;

            // Регистрация документа на Фиск. носителе и выдача слипа
            if (HEADER_AT_THE_END)
            {
                PrintCommonBody();
                PrintCommonHeader(operationDateTime, operationType, synchronizedWithOFD, documentNumber);
            }
            else
            {
                PrintCommonHeader(operationDateTime, operationType, synchronizedWithOFD, documentNumber);
                PrintCommonBody();
            }

            // Печать логотипа
            PrintFiscalLogo(!DeviceContext.PrintQRCodeAsString || qrCode.IsEmpty());

            // Печать QR-кода
            PrintQRCode(qrCode);

            // Печать наименования разработчика и системы АТ
            PrintSystemDescription();

            // Печать доп. инструкции к продаже
            PrintSellOperationPromo(false);

            // Печать Эл. Вестник
            PRINT_ADVERTASINGS();
        }

        private OperationType ProvideOperationType(ExtendedBill source)
        {
            // The bill's operation type is mapped to a request type and then to an OperationType;
            // a null result throws NotSupportedException.
            return OperationTypeHelper.ProvideOperationType(BillOperationTypeHelper.ProvideOperationRequestType(source.OperationType))
                ?? throw new NotSupportedException();
        }

        private void PrintQRCode(byte[] sourceData)
        {
            // Each call builds a new QRCodePrinter, configured from the device's print mode and QR
            // settings and bound to this document's printer driver.
            new QRCodePrinter(DeviceContext)
                .SetPrintMode(DeviceContext.PrintQRCodeAsString)
                .SetPrinter(PrinterDriver)
                .SetECCLevel(DeviceContext.QRCodeConfiguration.ECCLevel)
                .SetScale(DeviceContext.QRCodeConfiguration.Scale)
                .SetGraphicAreaFillFactor(DeviceContext.QRCodeConfiguration.GraphicAreaFillFactor)
                .Print(sourceData);
        }

    }
}
