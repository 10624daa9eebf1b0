using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.AURIKA.Ticket
{
    /// <summary>
    /// Tax total of a receipt. Percent is a percentage, such as 18 for 18%. TaxGroup is null when
    /// no configured rate matches.
    /// </summary>
    public class ParsedTaxGroup
    {
        public ParsedTaxGroup(decimal sum, decimal percent, TaxGroup taxGroup)
        {
            Sum = sum;
            Percent = percent;
            TaxGroup = taxGroup;
        }

        public decimal Sum { get; private set; }

        public decimal Percent { get; private set; }

        public TaxGroup TaxGroup { get; private set; }
    }

    /// <summary>
    /// Класс контекста парсинга чека.
    /// </summary>
    public class ParsedTicketContext
    {
        public bool IsFinalized { get; private set; }

        // Тип операции чека.
        public OperationType OperationType { get; private set; }

        private readonly List<ParsedItem> parsedItems;

        public IEnumerable<ParsedItem> ParsedItems
        {
            get { return parsedItems; }
        }

        //Список исключений, возникающих при неудачной попытке финализировать чек.
        // Если список не пуст, то финализировать чек невозможно.
        // Это связано с тем, что операция парсинга чека происходит
        // в рамках транзакции и откатить транзакцию в случае исключения мы сможем только в конце. 
        private readonly List<ValidationException> preventFinalizeExceptions;

        // Парсинг налогового итога чека.
        public ParsedTaxGroup ParsedTaxGroup { get; private set; }

        public ParsedTicketContext(OperationType operationType)
        {
            OperationType = operationType;
            parsedItems = new List<ParsedItem>(60);
            preventFinalizeExceptions = new List<ValidationException>();
        }

        /// <summary>
        /// Добавляет в список заранне спарсенные позиции.
        /// На момент помещения позиций чека проверки не выполняются.
        /// </summary>
        /// <param name="parsedItem">Экземпляр позиции.</param>
        public void AddItem(ParsedItem parsedItem)
        {
            // Items are neither validated nor deduplicated here. Their amounts are only checked
            // against the closing amount in PerformFinalize.
            parsedItems.Add(parsedItem);
        }

        /// <summary>
        /// Фиксирует сумму налогов итога.
        /// </summary>
        /// <param name="parsedTaxGroup">Экземпляр.</param>
        public void AddTicketTax(ParsedTaxGroup parsedTaxGroup)
        {
            // A missing tax group does not throw here. It is recorded so that the failure happens
            // at finalization, and the previous ParsedTaxGroup is kept unchanged.
            if (parsedTaxGroup.TaxGroup == null)
            {
                PreventFinalize(Error.ERR_73H,
                                "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново"
                                    .FillWith(parsedTaxGroup.Percent));
                return;
            }

            ParsedTaxGroup = parsedTaxGroup;
        }

        /// <summary>
        /// Завершает парсинг чека, проводт валидации суммы.
        /// В случае если какая-то проверка не пройдена, оставляет чек в том же состоянии,
        /// в каком он и был.
        /// </summary>
        /// <param name="amount">Сумма при закрытии чека.</param>
        public void PerformFinalize(decimal amount)
        {
            // A repeated call after success does nothing and skips every check, even if items were
            // added after that.
            if (IsFinalized) return;
            // Errors recorded during parsing are only raised here. Only the last recorded error is
            // rethrown, and the rest are written to the debug log. IsFinalized stays false, so the
            // same context can be finalized again and will throw again.
            if (preventFinalizeExceptions.IsNotEmpty())
            {
                Log.Debug("Невозможно финализировать чек возникли ошибки валидации:{0}{1}", Environment.NewLine,
                          preventFinalizeExceptions.Select(x => x.Message).ToString(Environment.NewLine));
                ValidationException lastException = preventFinalizeExceptions.Last();
                throw new ValidationException(lastException.Error, lastException.Message);
            }

            // An empty item list sums to zero, so it passes only when the closing amount is also
            // zero.
            var sum = parsedItems.Sum(x => x.Amount);
            if (sum != amount)
                throw new ValidationException(Error.ERR_FFH,
                                              "Обнаружено не совпадение сумм при закрытии чека. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}"
                                                  .FillWith(sum, amount));

            // When no tax total was accepted, the tax check is skipped entirely.
            if (ParsedTaxGroup != null)
            {
                // Перепроверка сумм итоговых сумм налогов.
                var calculateTaxAmount = Math.Round(amount - ((amount)/(1 + (ParsedTaxGroup.Percent/100))), 2,
                                                    MidpointRounding.AwayFromZero);
                if (calculateTaxAmount != ParsedTaxGroup.Sum)
                    throw new ValidationException(Error.ERR_FFH,
                                                  "Обнаружено не совпадение сумм налогов при закрытии чека. Сумма при парсинге чека: {0}; Сумма при пересчете: {1}"
                                                      .FillWith(ParsedTaxGroup.Sum, calculateTaxAmount));
            }

            // This is set only after every check passes. Any thrown exception leaves the context
            // unfinalized.
            IsFinalized = true;
        }

        private void PreventFinalize(Error error, string message)
        {
            preventFinalizeExceptions.Add(new ValidationException(error, message));
        }
    }
}
