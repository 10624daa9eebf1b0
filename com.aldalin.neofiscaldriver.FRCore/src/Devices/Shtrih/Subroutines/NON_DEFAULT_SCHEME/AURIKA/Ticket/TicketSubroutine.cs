/*
 * Rebuilds a ticket for the AURIKA scheme from the text lines a host prints, then writes it to
 * fiscal memory. Print messages are only buffered as they arrive, and a trade message opens the
 * ticket. On close, the buffered lines are replayed through a state machine: it skips header lines
 * until the items-begin pattern matches, parses items until the items-end pattern matches, then
 * reads the tax line in the footer. The parsed items are then traded and the ticket is closed in
 * fiscal memory. After each close or cancel, the machine is rebuilt in READY and the buffer is
 * emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.AURIKA.Ticket
{
    [Subroutine("AURIKA", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// These are setting names looked up in the behaviour configuration. Each configured
        /// pattern must define the named groups that are read later: sum, section, quantity, price
        /// and percent.
        /// </summary>
        private const string REGEX_ITEMS_BEGIN_KEY = "RegEx.ItemsBegin";
        private const string REGEX_ITEMS_END_KEY = "RegEx.ItemsEnd";
        private const string REGEX_ITEM_QUANTITY_PRICE_KEY = "RegEx.Item.QuantityPrice";
        private const string REGEX_ITEM_SECTION_CODE_SUM_KEY = "RegEx.Item.SectionCodeSum";
        private const string REGEX_TICKET_TAX_KEY = "RegEx.Ticket.Tax";
        private readonly string regexItemsBegin;
        private readonly string regexItemsEnd;
        private readonly string regexItemQuantityPrice;
        private readonly string regexItemSectionCodeSumTaxGroup;
        private readonly string regexTicketTax;
        /// <summary>
        /// Holds print messages from the last close, cancel or cut onward, including any that
        /// arrived before the trade.
        /// </summary>
        private readonly List<BasePrintStringMessageHandler> printStringMessageHandlerBuffer;
        private ParsedTicket currentParsedTicket;
        /// <summary>
        /// Collects the description lines of the item being parsed until its total line arrives.
        /// </summary>
        private StringBuilder currentTextDataBuffer;
        private StateMachine<State, Trigger> currentTicketParser;
        private StateMachine<State, Trigger>.TriggerWithParameters<BasePrintStringMessageHandler> currentCommandPrint;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseTradeMessageHandler> currentCommandTrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        public TicketSubroutine(DeviceContext context)
            : base(context)
        {
            // Only these five keys are read from the settings string.
            var parameters = new BasicKeyValueParser(false, '=', '[', ']').Parse(
                context.BehaviourConfiguration.Settings,
                new[]
                {
                    REGEX_ITEMS_BEGIN_KEY,
                    REGEX_ITEMS_END_KEY,
                    REGEX_ITEM_QUANTITY_PRICE_KEY,
                    REGEX_ITEM_SECTION_CODE_SUM_KEY,
                    REGEX_TICKET_TAX_KEY
                });

            // TryMatch treats an empty pattern as never matching. With an empty items-begin
            // pattern, the parser stays in HEADER for the whole ticket and the close is rejected.
            this.regexItemsBegin = parameters.ValueOrDefault(REGEX_ITEMS_BEGIN_KEY).IfEmpty(string.Empty);
            this.regexItemsEnd = parameters.ValueOrDefault(REGEX_ITEMS_END_KEY).IfEmpty(string.Empty);
            this.regexItemQuantityPrice = parameters.ValueOrDefault(REGEX_ITEM_QUANTITY_PRICE_KEY).IfEmpty(string.Empty);
            this.regexItemSectionCodeSumTaxGroup = parameters.ValueOrDefault(REGEX_ITEM_SECTION_CODE_SUM_KEY).IfEmpty(string.Empty);
            this.regexTicketTax = parameters.ValueOrDefault(REGEX_TICKET_TAX_KEY).IfEmpty(string.Empty);
            
            Log.Debug(builder => builder
                                    .AppendFormat("({0}) Загружены следующие настройки: ", "AURIKA")
                                    .AppendLine()
                                    .AppendFormat("{0}=[{1}]", REGEX_ITEMS_BEGIN_KEY, this.regexItemsBegin)
                                    .AppendLine()
                                    .AppendFormat("{0}=[{1}]", REGEX_ITEMS_END_KEY, this.regexItemsEnd)
                                    .AppendLine()
                                    .AppendFormat("{0}=[{1}]", REGEX_ITEM_QUANTITY_PRICE_KEY, this.regexItemQuantityPrice)
                                    .AppendLine()
                                    .AppendFormat("{0}=[{1}]", REGEX_ITEM_SECTION_CODE_SUM_KEY, this.regexItemSectionCodeSumTaxGroup)
                                    .AppendLine()
                                    .AppendFormat("{0}=[{1}]", REGEX_TICKET_TAX_KEY, this.regexTicketTax)
                                    .AppendLine());

            // The machine has to exist before the first message, because Process fires triggers on
            // it directly.
            ConfigureTicketParser();

            printStringMessageHandlerBuffer = new List<BasePrintStringMessageHandler>();
            currentTextDataBuffer = new StringBuilder();
        }

        /// <summary>
        /// A trigger that is not allowed in the current state is answered with ERR_73H plus the
        /// state and trigger names, instead of being thrown to the caller.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                Process(message);
            }
            catch (InvalidTransitionException e)
            {
                Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + e.Message);
            }
        }

        private void Process(AbstractMessageHandler message)
        {
            // для чеков буфферизируем печать
            // PrintString -> копим в буфер сообщения
            // CutBill -> чистим буфер сообщений (сбрасываем)

            if (message is BasePrintStringMessageHandler)
                printStringMessageHandlerBuffer.Add((BasePrintStringMessageHandler)message);

            // TRADE is permitted only in READY. A second trade before close or cancel reaches
            // OnUnhandledTrigger and ends as ERR_73H.
            if (message is BaseTradeMessageHandler)
                currentTicketParser.Fire(currentCommandTrade, (BaseTradeMessageHandler)message);

            if (message is CloseTicketMessageHandler)
            {
                // Printed lines are parsed only here, in arrival order, so the parser sees the
                // whole ticket text before CLOSE is fired.
                foreach (var handler in printStringMessageHandlerBuffer)
                    currentTicketParser.Fire(currentCommandPrint, handler);

                currentTicketParser.Fire(currentCommandClose, (CloseTicketMessageHandler)message);

                ConfigureTicketParser();
                printStringMessageHandlerBuffer.Clear();
            }

            if (message is CancelTicketMessageHandler)
            {
                // Buffered lines are not replayed before a cancel, so the machine is still in
                // HEADER after the trade. A cancel before any trade is rejected from READY.
                currentTicketParser.Fire(currentCommandCancel, (CancelTicketMessageHandler)message);

                ConfigureTicketParser();
                printStringMessageHandlerBuffer.Clear();
            }

            // A cut discards the buffered lines but leaves the parser state as it is.
            if (message is CutBillMessageHandler)
            {
                printStringMessageHandlerBuffer.Clear();
            }
        }

        /// <summary>
        /// Each call creates a new machine in READY and new parameterised triggers, and the fields
        /// must hold these new triggers because Fire is given them. With PermitDynamic, the
        /// returned state chooses the destination, so the print handlers stay put until their
        /// pattern matches. CLOSED and CANCELED are never configured, so any trigger there is
        /// unhandled.
        /// </summary>
        private void ConfigureTicketParser()
        {
            currentTicketParser = new StateMachine<State, Trigger>(State.READY);

            currentCommandPrint = currentTicketParser.SetTriggerParameters<BasePrintStringMessageHandler>(Trigger.PRINT);
            currentCommandTrade = currentTicketParser.SetTriggerParameters<BaseTradeMessageHandler>(Trigger.TRADE);
            currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

            currentTicketParser
                .OnUnhandledTrigger(OnUnhandledTrigger);

            currentTicketParser
                .Configure(State.READY)
                    .PermitDynamic(currentCommandTrade, handler => OnOpen(handler, State.HEADER));

            currentTicketParser
                .Configure(State.HEADER)
                    .PermitDynamic(currentCommandPrint, handler => OnPrintHeader(handler, State.ITEMS, State.HEADER))
                    .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser
                .Configure(State.ITEMS)
                    .PermitDynamic(currentCommandPrint, handler => OnPrintItems(handler, State.FOOTER, State.ITEMS))
                    .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser
                .Configure(State.FOOTER)
                    .PermitDynamic(currentCommandPrint, handler => OnPrintFooter(handler, State.FOOTER))
                    .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                    .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));
        }
        
        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        /// <summary>
        /// Clearing the text buffer stops leftover lines from a previous ticket from ending up in
        /// the first item's description. Fiscal memory is opened now with only the operation type,
        /// and items are written at close.
        /// </summary>
        private State OnOpen(BaseTradeMessageHandler handler, State nextState)
        {
            currentParsedTicket = new ParsedTicket(handler.OperationType, Context.FiscalMemory.TaxGroupSumCalculator);
            currentTextDataBuffer.Clear();

            Context.FiscalMemory.Ticket.Open(new OpenMessageData { OperationType = handler.OperationType });

            return nextState;
        }

        /// <summary>
        /// Header lines are dropped, including the one that matches items-begin.
        /// </summary>
        private State OnPrintHeader(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            string textData = handler.TextData;
            Match match;

            return TryMatch(textData, regexItemsBegin, out match) ? nextState : currentState;
        }
        
        /// <summary>
        /// Lines that do not match the item-total pattern are joined with no separator to form the
        /// description. For example, "Milk" and "2 x 75.00", then a total line with section 2 and
        /// sum 150.00, give an item in section 2 with amount 150.00. Quantity and price come from
        /// the joined text when the quantity-price pattern matches it; otherwise quantity is 1 and
        /// price is 150.00.
        /// </summary>
        private State OnPrintItems(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            string textData = handler.TextData;
            Match match;

            if (TryMatch(textData, regexItemSectionCodeSumTaxGroup, out match))
            {
                decimal itemAmount = match.Groups["sum"].Value.ParseDecimalExtended();

                int itemSectionNumber = match.Groups["section"].Value.ParseInt();
                // An unknown section number falls back to the first row of the sections table.
                var section = Context.TablesManager.SectionsTable.FirstOrDefault(x => x.Number == itemSectionNumber)
                              ?? Context.TablesManager.SectionsTable.First();

                string itemText = currentTextDataBuffer.ToString();

                decimal itemQuantity = decimal.One;
                decimal itemPrice = itemAmount;

                Match matchQuantityPrice;

                if (TryMatch(itemText, regexItemQuantityPrice, out matchQuantityPrice))
                {
                    // Every match of the quantity-price pattern is removed from the description,
                    // which is then trimmed.
                    itemText = Regex.Replace(itemText, regexItemQuantityPrice, string.Empty).Trim();

                    itemQuantity = matchQuantityPrice.Groups["quantity"].Value.ParseDecimalExtended();
                    itemPrice = matchQuantityPrice.Groups["price"].Value.ParseDecimalExtended();
                }

                currentParsedTicket.AddItem(new ParsedItem(itemQuantity, itemPrice, itemAmount, section, itemText));
                currentTextDataBuffer.Clear();
            }
            else
            {
                // The items-end check runs only when the line is not an item total. The end line
                // itself is not added to the description.
                if (TryMatch(textData, regexItemsEnd, out match))
                    return nextState;

                currentTextDataBuffer.Append(textData);
            }

            return currentState;
        }

        /// <summary>
        /// The machine stays in FOOTER for every line, and only lines matching the tax pattern
        /// record a tax. The tax group is the first table row whose percent equals the parsed
        /// percent exactly.
        /// </summary>
        private State OnPrintFooter(BasePrintStringMessageHandler handler, State nextState)
        {
            string textData = handler.TextData;
            Match match;

            if (TryMatch(textData, regexTicketTax, out match))
            {
                decimal taxAmount = match.Groups["sum"].Value.ParseDecimalExtended();
                decimal taxPercent = match.Groups["percent"].Value.ParseDecimalExtended();

                var taxGroup = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == taxPercent));

                currentParsedTicket.AddTicketTax(new ParsedTax(taxAmount, taxPercent, taxGroup));
            }
            
            return nextState;
        }

        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            // The close amount is passed to the parsed ticket before any items are sent.
            currentParsedTicket.PerformFinalize(handler.Amount);

            // Only items not yet marked accepted are sent, and each one is marked right after its
            // trade is written.
            foreach (var parsedItem in currentParsedTicket.ParsedItems.Where(x => x.IsNotAccepted))
            {
                Context.FiscalMemory.Ticket.Trade(new TradeMessageData
                                       {
                                           OperationType = currentParsedTicket.OperationType,

                                           Section = parsedItem.Section,
                                           Text = parsedItem.Text,
                                           Price = parsedItem.Price,
                                           Quantity = parsedItem.Quantity,
                                           Amount = parsedItem.Amount
                                       });

                parsedItem.MarkAsAccepted();
            }

            // At most one tax group is sent: the one taken from the footer, or an empty array if
            // no tax line matched.
            Context.FiscalMemory.Ticket.Close(new CloseMessageData
                                   {
                                       OperationType = currentParsedTicket.OperationType,

                                       Amount = handler.Amount,
                                       ChangeAmount = handler.ChangeAmount,
                                       Payments = handler.Payments.ToArray(),
                                       Text = handler.Text,
                                       Taxes = currentParsedTicket.ParsedTicketTax != null
                                                   ? new[] { currentParsedTicket.ParsedTicketTax.TaxGroup }
                                                   : new TaxGroupData[0]
                                   });

            return nextState;
        }

        /// <summary>
        /// The amount comes from the context's ticket total, because no parsed items exist at
        /// cancel time.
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

        /// <summary>
        /// Returns false with a null match when the pattern is empty or does not match. Callers
        /// read named groups only after a true result.
        /// </summary>
        private static bool TryMatch(string input, string pattern, out Match match)
        {
            match = null;

            if (pattern.IsEmpty())
                return false;

            var result = Regex.Match(input, pattern, RegexOptions.Compiled);

            if (!result.Success)
                return false;

            match = result;
            
            return true;
        }

        /// <summary>
        /// Member order has no effect, since all transitions are defined in ConfigureTicketParser.
        /// </summary>
        private enum State
        {
            ITEMS,
            FOOTER,
            CLOSED,
            CANCELED,
            HEADER,
            READY
        }

        private enum Trigger
        {
            PRINT,
            CLOSE,
            CANCEL,
            TRADE
        }
    }
}
