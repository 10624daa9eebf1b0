/*
 * Parses a receipt printed as a header, an item block and a footer into fiscal-memory items, using
 * seven regular expressions from the behaviour settings. Each open builds a new ParsedTicket and a
 * Stateless machine that starts in HEADER and ignores printed lines until the items-begin pattern
 * matches. In ITEMS it collects name, item, discount and final-sum lines until the items-end
 * pattern, and in FOOTER it reads ticket tax lines. Close runs PerformFinalize first, then sends
 * each item and a close carrying at most one ticket tax group. Unconfigured transitions are
 * reported as ERR_73H.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.PRIVOTO.Ticket
{
	[Subroutine("PRIVOTO")]
	public class TicketSubroutine : AbstractSubroutine
	{
		/// <summary>
		/// Flow: READY to HEADER on open, HEADER to ITEMS on the begin marker, and ITEMS to FOOTER
		/// on the end marker. CLOSED and CANCELED accept nothing until the next open rebuilds the
		/// machine.
		/// </summary>
		private enum State
		{
			READY,
			HEADER,
			ITEMS,
			FOOTER,
			CLOSED,
			CANCELED
		}

		private enum Trigger
		{
			PRINT,
			OPEN,
			CLOSE,
			CANCEL
		}

		/// <summary>
		/// Settings keys. Unlike the MPOS2 subroutine, no combination of patterns is rejected at
		/// construction.
		/// </summary>
		private const string REGEX_ITEMS_BEGIN_KEY = "RegEx.ItemsBegin";
		private const string REGEX_ITEMS_END_KEY = "RegEx.ItemsEnd";
		private const string REGEX_ITEM_SEPARATOR_KEY = "RegEx.Item.Separator";
		private const string REGEX_ITEM_QUANTITY_PRICE_SUM_KEY = "RegEx.Item.QuantityPriceSum";
		private const string REGEX_ITEM_DISCOUNT_KEY = "RegEx.Item.Discount";
		private const string REGEX_ITEM_FINAL_SUM_KEY = "RegEx.Item.Final.Sum";
		private const string REGEX_TICKET_TAX_KEY = "RegEx.Ticket.Tax";

		/// <summary>
		/// An empty pattern disables its check, because TryMatch returns false for it. An empty
		/// begin pattern keeps the machine in HEADER, where close is not accepted.
		/// </summary>
		private readonly string regexItemsBegin;
		private readonly string regexItemsEnd;
		private readonly string regexItemSeparator;
		private readonly string regexItemQuantityPriceSum;
		private readonly string regexItemDiscount;
		private readonly string regexItemFinalSum;
		private readonly string regexTicketTax;

		/// <summary>
		/// Recreated on every open, with the fiscal memory's tax group sum calculator.
		/// </summary>
		private ParsedTicket currentParsedTicket;
		/// <summary>
		/// Name lines gathered since the last item, final sum or separator; they become the text of
		/// the next item line.
		/// </summary>
		private string currentItemName;

		private StateMachine<State, Trigger> currentTicketParser;
		private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
		private StateMachine<State, Trigger>.TriggerWithParameters<BasePrintStringMessageHandler> currentCommandPrint;
		private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;
		private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;


		public TicketSubroutine(DeviceContext context) : base(context)
		{
			Dictionary<string, string> settings = new BasicKeyValueParser(false)
				.Parse(context.BehaviourConfiguration.Settings, new[]
				{
					REGEX_ITEMS_BEGIN_KEY,
					REGEX_ITEMS_END_KEY,
					REGEX_ITEM_SEPARATOR_KEY,
					REGEX_ITEM_QUANTITY_PRICE_SUM_KEY,
					REGEX_ITEM_DISCOUNT_KEY,
					REGEX_ITEM_FINAL_SUM_KEY,
					REGEX_TICKET_TAX_KEY
				});

			regexItemsBegin = settings.ValueOrDefault(REGEX_ITEMS_BEGIN_KEY).IfEmpty(string.Empty);
			regexItemsEnd = settings.ValueOrDefault(REGEX_ITEMS_END_KEY).IfEmpty(string.Empty);
			regexItemSeparator = settings.ValueOrDefault(REGEX_ITEM_SEPARATOR_KEY).IfEmpty(string.Empty);
			regexItemQuantityPriceSum = settings.ValueOrDefault(REGEX_ITEM_QUANTITY_PRICE_SUM_KEY).IfEmpty(string.Empty);
			regexItemDiscount = settings.ValueOrDefault(REGEX_ITEM_DISCOUNT_KEY).IfEmpty(string.Empty);
			regexItemFinalSum = settings.ValueOrDefault(REGEX_ITEM_FINAL_SUM_KEY).IfEmpty(string.Empty);
			regexTicketTax = settings.ValueOrDefault(REGEX_TICKET_TAX_KEY).IfEmpty(string.Empty);

			Log.Debug(builder => builder
				.AppendFormat("({0}) Загружены следующие настройки: ", "PRIVOTO").AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEMS_BEGIN_KEY, regexItemsBegin).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEMS_END_KEY, regexItemsEnd).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEM_SEPARATOR_KEY, regexItemSeparator).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEM_QUANTITY_PRICE_SUM_KEY, regexItemQuantityPriceSum).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEM_DISCOUNT_KEY, regexItemDiscount).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_ITEM_FINAL_SUM_KEY, regexItemFinalSum).AppendLine()
				.AppendFormat("{0}=[{1}]", REGEX_TICKET_TAX_KEY, regexTicketTax).AppendLine());
		}

		/// <summary>
		/// Runs only while the context has a current ticket message. Transition errors become
		/// ERR_73H, and other exceptions propagate.
		/// </summary>
		public override void Perform(AbstractMessageHandler message)
		{
			try
			{
				AbstractMessageHandler ticketLast = Context.Ticket.Last;

				if (ticketLast != null)
				{
					Process(message);
				}
			}
			catch (InvalidTransitionException ex)
			{
				Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + ex.Message);
			}
		}

		private void Process(AbstractMessageHandler message)
		{
			// Open rebuilds the machine, so it restarts parsing from any state.
			if (message is OpenTicketMessageHandler)
			{
				ConfigureTicketParser();
				currentTicketParser.Fire(currentCommandOpen, (OpenTicketMessageHandler)message);
			}

			if (message is CloseTicketMessageHandler)
			{
				currentTicketParser.Fire(currentCommandClose, (CloseTicketMessageHandler)message);
			}

			if (message is CancelTicketMessageHandler)
			{
				currentTicketParser.Fire(currentCommandCancel, (CancelTicketMessageHandler)message);
			}

			if (message is BasePrintStringMessageHandler)
			{
				currentTicketParser.Fire(currentCommandPrint, (BasePrintStringMessageHandler)message);
			}
		}

		/// <summary>
		/// Close is accepted in ITEMS and FOOTER, so a receipt without an end marker can still
		/// close; in HEADER it is rejected. In HEADER and ITEMS the print handler's returned state
		/// decides whether the machine stays or moves.
		/// </summary>
		private void ConfigureTicketParser()
		{
			currentTicketParser = new StateMachine<State, Trigger>(State.READY);
			currentCommandOpen = currentTicketParser.SetTriggerParameters<OpenTicketMessageHandler>(Trigger.OPEN);
			currentCommandPrint = currentTicketParser.SetTriggerParameters<BasePrintStringMessageHandler>(Trigger.PRINT);
			currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
			currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

			currentTicketParser.OnUnhandledTrigger(OnUnhandledTrigger);

			currentTicketParser.Configure(State.READY)
				.PermitDynamic(currentCommandOpen, handler => OnOpen(handler, State.HEADER))
				.PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

			currentTicketParser.Configure(State.HEADER)
				.PermitDynamic(currentCommandPrint, handler => OnPrintHeader(handler, State.ITEMS, State.HEADER))
				.PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

			currentTicketParser.Configure(State.ITEMS)
				.PermitDynamic(currentCommandPrint, handler => OnPrintItems(handler, State.FOOTER, State.ITEMS))
				.PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
				.PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

			currentTicketParser.Configure(State.FOOTER)
				.PermitDynamic(currentCommandPrint, handler => OnPrintFooter(handler, State.FOOTER))
				.PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
				.PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));
		}

		private void OnUnhandledTrigger(State state, Trigger trigger)
		{
			throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]"
				.FillWith(state, trigger));
		}

		private State OnOpen(OpenTicketMessageHandler handler, State nextState)
		{
			// The name is reset so that text from a previous receipt cannot prefix the first item.
			currentItemName = string.Empty;
			currentParsedTicket = new ParsedTicket(handler.OperationType, Context.FiscalMemory.TaxGroupSumCalculator);

			Context.FiscalMemory.Ticket.Open(new OpenMessageData { OperationType = handler.OperationType });
			return nextState;
		}

		/// <summary>
		/// Header lines are discarded, and the line matching the begin marker is not itself parsed
		/// as an item.
		/// </summary>
		private State OnPrintHeader(BasePrintStringMessageHandler handler, State nextState, State currentState)
		{
			string text = handler.TextData;

			Match match;

			if (TryMatch(text, regexItemsBegin, out match))
			{
				return nextState;
			}

			return currentState;
		}

		/// <summary>
		/// Unlike MPOS2, the whole TextData of a command is matched as one string, without
		/// splitting into lines. The first match in this order wins, so a line fitting the item
		/// pattern is never taken as a discount, final sum, separator or end marker.
		/// </summary>
		private State OnPrintItems(BasePrintStringMessageHandler handler, State nextState, State currentState)
		{
			string text = handler.TextData;

			Match match;

			if (TryMatch(text, regexItemQuantityPriceSum, out match))
			{
				// The item's text is whatever name was gathered before its numbers line, so name
				// lines must come first.
				currentParsedTicket.AddItem(new ParsedItem(price: match.Groups["price"].Value.ParseDecimalExtended(),
					quantity: match.Groups["quantity"].Value.ParseDecimalExtended(),
					amount: match.Groups["sum"].Value.ParseDecimalExtended(),
					section: Context.TablesManager.SectionsTable.First(),
					text: currentItemName));

				currentItemName = string.Empty;
			}
			else if (TryMatch(text, regexItemDiscount, out match))
			{
				// The discount sum is required and the percent optional; the raw line is passed
				// along as well.
				currentParsedTicket.SetDiscountToLastItem(match.Groups["sum"].Value.ParseDecimalExtended(), match.Groups["percent"].Value.SafelyParseDecimalExtended(), text);
			}
			else if (TryMatch(text, regexItemFinalSum, out match))
			{
				decimal sum = match.Groups["sum"].Value.ParseDecimalExtended();

				currentParsedTicket.SetFinalSumToLastItem(sum);
				// After a final sum the name is reset, so lines between it and the next item line
				// start a fresh name.
				currentItemName = string.Empty;
			}
			else if (TryMatch(text, regexItemSeparator, out match))
			{
				// A separator only resets the name.
				currentItemName = string.Empty;
			}
			else if (TryMatch(text, regexItemsEnd, out match))
			{
				// The end marker moves to FOOTER without touching the name or the items.
				return nextState;
			}
			else
			{
				// Example: from an empty name, "BREAD" gives " BREAD", and a second line "WHITE"
				// gives " BREAD WHITE"; the leading space stays.
				currentItemName = string.Concat(currentItemName, " ", text.Trim());
			}

			return currentState;
		}

		/// <summary>
		/// Footer lines that do not match the ticket tax pattern are ignored. Every matching line
		/// is passed to AddTicketTax, and the state stays FOOTER.
		/// </summary>
		private State OnPrintFooter(BasePrintStringMessageHandler handler, State nextState)
		{
			string text = handler.TextData;

			Match match;

			if (TryMatch(text, regexTicketTax, out match))
			{
				decimal? sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
				decimal percent = match.Groups["percent"].Value.ParseDecimalExtended();

				// The group is the first row whose percent equals the printed one exactly; the
				// percent itself is kept in the ParsedTax beside it.
				TaxGroupData taxGroupData = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));

				currentParsedTicket.AddTicketTax(new ParsedTax(taxGroupData, percent, sum));
			}

			return nextState;
		}

		private State OnClose(CloseTicketMessageHandler handler, State nextState)
		{
			// Called before any Trade, so if it throws, nothing of this receipt is sent to fiscal
			// memory.
			currentParsedTicket.PerformFinalize(handler.Amount);

			foreach (ParsedItem item in currentParsedTicket.Items)
			{
				// Items carry no taxes here; taxes travel only with the close below.
				Context.FiscalMemory.Ticket.Trade(new TradeMessageData
				{
					OperationType = currentParsedTicket.OperationType,
					Section = item.Section,
					Text = item.FinalizedText,
					Price = item.Price,
					Quantity = item.Quantity,
					Amount = item.FinalizedAmount
				});
			}

			TicketDriverPart ticket = Context.FiscalMemory.Ticket;

			ticket.Close(new CloseMessageData
			{
				OperationType = currentParsedTicket.OperationType,
				Amount = handler.Amount,
				ChangeAmount = handler.ChangeAmount,
				Payments = handler.Payments.ToArray(),
				Text = handler.Text,
				Taxes = (currentParsedTicket.ParsedTicketTax != null
					? new[] { currentParsedTicket.ParsedTicketTax.TaxGroup }
					: new TaxGroupData[0])
			});

			return nextState;
		}

		private State OnCancel(CancelTicketMessageHandler handler, State nextState)
		{
			// The cancel amount is the context's ticket total, not a sum of parsed items.
			Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
			{
				OperationType = currentParsedTicket.OperationType,
				Amount = Context.Ticket.TotalAmount
			});

			return nextState;
		}

		/// <summary>
		/// Returns false with a null match for an empty pattern or a failed match, so callers read
		/// groups only after a true result.
		/// </summary>
		private static bool TryMatch(string input, string pattern, out Match match)
		{
			match = null;

			if (pattern.IsEmpty())
			{
				return false;
			}

			var tMatch = Regex.Match(input, pattern, RegexOptions.Compiled);

			if (!tMatch.Success)
			{
				return false;
			}

			match = tMatch;
			return true;
		}
	}
}
