/*
 * Base class that supplies the header and total-line printing used by its service bill subclasses.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.OperationBills
{
    public abstract class AbstractServiceBillPrinter : AbstractDocumentPrinter
    {

        protected AbstractServiceBillPrinter(DeviceContext deviceContext)
            : base(deviceContext)
        {
        }

        #region Печать документов

        /// <summary>
        /// Strips square brackets from the operation type and upper-cases it before localizing, so
        /// "[in]" is looked up as "IN". The synchronization text is appended after a space even
        /// when it is empty, and the document number is formatted with the common document number
        /// format.
        /// </summary>
        protected void PrintServiceHeader(DateTimeOffset operationDateTime, string synchronizedWithOFD, string operationType, string documentNumber)
        {
            // Подготовка параметров
            operationType = operationType.Trim(new[] { '[', ']' }).ToUpper();

            // Печать шапки
            var documentTitle = LOCALIZE(operationType) + " " + synchronizedWithOFD;
            PRINT_HEADER(x =>
            {
                x.DocumentDateTime = operationDateTime;
                x.DocumentTitle = documentTitle;
                x.DocumentNumber = FORMAT(ACCORDING_TO(COMMON_DOCUMENT_NUMBER_FORMAT), documentNumber);
            });
        }

        /// <summary>
        /// The total line puts the localized label on the left and the amount with two decimals on
        /// the right, so 1234.5 prints as "=1234.50".
        /// </summary>
        protected void PrintServiceBody(decimal amount)
        {
            // Печать ИТОГ
            PRINT(TOTAL_TEXT, x => x.LEFT(LOCALIZE("ИТОГ")).RIGHT(FORMAT("={0:0.00}", amount)));
        }

        #endregion

    }
}
