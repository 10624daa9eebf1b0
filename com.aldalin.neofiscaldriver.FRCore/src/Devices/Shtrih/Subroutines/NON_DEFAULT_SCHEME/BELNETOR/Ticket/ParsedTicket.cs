/*
 * Collects the items of a parsed receipt, with their discounts, tax groups and per-item codes, and
 * reconciles them with the amount reported when the receipt closes. Callers add an item with
 * AddItem and then use the SetXxxToLastItem calls, which act on the most recent item; before any
 * item is added, these throw because Last() fails on an empty list. Problems found during parsing,
 * such as a missing tax group, are queued instead of thrown, and PerformFinalize raises them.
 * Finalization subtracts discounts, spreads any bonus across items, checks an optional ticket-wide
 * tax sum, and requires the item total to match the close amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.BELNETOR.Ticket
{
    public class ParsedTicket
    {
        private readonly ITaxGroupSumCalculator taxGroupSumCalculator;
        private readonly List<ParsedItem> items;
        /// <summary>
        /// Errors deferred until PerformFinalize; all are logged there, but only the last one added
        /// is rethrown.
        /// </summary>
        private readonly List<ValidationException> preventFinalizeExceptions;

        public OperationType OperationType { get; private set; }
        public IEnumerable<ParsedItem> Items { get { return items; } }
        public ParsedTax ItemsParsedTax { get; private set; }
        public bool IsFinalized { get; private set; }
        public decimal Bonus { get; private set; }

        public ParsedTicket(OperationType operationType, ITaxGroupSumCalculator taxGroupSumCalculator)
        {
            OperationType = operationType;
            this.taxGroupSumCalculator = taxGroupSumCalculator;
            items = new List<ParsedItem>(60);
            preventFinalizeExceptions = new List<ValidationException>();
        }

        public void AddItem(ParsedItem parsedItem)
        {
            items.Add(parsedItem);
        }

        public void SetDiscountToLastItem(decimal sum, decimal? percent, string text)
        {
            items.Last().Discount = new ParsedModifier(sum, percent, text);
        }

        public void SetTaxGroupToLastItem(TaxGroupData taxGroup, decimal percent, decimal? sum)
        {
            // A null tax group records an error that makes finalization fail, and the last item
            // keeps whatever taxes it already had.
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H,
                    "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново".FillWith(percent));
            else
                items.Last().ParsedTaxes = new[] { new ParsedTax(taxGroup, percent, sum) };
        }

        public void SetBonus(decimal bonus)
        {
            Bonus = bonus;
        }

        public void SetFinalSumToLastItem(decimal sum)
        {
            items.Last().Amount = sum;
        }

        public void SetExciseStampToLastItem(string value)
        {
            items.Last().ExciseStamp = value;
        }

        public void SetPhysicalLabelToLastItem(string value)
        {
            items.Last().PhysicalLabel = value;
        }

        public void SetProductIdToLastItem(string value)
        {
            items.Last().ProductId = value;
        }

        public void SetBarcodeToLastItem(string value)
        {
            items.Last().Barcode = value;
        }

        public void SetMeasureUnitCodeToLastItem(string value)
        {
            items.Last().MeasureUnitCode = value;
        }

        public void SetTaxGroupToEachItem(TaxGroupData taxGroup, decimal percent, decimal? sum)
        {
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H,
                    "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново".FillWith(percent));
            else
            {
                // The ticket-wide sum is kept here for the check in PerformFinalize, while each
                // item gets the same group and percent with no sum. Only items already added are
                // updated.
                ItemsParsedTax = new ParsedTax(taxGroup, percent, sum);
                items.ForEach(x => x.ParsedTaxes = new[]{new ParsedTax(taxGroup, percent, null)});
            }
        }

        public void PreventFinalize(Error error, string message)
        {
            preventFinalizeExceptions.Add(new ValidationException(error, message));
        }

        public void PerformFinalize(decimal amountOnCloseTicket)
        {
            // Repeat calls return at once, so discounts and bonus are never subtracted twice.
            if (IsFinalized)
                return;

            if (preventFinalizeExceptions.IsNotEmpty())
            {
                Log.Debug("Невозможно финализировать чек возникли ошибки валидации:{0}{1}", Environment.NewLine, preventFinalizeExceptions.Select(x => x.Message).ToString(Environment.NewLine));
                var lastException = preventFinalizeExceptions.Last();
                throw new ValidationException(lastException.Error, lastException.Message);
            }

            foreach (var item in items)
            {
                // Each item starts from its full Amount; only a discount with a Sum is subtracted,
                // so a percent-only discount leaves the amount unchanged.
                item.FinalizedAmount = item.Amount;
                if (item.Discount != null && item.Discount.Sum.HasValue)
                    item.FinalizedAmount -= item.Discount.Sum.Value;
            }

            if (Bonus != decimal.Zero)
            {
                var sum = items.Sum(x => x.FinalizedAmount);
                // The bonus is spread in proportion to item amounts. For example, items of 60 and
                // 40 with a bonus of 10 give a ratio of 10, so the items drop by 6 and 4 to 54 and
                // 36. If the items sum to zero, the ratio is zero and the division below throws
                // DivideByZeroException.
                var totalRatio = sum / Bonus;
                foreach (var item in items)
                {
                    item.FinalizedAmount -= Math.Round(item.FinalizedAmount / totalRatio, 2, MidpointRounding.AwayFromZero);
                }
                // Rounding each share to cents can leave a gap: three items of 10 with a bonus of
                // 1 lose 0.33 each and total 29.01. Against a close amount of 29.00, the remainder
                // of -0.01 goes to the first item with the largest amount. Because of this, the
                // total check below always passes whenever a bonus is set.
                var remainder = amountOnCloseTicket - items.Sum(x => x.FinalizedAmount);
                if (remainder != decimal.Zero)
                {
                    var mostExpensiveItemAmount = items.Max(x => x.FinalizedAmount);
                    var item = items.First(x => x.FinalizedAmount == mostExpensiveItemAmount);
                    item.FinalizedAmount += remainder;
                }
            }

            if (ItemsParsedTax != null)
            {
                var taxGroupSums = new List<CalculatedTaxGroupSum>();
                foreach (var item in items)
                {
                    // Tax is computed from amounts after discounts and bonus, using the
                    // ticket-wide group for every item.
                    taxGroupSums.Add(taxGroupSumCalculator.Calculate(item.FinalizedAmount, ItemsParsedTax.TaxGroup));
                }
                if (ItemsParsedTax.Sum.HasValue)
                {
                    // The check is exact, with no tolerance for rounding.
                    var calculatedSum = taxGroupSums.Sum(x => x.AffectedSum);
                    var exceptedSum = ItemsParsedTax.Sum.Value;
                    if (calculatedSum != exceptedSum)
                        throw new ValidationException(Error.ERR_FFH,
                            "Обнаружено не совпадение сумм налогов при закрытии чека. Сумма при парсинге чека: {0}; Вычислено: {1}".FillWith(exceptedSum, calculatedSum));
                }
            }
            
            var totalAmountOnPrintTicket = items.Sum(x => x.FinalizedAmount);
            if (totalAmountOnPrintTicket != amountOnCloseTicket)
                throw new ValidationException(Error.ERR_FFH,
                    "Обнаружено не совпадение сумм при закрытии чека. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}".FillWith(totalAmountOnPrintTicket, amountOnCloseTicket));

            // Set only after every check passes, so a throw leaves the ticket unfinalized and the
            // call can be retried.
            IsFinalized = true;
        }
    }
}
