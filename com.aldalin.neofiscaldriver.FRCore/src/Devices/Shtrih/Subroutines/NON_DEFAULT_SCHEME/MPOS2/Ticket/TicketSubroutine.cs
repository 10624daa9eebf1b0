/*
 * Turns the text a host prints during a receipt into fiscal-memory items, using up to three
 * regular expressions read from the behaviour settings. Each open builds a fresh ParsedTicket and
 * a Stateless state machine. Print commands then feed lines through OnPrintItems, which buffers
 * free text, creates an item whenever a price/quantity/sum line matches and attaches tax groups
 * from item or ticket tax lines. On close, PerformFinalize checks the parsed total against the
 * close amount before any Trade or Close is sent to fiscal memory. Transitions that are not
 * configured end as ERR_73H.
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
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.MPOS2.Ticket
{
    [Subroutine(Mode.MPOS2)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Settings keys. Each value is a pattern whose named groups the parser reads: price,
        /// quantity and sum for items, and percent with an optional sum for taxes.
        /// </summary>
        private const string REGEX_ITEM_PRICE_QUANTITY_SUM_KEY = "RegEx.Item.PriceQuantitySum";
        private const string REGEX_ITEM_TAX_KEY = "RegEx.Item.Tax";
        private const string REGEX_TICKET_TAX_KEY = "RegEx.Ticket.Tax";

        /// <summary>
        /// An empty pattern switches its branch in OnPrintItems off, because TryMatch returns false
        /// for it.
        /// </summary>
        private readonly string regexItemPriceQuantitySum;
        private readonly string regexItemTax;
        private readonly string regexTicketTax;

        /// <summary>
        /// Recreated in OnOpen; the items, taxes and held-back errors of one receipt live here
        /// until OnClose.
        /// </summary>
        private ParsedTicket currentParsedTicket;
        /// <summary>
        /// Unmatched lines since the last item; the last two of them become the next item's text.
        /// </summary>
        private readonly List<string> currentPrintBuffer;

        /// <summary>
        /// Replaced on every open together with the four trigger handles, which belong to that
        /// machine instance and must be recreated with it.
        /// </summary>
        private StateMachine<State, Trigger> currentTicketParser;
        private StateMachine<State, Trigger>.TriggerWithParameters<BasePrintStringMessageHandler> currentCommandPrint;
        private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        /// <summary>
        /// CLOSED and CANCELED have no configured transitions, so any further command lands in
        /// OnUnhandledTrigger until the next open rebuilds the machine.
        /// </summary>
        private enum State
        {
            ITEMS,
            CLOSED,
            CANCELED,
            READY
        }

        private enum Trigger
        {
            PRINT,
            OPEN,
            CLOSE,
            CANCEL
        }

        public TicketSubroutine(DeviceContext context) : base(context)
        {
            currentPrintBuffer = new List<string>();

            Dictionary<string, string> parameters = new BasicKeyValueParser().Parse(context.BehaviourConfiguration.Settings, REGEX_ITEM_PRICE_QUANTITY_SUM_KEY, REGEX_ITEM_TAX_KEY, REGEX_TICKET_TAX_KEY);
            regexItemPriceQuantitySum = parameters.ValueOrDefault(REGEX_ITEM_PRICE_QUANTITY_SUM_KEY).IfEmpty(string.Empty);
            regexItemTax = parameters.ValueOrDefault(REGEX_ITEM_TAX_KEY).IfEmpty(string.Empty);
            regexTicketTax = parameters.ValueOrDefault(REGEX_TICKET_TAX_KEY).IfEmpty(string.Empty);

            // Item and ticket tax patterns exclude each other, because both assign taxes to the
            // same items and a ticket tax line would overwrite per-item taxes. Construction fails
            // when both are set.
            if (regexItemTax.IsNotEmpty() && regexTicketTax.IsNotEmpty())
            {
                throw new Exception("Недопустимо одновременное указание регулярных выражений для ключей {0} и {1}".FillWith(REGEX_ITEM_TAX_KEY, REGEX_TICKET_TAX_KEY));
            }

            // Logs the effective patterns; an empty one shows as [].
            Log.Debug(builder => builder
                .AppendFormat("({0}) Загружены следующие настройки: ", Mode.MPOS2)
                .AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_PRICE_QUANTITY_SUM_KEY, regexItemPriceQuantitySum)
                .AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_TAX_KEY, regexItemTax)
                .AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_TAX_KEY, regexTicketTax)
                .AppendLine());
        }

        /// <summary>
        /// Commands are processed only while the context has a current ticket message; otherwise
        /// the message is ignored.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                AbstractMessageHandler ticket = Context.Ticket.Last;
                if (ticket != null)
                {
                    Process(message);
                }
            }
            catch (InvalidTransitionException e)
            {
                // Only transition errors become a return code here. A ValidationException from
                // PerformFinalize, or an error from fiscal memory, propagates to the caller.
                Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + e.Message);
            }
        }

        private void Process(AbstractMessageHandler message)
        {
            // Open always builds a new machine, so it restarts parsing from any state and drops an
            // unfinished parsed receipt. The checks are separate ifs, so a message matching more
            // than one type fires each matching trigger in turn.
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
        /// READY accepts open (to ITEMS) and cancel. ITEMS accepts any number of prints, then close
        /// or cancel. PermitDynamic runs the handler to choose the target, so the work happens
        /// inside Fire, and a throwing handler leaves the state unchanged.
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
                               .PermitDynamic(currentCommandOpen, handler => OnOpen(handler, State.ITEMS))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED))
                               ;
            currentTicketParser.Configure(State.ITEMS)
                               .PermitDynamic(currentCommandPrint, handler => OnPrintItems(handler, State.ITEMS))
                               .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED))
                               ;
        }

        /// <summary>
        /// Caught in Perform and reported as ERR_73H; for example, a print after close names state
        /// [CLOSED] and trigger [PRINT].
        /// </summary>
        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        /// <summary>
        /// The buffer is cleared so that text printed before this receipt cannot become its first
        /// item's name.
        /// </summary>
        private State OnOpen(OpenTicketMessageHandler handler, State nextState)
        {
            currentParsedTicket = new ParsedTicket(handler.OperationType);
            currentPrintBuffer.Clear();
            Context.FiscalMemory.Ticket.Open(new OpenMessageData
            {
                OperationType = handler.OperationType,
            });
            return nextState;
        }

        private State OnPrintItems(BasePrintStringMessageHandler handler, State nextState)
        {
            // CRLF is turned into LF before splitting, so both line-ending styles give the same
            // lines.
            string[] lines = handler.TextData.Replace("\r\n", "\n").Split("\n");
            // Each line is split again using the line length of the font the command prints with,
            // and patterns are matched against those pieces.
            int lineLength = GetLineLength(handler);

            foreach (string line in lines)
            {
                foreach (string subLine in line.Split(lineLength))
                {
                    Match match;

                    // The checks run in this order and the first match wins, so a piece that fits
                    // both the item and a tax pattern is taken as an item.
                    if (TryMatch(subLine, regexItemPriceQuantitySum, out match)) // если получилось распарсить строку элемента чека
                    {
                        // Example: with buffer "A", "B", "C", Skip(1) keeps "B" and "C", and the
                        // aggregate gives " B C" with a leading space. An empty buffer gives an
                        // empty text.
                        IEnumerable<string> linesButLast = currentPrintBuffer.AsEnumerable();
                        if (currentPrintBuffer.Count > 2) linesButLast = currentPrintBuffer.Skip(currentPrintBuffer.Count - 2);
                        string lastLines = linesButLast.Aggregate(string.Empty, (current, x) => current + " " + x);

                        // Every item is booked to the first row of the sections table, and First
                        // throws if that table is empty.
                        currentParsedTicket.AddItem(new ParsedItem(
                            match.Groups["price"].Value.ParseDecimalExtended(), 
                            match.Groups["quantity"].Value.ParseDecimalExtended(),
                            match.Groups["sum"].Value.ParseDecimalExtended(),
                            Context.TablesManager.SectionsTable.First(),
                            lastLines
                        ));
                        // Buffered lines older than the last two are dropped here with the rest.
                        currentPrintBuffer.Clear();
                    }
                    else if (TryMatch(subLine, regexItemTax, out match)) // если получилось распарсить строку налога для элемента чека
                    {
                        // The tax sum may be missing, but the percent may not. The group is the
                        // first table row whose percent is exactly equal; if CreateFrom yields
                        // null, the error is held back until close.
                        decimal? sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                        decimal percent = match.Groups["percent"].Value.ParseDecimalExtended();
                        TaxGroupData taxGroupData = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                        // Replaces the last item's taxes, so a second tax line for the same item
                        // overrides the first.
                        currentParsedTicket.SetTaxGroupToLastItem(taxGroupData, sum);
                    }
                    else if (TryMatch(subLine, regexTicketTax, out match)) // если получилось распарсить строку налога для всего чека (считаем, что этот налог нужно распределить внутри каждой позиции чека)
                    {
                        decimal? sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                        decimal percent = match.Groups["percent"].Value.ParseDecimalExtended();
                        TaxGroupData taxGroupData = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                        // A ticket-wide tax overwrites the taxes of every item parsed so far.
                        currentParsedTicket.SetTaxGroupToEachItem(taxGroupData, sum);
                    }
                    else // если ни элемент, ни налог, не подошло, то считаем, что это некоторый текст, который нужно сохранить, чтобы потом распарсить вместе с другими строками
                    {
                        // Kept as candidate item text until the next item line uses it.
                        currentPrintBuffer.Add(subLine);
                    }
                }
            }

            return nextState;
        }
         
        /// <summary>
        /// PerformFinalize throws on a held-back tax error or a total mismatch before any Trade, so
        /// in that case nothing of this receipt reaches fiscal memory.
        /// </summary>
        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            currentParsedTicket.PerformFinalize(handler.Amount);

            // Items are sent in parse order, each with its finalized amount and its tax groups.
            foreach (ParsedItem parsedItem in currentParsedTicket.Items)
            {
                Context.FiscalMemory.Ticket.Trade(new TradeMessageData
                {
                    OperationType = currentParsedTicket.OperationType,
                    Section = parsedItem.Section,
                    Text = parsedItem.Text,
                    Price = parsedItem.Price,
                    Quantity = parsedItem.Quantity,
                    Amount = parsedItem.FinalizedAmount,
                    Taxes = parsedItem.ParsedTaxes.Select(x => x.TaxGroup).ToArray()
                });
            }

            // Amount, change and payments come from the close command, not from the parsed items.
            Context.FiscalMemory.Ticket.Close(new CloseMessageData
            {
                OperationType = currentParsedTicket.OperationType,
                Amount = handler.Amount,
                ChangeAmount = handler.ChangeAmount,
                Payments = handler.Payments.ToArray(),
                Text = handler.Text
            });
            return nextState;
        }

        /// <summary>
        /// The cancel amount is the context's ticket total, not a sum of parsed items.
        /// </summary>
        private State OnCancel(CancelTicketMessageHandler handler, State nextState)
        {
            Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
            {
                OperationType = currentParsedTicket.OperationType,
                Amount = Context.Ticket.TotalAmount
            });
            return nextState;
        }

        private int GetLineLength(BasePrintStringMessageHandler source)
        {
            IFontSettings actualFont = Context.Printer.ReadFontSettings(GetFont(source));
            return actualFont.LineLength;
        }

        private PrinterFont GetFont(BasePrintStringMessageHandler source)
        {
            // Print commands of any other type fall back to the normal font.
            if (source is PrintStringMessageHandler) return PrinterFont.NORMAL;
            if (source is PrintBoldStringMessageHandler) return PrinterFont.BOLD;
            // Special font numbers are mapped through the emulator's font table.
            if (source is PrintStringWithSpecialFontMessageHandler) return Context.EmulatorFonts.GetFont(((PrintStringWithSpecialFontMessageHandler)source).FontNumber);

            return PrinterFont.NORMAL;
        }

        /// <summary>
        /// Returns false with a null match for an empty pattern or a failed match, so callers read
        /// groups only after a true result.
        /// </summary>
        private static bool TryMatch(string input, string pattern, out Match match)
        {
            match = null;
            if (pattern.IsEmpty()) return false;

            Regex regex = new Regex(pattern, RegexOptions.Compiled);
            Match tempMatch = regex.Match(input);
            if (!tempMatch.Success) return false;

            match = tempMatch;
            return true;
        }
    }
}
