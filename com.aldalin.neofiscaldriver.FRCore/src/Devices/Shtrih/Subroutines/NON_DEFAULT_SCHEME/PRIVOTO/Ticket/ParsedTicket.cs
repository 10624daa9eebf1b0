/*
 * Collects a ticket's parsed items, their discounts and final sums, and an optional ticket-wide
 * tax, then checks them against the amount given when the ticket closes. Validation problems found
 * while parsing are queued through PreventFinalize instead of thrown, so parsing can go on.
 * PerformFinalize rethrows one of those queued errors, or derives each item's finalized amount,
 * checks the parsed tax sum against the calculator, and requires the item total to equal the
 * closing amount. Items must be added before the last-item setters are called.
 */
#region Using directives

using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum;

#endregion

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.PRIVOTO.Ticket
{
	public class ParsedTicket
	{
		#region Dependencies

		private readonly ITaxGroupSumCalculator taxGroupSumCalculator;

		#endregion

		private readonly List<ParsedItem> items;
		private readonly List<ValidationException> preventFinalizeExceptions;

		public OperationType OperationType { get; private set; }

		public IEnumerable<ParsedItem> Items
		{
			get { return items; }
		}

		public ParsedTax ParsedTicketTax { get; private set; }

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
			// Last() throws InvalidOperationException when no item has been added yet, so an item
			// must come first.
			items.Last().Discount = new ParsedModifier(sum, percent, text);
		}

		public void AddTicketTax(ParsedTax parsedTicketTax)
		{
			// A tax without a group is not stored; the error is queued and raised only at
			// finalize, and any earlier ParsedTicketTax stays.
			if (parsedTicketTax.TaxGroup == null)
				PreventFinalize(
					Error.ERR_73H, "Налог с процентом {0}% не задан. Задайте в таблице №6 'Налоговые ставки' налог с {0}% и проведите операцию заново".FillWith(parsedTicketTax.Percent));
			else
				ParsedTicketTax = parsedTicketTax;
		}

		public void SetFinalSumToLastItem(decimal sum)
		{
			items.Last().Amount = sum;
		}

		public void PreventFinalize(Error error, string message)
		{
			preventFinalizeExceptions.Add(new ValidationException(error, message));
		}

		public void PerformFinalize(decimal amountOnCloseTicket)
		{
			if (preventFinalizeExceptions.IsNotEmpty())
			{
				Log.Debug("Невозможно финализировать чек возникли ошибки валидации:{0}{1}", System.Environment.NewLine, preventFinalizeExceptions.Select(x => x.Message).ToString(System.Environment.NewLine));
				// Only the last queued error is rethrown; earlier ones appear only in the debug
				// log.
				var e = preventFinalizeExceptions.Last();
				throw new ValidationException(e.Error, e.Message);
			}
			
			foreach (var item in items)
			{
				item.FinalizedAmount = item.Amount;

				// Only a fixed discount sum is subtracted; a discount carrying just a percent
				// leaves the amount unchanged.
				if (item.Discount != null && item.Discount.Sum.HasValue)
					item.FinalizedAmount -= item.Discount.Sum.Value;
			}
			
			if (ParsedTicketTax != null && ParsedTicketTax.Sum.HasValue)
			{
				var calcsum = taxGroupSumCalculator.Calculate(amountOnCloseTicket, ParsedTicketTax.TaxGroup).AffectedSum;
				var taxsum = ParsedTicketTax.Sum.Value;

				if (calcsum != taxsum)
					throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм налогов при закрытии чека. Сумма при парсинге чека: {0}; Вычислено: {1}".FillWith(taxsum, calcsum));
			}

			// Example: items of 100 and 50, the second with a discount of 10, give 140, which must
			// equal amountOnCloseTicket exactly.
			var finalAmount = items.Sum(x => x.FinalizedAmount);

			if (finalAmount != amountOnCloseTicket)
				throw new ValidationException(Error.ERR_FFH, "Обнаружено не совпадение сумм при закрытии чека. Сумма при парсинге чека: {0}; Сумма при закрытии чека: {1}".FillWith(finalAmount, amountOnCloseTicket));
		}
	}
}
