/*
 * Collects the items parsed from a printed receipt, attaches tax groups to them and, at close,
 * checks that their amounts add up to the closing amount. A failed tax lookup is not thrown where
 * it happens. It is recorded through PreventFinalize, so parsing goes on and the error surfaces
 * only when PerformFinalize is called. The caller therefore runs PerformFinalize before writing
 * anything to fiscal memory.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.MPOS2.Ticket
{
    /// <summary>
    /// Чек, разобранный из напечатанных строк: позиции и их налоги; при закрытии сверяется с суммой закрытия
    /// </summary>
    public class ParsedTicket
    {
        private const string TAX_GROUP_NOT_FOUND = "Налог с указанным процентом не задан. Задайте в таблице №6 'Налоговые ставки' налог и проведите операцию заново";

        /// <summary>
        /// Items in the order they were parsed. The capacity of 60 only presizes the list.
        /// </summary>
        private readonly List<ParsedItem> items;
        /// <summary>
        /// Errors held back until PerformFinalize; only the last one recorded is rethrown.
        /// </summary>
        private readonly List<ValidationException> preventFinalizeExceptions;

        public OperationType OperationType { get; private set; }

        public IEnumerable<ParsedItem> Items
        {
            get { return items; }
        }

        public ParsedTicket(OperationType operationType)
        {
            OperationType = operationType;
            items = new List<ParsedItem>(60);
            preventFinalizeExceptions = new List<ValidationException>();
        }

        public void AddItem(ParsedItem parsedItem)
        {
            items.Add(parsedItem);
        }

        public void SetTaxGroupToLastItem(TaxGroupData taxGroup, decimal? sum)
        {
            // A null group is recorded, not thrown. Otherwise the last item's taxes are replaced
            // by this single tax, and Last throws InvalidOperationException if no item has been
            // added yet.
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H, TAX_GROUP_NOT_FOUND);
            else
                items.Last().ParsedTaxes = new[] { new ParsedTax(taxGroup, sum) };
        }

        public void SetTaxGroupToEachItem(TaxGroupData taxGroup, decimal? sum)
        {
            // Replaces the taxes of every item added so far; items added afterwards are not
            // touched.
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H, TAX_GROUP_NOT_FOUND);
            else
                items.ForEach(x => x.ParsedTaxes = new[] { new ParsedTax(taxGroup, sum) });
        }

        public void PreventFinalize(Error error, string message)
        {
            preventFinalizeExceptions.Add(new ValidationException(error, message));
        }

        public void PerformFinalize(decimal amountOnCloseTicket)
        {
            // The last held-back error is rethrown as a new exception with the same error code and
            // message.
            if (preventFinalizeExceptions.IsNotEmpty())
            {
                var e = preventFinalizeExceptions.Last();
                throw new ValidationException(e.Error, e.Message);
            }

            // Example: finalized amounts 10.50 and 4.50 sum to 15.00, so a close amount of 15
            // passes and 15.01 throws ERR_FFH.
            var finalAmount = items.Sum(x => x.FinalizedAmount);

            if (finalAmount != amountOnCloseTicket)
                throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм при закрытии чека. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}".FillWith(finalAmount, amountOnCloseTicket));
        }
    }
}
