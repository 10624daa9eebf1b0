/*
 * Collects the parsed items and an optional ticket-level tax for one operation, then checks them
 * against the amount known when the ticket closes. AddItem and AddTicketTax fill this state. A tax
 * with no tax group is not thrown right away but queued as a validation error. PerformFinalize
 * must run after all additions: it rethrows a queued error, then compares the recomputed tax sum
 * and the items' total with the closing amount, and marks the ticket finalized only when both
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.AURIKA.Ticket
{
    public class ParsedTicket
    {
        private readonly ITaxGroupSumCalculator taxGroupSumCalculator;

        private readonly List<ParsedItem> parsedItems;
        /// <summary>
        /// Errors found while data is added are kept until PerformFinalize so that parsing can go
        /// on; only the last one is thrown, and all of them are logged.
        /// </summary>
        private readonly List<ValidationException> preventFinalizeExceptions;

        public Boolean IsFinalized { get; private set; }
        public OperationType OperationType { get; private set; }

        public IEnumerable<ParsedItem> ParsedItems
        {
            get { return parsedItems; }
        }

        public ParsedTax ParsedTicketTax { get; private set; }

        public ParsedTicket(OperationType operationType, ITaxGroupSumCalculator taxGroupSumCalculator)
        {
            OperationType = operationType;
            this.taxGroupSumCalculator = taxGroupSumCalculator;
            // 60 is only the starting capacity; the list grows past it.
            parsedItems = new List<ParsedItem>(60);
            preventFinalizeExceptions = new List<ValidationException>();
        }

        public void AddItem(ParsedItem parsedItem)
        {
            parsedItems.Add(parsedItem);
        }

        public void AddTicketTax(ParsedTax parsedTicketTax)
        {
            // A percent with no configured tax group cannot be recomputed at close, so it is
            // queued as a finalize-blocking error and ParsedTicketTax keeps its earlier value,
            // null if never set; a later call with a valid group replaces it.
            if (parsedTicketTax.TaxGroup == null)
            {
                PreventFinalize(Error.ERR_73H,"Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново".FillWith(parsedTicketTax.Percent));
                return;
            }
            ParsedTicketTax = parsedTicketTax;
        }

        public void PerformFinalize(Decimal amountOnCloseTicket)
        {
            // Once finalized, later calls return at once, even with a different closing amount.
            if (IsFinalized) return;

            if (((Object)preventFinalizeExceptions).IsNotEmpty())
            {
                Log.Debug("Невозможно финализировать чек возникли ошибки валидации:{0}{1}", Environment.NewLine, preventFinalizeExceptions.Select(x=> x.Message).ToString(Environment.NewLine));
                // Only the last queued error's code and message are rethrown; the earlier ones
                // appear only in the debug log above.
                var last = preventFinalizeExceptions.Last();
                throw new ValidationException(last.Error, last.Message);
            }

            // With no ticket tax, the tax check is skipped. Otherwise the calculator's AffectedSum
            // for the closing amount must equal the parsed sum exactly as a decimal, so any
            // difference, even one kopeck, throws ERR_FFH.
            if (ParsedTicketTax != null)
            {
                var calculated = taxGroupSumCalculator.Calculate(amountOnCloseTicket, ParsedTicketTax.TaxGroup).AffectedSum;
                if (calculated != ParsedTicketTax.Sum)
                {
                    throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм налогов при закрытии чека. Сумма при парсинге чека: {0}; Вычислено: {1}".FillWith(ParsedTicketTax.Sum, calculated));
                }
            }

            // Sums each item's Amount, not Price times Quantity, whether or not the item is
            // accepted; an empty list gives 0. For example, items of 50.00 and 30.00 total 80.00,
            // so a closing amount of 80.00 passes and 79.99 throws.
            var itemsTotalSum = parsedItems.Sum(x => x.Amount);
            if (itemsTotalSum != amountOnCloseTicket)
            {
                throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм при закрытии чека. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}".FillWith(itemsTotalSum, amountOnCloseTicket));    
            }

            // Reached only when no error is queued and both checks pass; any throw above leaves
            // IsFinalized false, so a later call runs all the checks again.
            IsFinalized = true;
        }

        /// <summary>
        /// Only builds and stores the exception; PerformFinalize decides when it is thrown.
        /// </summary>
        private void PreventFinalize(Error error, String message)
        {
            preventFinalizeExceptions.Add(new ValidationException(error, message));
        }
    }
}
