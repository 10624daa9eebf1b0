/*
 * Collects a receipt's line items, per-item and receipt-level discounts and markups, tax groups
 * and a bonus, then turns them into final per-item amounts and tax values. Setters build the state
 * step by step: AddItem must come before the ToLastItem methods, which always act on the most
 * recently added item. Setters that detect a problem do not throw; they record an error through
 * PreventFinalize. PerformFinalize throws the last recorded error before computing anything.
 * Otherwise it adjusts, rounds and redistributes the amounts, fills each item's tax values and
 * throws if their sum differs from the payment amount.
 */
using System;
using System.Globalization;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
    /// <summary>
    /// Представляет описание чека подготавливаемого к печати.
    /// </summary>
    public class ParsedTicket
    {
        /// <summary>
        /// Rounding settings passed to Round for every item amount; a precision of zero, or a sum
        /// below roundingMinSum, leaves an amount unrounded.
        /// </summary>
        private readonly RoundingMethod roundingMethod;
        private readonly decimal roundingPrecision;
        private readonly decimal roundingMinSum;

        /// <summary>
        /// Line items in the order they were added; the ToLastItem methods only ever modify the
        /// final element.
        /// </summary>
        private readonly System.Collections.Generic.List<ParsedItem> items;
        /// <summary>
        /// Errors recorded by PreventFinalize; any entry makes PerformFinalize throw instead of
        /// computing amounts.
        /// </summary>
        private readonly System.Collections.Generic.List<ValidationException> preventFinalizeExceptions;

        /// <summary>
        /// Возвращает тип операции подготавливаемого чека.
        /// </summary>
        public OperationType OperationType { get; private set; }
        /// <summary>
        /// Возвращает список позиций подготавливаемого чека.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ParsedItem> Items { get { return items; } }
        /// <summary>
        /// Возвращает доступный бонус
        /// </summary>
        public decimal Bonus { get; private set; }
        /// <summary>
        /// Возвращает скидку установленную на итоговую сумму чека.
        /// </summary>
        public ParsedModifier Discount { get; private set; }
        /// <summary>
        /// Возвращает надбавку установленную на итоговую сумму чека.
        /// </summary>
        public ParsedModifier Markup { get; private set; }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="Ticket"/>
        /// </summary>
        /// <param name="operationType">Тип операции</param>
        public ParsedTicket(OperationType operationType, RoundingMethod roundingMethod, decimal roundingPrecision, decimal roundingMinSum)
        {
            OperationType = operationType;
            this.roundingMethod = roundingMethod;
            this.roundingPrecision = roundingPrecision;
            this.roundingMinSum = roundingMinSum;
            // 60 is only the starting capacity; the list grows past it.
            items = new System.Collections.Generic.List<ParsedItem>(60);
            preventFinalizeExceptions = new System.Collections.Generic.List<ValidationException>();
        }

        /// <summary>
        /// Добавляет позицию к чеку.
        /// </summary>
        /// <param name="itemData">Позиция</param>
        public void AddItem(ParsedItem itemData)
        {
            items.Add(itemData);
        }
        /// <summary>
        /// Устанавливает скидку на итоговую сумма чека.
        /// </summary>
        /// <param name="sum">Сумма скидки в рублях или</param>
        /// <param name="percent">Сумма скидки в процентах</param>
        /// <param name="text">Текст до 40 символов для добавления к печати</param>
        public void SetDiscount(decimal? sum, decimal percent, string text)
        {
            Discount = new ParsedModifier(sum, percent, text);
        }
        /// <summary>
        /// Устанавливает надбавку на итоговую сумма чека.
        /// </summary>
        /// <param name="sum">Сумма надбавки в рублях или</param>
        /// <param name="percent">Сумма надбавки в процентах</param>
        /// <param name="text">Текст до 40 символов для добавления к печати</param>
        public void SetMarkup(decimal? sum, decimal percent, string text)
        {
            Markup = new ParsedModifier(sum, percent, text);
        }
        /// <summary>
        /// Устанавливает суммы скидки и/или текст для последней позиции.
        /// </summary>
        /// <param name="sum">Сумма скидки</param>
        /// <param name="percent">Сумма скидки в процентах</param>
        /// <param name="text">Текст до 40 символов для добавления к печати</param>
        public void SetDiscountToLastItem(decimal sum, decimal? percent, string text)
        {
            // Last() throws InvalidOperationException when no item exists yet, so AddItem must be
            // called first. Only the Sum of this modifier is used by PerformFinalize.
            items.Last().Discount = new ParsedModifier(sum, percent, text);
        }
        /// <summary>
        /// Устанавливает суммы надбавки и/или текст для последней позиции.
        /// </summary>
        /// <param name="sum">Сумма надбавки</param>
        /// <param name="percent">Сумма надбавки в процентах</param>
        /// <param name="text">Текст до 40 символов для добавления к печати</param>
        public void SetMarkupToLastItem(decimal sum, decimal? percent, string text)
        {
            // Same precondition as the item discount; during finalization the Sum is added to the
            // item amount before rounding.
            items.Last().Markup = new ParsedModifier(sum, percent, text);
        }
        /// <summary>
        /// Устанавливает группу налогов для последней позиции.
        /// </summary>
        /// <param name="taxGroup">Группа</param>
        /// <param name="sum">Общая стоимость не облагаемых (с точки зрения налогообложения) товаров</param>
        public void SetTaxGroupToLastItem(TaxGroupData taxGroup, decimal? sum)
        {
            // A missing tax group is stored as a deferred error rather than thrown, so the receipt
            // can still be built but cannot be finalized.
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H, "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново");
            else
                items.Last().ParsedTaxes = new[] {new ParsedTax(taxGroup, sum)};
        }
        /// <summary>
        /// Устанавливает акцизную марку последней позиции.
        /// </summary>
        public void SetExciseStampToLastItem(string exciseStamp)
        {
            items.Last().ExciseStamp = exciseStamp;
        }
        /// <summary>
        /// Устанавливает финальную сумму позиции.
        /// </summary>
        /// <param name="sum">Сумма</param>
        public void SetFinalSumToLastItem(decimal sum)
        {
            // Amount is the base for every finalization step and the reference used to compute the
            // discount or markup text.
            items.Last().Amount = sum;
        }
        /// <summary>
        /// Устанавливает группу налогов ко всем имеющимся позициям.
        /// </summary>
        /// <param name="taxGroup">Группа</param>
        /// <param name="sum">Общая стоимость не облагаемых (с точки зрения налогообложения) товаров</param>
        public void SetTaxGroupToEachItem(TaxGroupData taxGroup, decimal? sum)
        {
            if (taxGroup == null)
                PreventFinalize(Error.ERR_73H, "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново");
            else
                items.ForEach(x => x.ParsedTaxes = new[] {new ParsedTax(taxGroup, sum)});
        }

        /// <summary>
        /// The bonus is spread proportionally over all items in PerformFinalize; zero skips that
        /// step.
        /// </summary>
        public void SetBonus(decimal bonus)
        {
            this.Bonus = bonus;
        }

        /// <summary>
        /// Предотвращает финализацию чека до момента устранения указанной ошибки.
        /// </summary>
        /// <param name="error">Шестнадцатиричный код ошибки ККМ</param>
        /// <param name="message">Сообщение ошибка</param>
        public void PreventFinalize(Error error, string message)
        {
            preventFinalizeExceptions.Add(new ValidationException(error, message));
        }
        /// <summary>
        /// Производит финализацию чера.
        /// </summary>
        /// <param name="amount">Сумма расчета в чеке.</param>
        public void PerformFinalize(decimal amount)
        {
            if (preventFinalizeExceptions.IsNotEmpty())
            {
                Log.Debug("Невозможно финализировать чек возникли ошибки валидации:{0}{1}", Environment.NewLine, preventFinalizeExceptions.Select(x => x.Message).ToString(Environment.NewLine));
                // Only the most recently recorded error is thrown, as a new exception carrying the
                // same code and message.
                var validationException = preventFinalizeExceptions.Last();
                throw new ValidationException(validationException.Error, validationException.Message);
            }

            foreach (var i in items)
            {
                // Item discount and markup sums are applied first and rounded, then receipt-level
                // percents are applied to the rounded value and rounded again. Example: Amount
                // 100, item discount 5 gives 95; a 10% receipt discount gives 85.5, then rounding
                // applies.
                i.FinalizedAmount = i.Amount;
                if (i.Discount != null && i.Discount.Sum.HasValue)
                    i.FinalizedAmount -= i.Discount.Sum.Value;
                if (i.Markup != null && i.Markup.Sum.HasValue)
                    i.FinalizedAmount += i.Markup.Sum.Value;
                i.FinalizedAmount = Round(i.FinalizedAmount, roundingMethod, roundingPrecision, roundingMinSum);
                if (Discount != null && Discount.Percent.HasValue)
                    i.FinalizedAmount = i.FinalizedAmount - (i.FinalizedAmount * (Discount.Percent.Value/100));
                if (Markup != null && Markup.Percent.HasValue)
                    i.FinalizedAmount = i.FinalizedAmount + (i.FinalizedAmount * (Markup.Percent.Value/100));
                i.FinalizedAmount = Round(i.FinalizedAmount, roundingMethod, roundingPrecision, roundingMinSum);
            }

            if (Bonus != 0)
            {
                var currentTotalAmount = items.Sum(x => x.FinalizedAmount);
                // Each item loses FinalizedAmount/discountRate, which equals
                // FinalizedAmount*Bonus/total. Example: total 300 and bonus 30 give a rate of 10,
                // so an item of 100 becomes 90.
                var discountRate = currentTotalAmount/Bonus;
                foreach (var i in items)
                    i.FinalizedAmount = i.FinalizedAmount - Math.Round(i.FinalizedAmount/discountRate, 2, MidpointRounding.AwayFromZero);
                // Per-item rounding to kopecks can leave the sum slightly off from amount. The
                // whole remainder is absorbed by the item with the highest amount, the first one
                // among ties.
                var diff = amount - items.Sum(x => x.FinalizedAmount);
                if (diff != 0)
                {
                    var mostExpensiveItemAmount = items.Max(x => x.FinalizedAmount);
                    var item = items.First(x => x.FinalizedAmount == mostExpensiveItemAmount);
                    item.FinalizedAmount += diff;
                }
            }

            foreach (var i in items)
            {
                // The sign of the change against the original Amount picks the markup or discount
                // label. The absolute difference is appended to the item text with two decimals in
                // invariant culture.
                var delta = i.FinalizedAmount - i.Amount;
                if (delta != 0)
                    i.FinalizedText = i.FinalizedText + " ({0}: {1})".FillWith(delta > 0 ? "НАДБАВКА" : "СКИДКА", Math.Abs(delta).ToString("0.00", CultureInfo.InvariantCulture));
            }
            var finalizedTotalAmount = items.Sum(x => x.FinalizedAmount);
            // Exact decimal comparison, so any leftover rounding difference, including one from
            // receipts without a bonus, aborts finalization.
            if (finalizedTotalAmount != amount)
                throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм при совершении торговой операции. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}".FillWith(finalizedTotalAmount, amount));
        }

        /// <summary>
        /// Rounds to a multiple of roundingPrecision. Sums below roundingMinSum, a zero precision,
        /// and the None method all return the sum unchanged.
        /// </summary>
        private static decimal Round(decimal sum, RoundingMethod roundingMethod, decimal roundingPrecision, decimal roundingMinSum)
        {
            decimal remainder;
            switch (roundingMethod)
            {
                case RoundingMethod.Mathematical:
                    if (roundingMinSum <= sum && roundingPrecision != 0)
                        return Math.Round(sum/roundingPrecision, MidpointRounding.AwayFromZero)*roundingPrecision;
                    return sum;
                case RoundingMethod.Up:
                    if (roundingMinSum <= sum)
                    {
                        if (roundingPrecision == 0)
                            return sum;
                        remainder = sum%roundingPrecision;
                        // Example: precision 1 and sum 10.3 leave a remainder of 0.3, so the
                        // result is 1 − 0.3 + 10.3 = 11.
                        return remainder == 0 ? sum : roundingPrecision - remainder + sum;
                    }
                    return sum;
                case RoundingMethod.Down:
                    if (roundingMinSum <= sum && roundingPrecision != 0)
                        return sum - sum % roundingPrecision;
                    return sum;
                case RoundingMethod.None:
                    return sum;
            }
            // Reached only for a RoundingMethod value without a case above. Sums under the minimum
            // are still returned as is; anything else throws.
            if (roundingMinSum > sum)
                return sum;
            throw new ArgumentOutOfRangeException("roundingMethod", roundingMethod, null);
        }
    }
}
