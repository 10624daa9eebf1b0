/*
 * Rebuilds a fiscal ticket for the BELNETOR scheme from the text printed for it. A trade command
 * opens the ticket in fiscal memory, while print-string commands are only buffered. At close they
 * are replayed through a state machine that uses configured regular expressions to find the item
 * block, parse item lines and read ticket-level tax and bonus lines. The close then registers each
 * parsed item not yet accepted as a trade and closes the ticket, and cancel cancels it instead.
 * After either, the machine is rebuilt so the next ticket starts in READY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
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
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.BELNETOR.Ticket
{
    [Subroutine(Schemes.BELNETOR)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// HEADER, ITEMS and FOOTER follow the printed layout; CLOSED and CANCELED have no
        /// configuration, so any trigger there is unhandled.
        /// </summary>
        private enum State
        {
            ITEMS,
            FOOTER,
            CLOSED,
            CANCELED,

            HEADER,
            READY,
        }

        private enum Trigger
        {
            PRINT,
            CLOSE,
            CANCEL,

            TRADE,
        }

        /// <summary>
        /// Setting keys read from the behaviour configuration. Each names a pattern whose named
        /// groups (quantity, price, sum, percent, exciseStamp) the handlers below read.
        /// </summary>
        private const string REGEX_ITEMS_BEGIN_KEY = "RegEx.ItemsBegin";
        private const string REGEX_ITEMS_END_KEY = "RegEx.ItemsEnd";
        private const string REGEX_ITEM_SEPARATOR_KEY = "RegEx.Item.Separator";
        private const string REGEX_ITEM_QUANTITY_PRICE_SUM_KEY = "RegEx.Item.QuantityPriceSum";
        private const string REGEX_ITEM_DISCOUNT_KEY = "RegEx.Item.Discount";
        private const string REGEX_ITEM_TAX_KEY = "RegEx.Item.Tax";
        private const string REGEX_ITEM_FINAL_SUM_KEY = "RegEx.Item.Final.Sum";
        private const string REGEX_ITEM_EXCISE_STAMP_KEY = "RegEx.Item.ExciseStamp";
        private const string REGEX_TICKET_TAX_KEY = "RegEx.Ticket.Tax";
        private const string REGEX_TICKET_BONUS_KEY = "RegEx.Ticket.Bonus";

        private readonly string regexItemsBegin;
        private readonly string regexItemsEnd;
        private readonly string regexItemSeparator;
        private readonly string regexItemQuantityPriceSum;
        private readonly string regexItemDiscount;
        private readonly string regexItemTax;
        private readonly string regexItemFinalSum;
        private readonly string regexItemExciseStamp;
        private readonly string regexTicketTax;
        private readonly string regexTicketBonus;

        /// <summary>
        /// Print commands seen since the last close, cancel or cut. They are fired into the parser
        /// only at close, after the trade has moved it out of READY, which accepts nothing but
        /// TRADE.
        /// </summary>
        private readonly List<BasePrintStringMessageHandler> printStringMessageHandlerBuffer;
        /// <summary>
        /// Created on trade, filled while item lines are replayed, and finalized on close.
        /// </summary>
        private ParsedTicket currentParsedTicket;
        /// <summary>
        /// Text lines between item records accumulate here and become the name of the next item
        /// parsed from a quantity-price-sum line.
        /// </summary>
        private string currentItemName;
        private StateMachine<State, Trigger> currentTicketParser;
        /// <summary>
        /// Typed triggers are recreated with each new machine, so they must come from the same
        /// ConfigureTicketParser call as currentTicketParser.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<BasePrintStringMessageHandler> currentCommandPrint;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseTradeMessageHandler> currentCommandTrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        public TicketSubroutine(DeviceContext context)
            : base(context)
        {
            var settings = new com.aldalin.brasalor.Commons.ParameterStrings.BasicKeyValueParser(false)
                .Parse(context.BehaviourConfiguration.Settings, REGEX_ITEMS_BEGIN_KEY, REGEX_ITEMS_END_KEY, REGEX_ITEM_SEPARATOR_KEY,
                        REGEX_ITEM_QUANTITY_PRICE_SUM_KEY, REGEX_ITEM_DISCOUNT_KEY, REGEX_ITEM_TAX_KEY, REGEX_ITEM_FINAL_SUM_KEY,
                        REGEX_ITEM_EXCISE_STAMP_KEY, REGEX_TICKET_TAX_KEY, REGEX_TICKET_BONUS_KEY);
            // An absent or empty setting leaves its pattern empty, and TryMatch never matches an
            // empty pattern, so that parsing branch is switched off. For example, without an
            // items-end pattern the parser never leaves ITEMS and close is refused.
            regexItemsBegin = settings.ValueOrDefault(REGEX_ITEMS_BEGIN_KEY).IfEmpty(string.Empty);
            regexItemsEnd = settings.ValueOrDefault(REGEX_ITEMS_END_KEY).IfEmpty(string.Empty);
            regexItemSeparator = settings.ValueOrDefault(REGEX_ITEM_SEPARATOR_KEY).IfEmpty(string.Empty);
            regexItemQuantityPriceSum = settings.ValueOrDefault(REGEX_ITEM_QUANTITY_PRICE_SUM_KEY).IfEmpty(string.Empty);
            regexItemDiscount = settings.ValueOrDefault(REGEX_ITEM_DISCOUNT_KEY).IfEmpty(string.Empty);
            regexItemTax = settings.ValueOrDefault(REGEX_ITEM_TAX_KEY).IfEmpty(string.Empty);
            regexItemFinalSum = settings.ValueOrDefault(REGEX_ITEM_FINAL_SUM_KEY).IfEmpty(string.Empty);
            regexItemExciseStamp = settings.ValueOrDefault(REGEX_ITEM_EXCISE_STAMP_KEY).IfEmpty(string.Empty);
            regexTicketTax = settings.ValueOrDefault(REGEX_TICKET_TAX_KEY).IfEmpty(string.Empty);
            regexTicketBonus = settings.ValueOrDefault(REGEX_TICKET_BONUS_KEY).IfEmpty(string.Empty);

            // Tax is taken either per item in ITEMS or for the whole ticket in FOOTER, never both,
            // so configuring both stops construction.
            if (regexItemTax.IsNotEmpty() && regexTicketTax.IsNotEmpty())
            {
                throw new Exception("Недопустимо одновременное указание регулярных выражений для ключей {0} и {1}".FillWith(REGEX_ITEM_TAX_KEY, REGEX_TICKET_TAX_KEY));
            }

            Log.Debug(builder => builder
                .AppendFormat("({0}) Загружены следующие настройки: ", Schemes.BELNETOR).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEMS_BEGIN_KEY, regexItemsBegin).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEMS_END_KEY, regexItemsEnd).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_SEPARATOR_KEY, regexItemSeparator).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_QUANTITY_PRICE_SUM_KEY, regexItemQuantityPriceSum).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_DISCOUNT_KEY, regexItemDiscount).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_TAX_KEY, regexItemTax).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_FINAL_SUM_KEY, regexItemFinalSum).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_EXCISE_STAMP_KEY, regexItemExciseStamp).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_TAX_KEY, regexTicketTax).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_BONUS_KEY, regexTicketBonus).AppendLine()
            );

            ConfigureTicketParser();

            printStringMessageHandlerBuffer = new List<BasePrintStringMessageHandler>();
        }

        /// <summary>
        /// Only invalid transitions become error 73h; other exceptions propagate to the caller.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                Process(message);
            }
            catch (InvalidTransitionException exception)
            {
                Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + exception.Message);
            }
        }

        private void Process(AbstractMessageHandler message)
        {
            // Prints are only collected here; they are not fired until a close arrives.
            if (message is BasePrintStringMessageHandler)
            {
                printStringMessageHandlerBuffer.Add((BasePrintStringMessageHandler)message);
            }

            if (message is BaseTradeMessageHandler)
            {
                // A trade is fired at once and opens the ticket from READY. A second trade before
                // close or cancel finds the machine in HEADER, where TRADE is unhandled, and
                // yields error 73h.
                currentTicketParser.Fire(currentCommandTrade, (BaseTradeMessageHandler)message);
            }

            if (message is CloseTicketMessageHandler)
            {
                try
                {
                    // Replaying in arrival order lets header lines printed before the trade still
                    // be parsed, since the machine has been in HEADER since that trade.
                    foreach (var handler in printStringMessageHandlerBuffer)
                        currentTicketParser.Fire(currentCommandPrint, handler);
                }
                finally
                {
                    // Clearing in finally keeps the same lines from being replayed if one of them
                    // throws; in that case close is not fired and the parser is not rebuilt.
                    printStringMessageHandlerBuffer.Clear();
                }

                // Close is permitted only in FOOTER, so the replay must have matched both the
                // items-begin and items-end patterns; otherwise this throws and error 73h is
                // returned.
                currentTicketParser.Fire(currentCommandClose, (CloseTicketMessageHandler)message);
                // A fresh machine starting in READY for the next ticket.
                ConfigureTicketParser();
            }

            if (message is CancelTicketMessageHandler)
            {
                // Buffered prints are not replayed for cancel, so after a trade the machine is
                // still in HEADER. Without a trade, READY rejects CANCEL, and because the
                // exception leaves this block, the parser and buffer stay as they were.
                currentTicketParser.Fire(currentCommandCancel, (CancelTicketMessageHandler)message);
                ConfigureTicketParser();
                printStringMessageHandlerBuffer.Clear();
            }

            // A cut discards the prints collected so far, so they are not replayed at the next
            // close.
            if (message is CutBillMessageHandler)
            {
                printStringMessageHandlerBuffer.Clear();
            }
        }

        private void ConfigureTicketParser()
        {
            // READY takes TRADE to HEADER, and HEADER stays put until a line matches items-begin,
            // then moves to ITEMS. ITEMS stays until a line matches items-end, then moves to
            // FOOTER. FOOTER keeps PRINT on itself and takes CLOSE to CLOSED, and CANCEL is
            // allowed from HEADER, ITEMS and FOOTER.
            currentTicketParser = new StateMachine<State, Trigger>(State.READY);

            currentCommandPrint = currentTicketParser.SetTriggerParameters<BasePrintStringMessageHandler>(Trigger.PRINT);
            currentCommandTrade = currentTicketParser.SetTriggerParameters<BaseTradeMessageHandler>(Trigger.TRADE);
            currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

            // Any trigger not configured for the current state throws InvalidTransitionException,
            // which Perform turns into error 73h.
            currentTicketParser.OnUnhandledTrigger(OnUnhandledTrigger);

            currentTicketParser.Configure(State.READY)
                .PermitDynamic(currentCommandTrade, handler => OnOpen(handler, State.HEADER));

            currentTicketParser.Configure(State.HEADER)
                .PermitDynamic(currentCommandPrint, handler => OnPrintHeader(handler, State.ITEMS, State.HEADER))
                .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.ITEMS)
                .PermitDynamic(currentCommandPrint, handler => OnPrintItems(handler, State.FOOTER, State.ITEMS))
                .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.FOOTER)
                .PermitDynamic(currentCommandPrint, handler => OnPrintFooter(handler, State.FOOTER))
                .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));
        }

        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        private State OnOpen(BaseTradeMessageHandler handler, State nextState)
        {
            // Resets the pending name and starts a new parsed ticket with the trade's operation
            // type and the fiscal memory tax calculator, before opening the fiscal ticket.
            currentItemName = string.Empty;
            currentParsedTicket = new ParsedTicket(handler.OperationType, Context.FiscalMemory.TaxGroupSumCalculator);

            Context.FiscalMemory.Ticket.Open(new OpenMessageData
            {
                OperationType = handler.OperationType
            });

            return nextState;
        }

        private State OnPrintHeader(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            var text = handler.TextData;

            Match matchHeaderBegin;
            // The items-begin line itself is consumed; only lines after it are parsed as items.
            return TryMatch(text, regexItemsBegin, out matchHeaderBegin) ? nextState : currentState;
        }

        private State OnPrintItems(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            var text = handler.TextData;

            Match match;
            // Checks run in this order and the first match wins, so a line matching both the
            // quantity-price-sum pattern and another pattern is taken as an item record.
            if (TryMatch(text, regexItemQuantityPriceSum, out match))
            {
                // Each item goes to the first section of the sections table and takes the
                // accumulated name. For example, lines "Milk" and "1 L" before its quantity line
                // give the name " Milk 1 L".
                currentParsedTicket.AddItem(new ParsedItem
                {
                    Quantity = match.Groups["quantity"].Value.ParseDecimalExtended(),
                    Price = match.Groups["price"].Value.ParseDecimalExtended(),
                    Amount = match.Groups["sum"].Value.ParseDecimalExtended(),
                    Section = Context.TablesManager.SectionsTable.First(),
                    Text = currentItemName
                });
                currentItemName = string.Empty;
            }
            else if (TryMatch(text, regexItemExciseStamp, out match))
            {
                // Excise stamp, discount, tax and final-sum lines all apply to the item added
                // last.
                var exciseStamp = match.Groups["exciseStamp"].Value;
                currentParsedTicket.SetExciseStampToLastItem(exciseStamp);
            }
            else if (TryMatch(text, regexItemDiscount, out match))
            {
                var sum = match.Groups["sum"].Value.ParseDecimalExtended();
                // Here the discount percent uses the safe parse and the sum the strict one; the
                // tax branch below does the opposite.
                var percent = match.Groups["percent"].Value.SafelyParseDecimalExtended();
                currentParsedTicket.SetDiscountToLastItem(sum, percent, text);
            }
            else if (TryMatch(text, regexItemTax, out match))
            {
                var sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                var percent = match.Groups["percent"].Value.ParseDecimalExtended();
                // The tax group comes from the first row of the tax groups table whose percent
                // equals the parsed percent.
                var taxGroup = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                currentParsedTicket.SetTaxGroupToLastItem(taxGroup, percent, sum);
            }
            else if (TryMatch(text, regexItemFinalSum, out match))
            {
                var sum = match.Groups["sum"].Value.ParseDecimalExtended();
                currentParsedTicket.SetFinalSumToLastItem(sum);
                // A final-sum line ends the item, so the next name starts empty.
                currentItemName = string.Empty;
            }
            else if (TryMatch(text, regexItemSeparator, out match))
            {
                currentItemName = string.Empty;
            }
            else
            {
                // Only lines matching none of the item patterns are tested against items-end; a
                // line that fails this test too is appended to the pending name.
                if (TryMatch(text, regexItemsEnd, out match))
                {
                    return nextState;
                }
                else
                {
                    currentItemName += " " + text.Trim();
                }
            }

            return currentState;
        }

        private State OnPrintFooter(BasePrintStringMessageHandler handler, State nextState)
        {
            var text = handler.TextData;

            Match match;
            // A ticket-level tax line sets the same tax group on every parsed item, and a bonus
            // line sets the ticket bonus. Any other line is ignored, and the state stays FOOTER.
            if (TryMatch(text, regexTicketTax, out match))
            {
                var sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                var percent = match.Groups["percent"].Value.ParseDecimalExtended();
                var taxGroup = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                currentParsedTicket.SetTaxGroupToEachItem(taxGroup, percent, sum);
            }
            else if (TryMatch(text, regexTicketBonus, out match))
            {
                var bonus = match.Groups["sum"].Value.ParseDecimalExtended();
                currentParsedTicket.SetBonus(bonus);
            }

            return nextState;
        }

        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            // Finalizing with the close command's amount comes before the trades, which send each
            // item's FinalizedAmount.
            currentParsedTicket.PerformFinalize(handler.Amount);
            // Only items not yet accepted are sent, and each is marked accepted after its trade,
            // so items already sent are not sent again.
            foreach (var item in currentParsedTicket.Items.Where(x => x.IsNotAccepted))
            {
                Context.FiscalMemory.Ticket.Trade(new TradeMessageData
                {
                    OperationType = currentParsedTicket.OperationType,
                    Section = item.Section,
                    Text = item.Text,
                    ExciseStamp = item.ExciseStamp,
                    PhysicalLabel = item.PhysicalLabel,
                    ProductId = item.ProductId,
                    Barcode = item.Barcode,
                    MeasureUnitCode = item.MeasureUnitCode,
                    Price = item.Price,
                    Quantity = item.Quantity,
                    Amount = item.FinalizedAmount,
                    Taxes = item.ParsedTaxes.Select(x => x.TaxGroup).ToArray()
                });

                item.MarkAsAccepted();
            }

            // The closing amount, change, payments and text come from the close command, not from
            // the parsed sums.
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

        private State OnCancel(CancelTicketMessageHandler handler, State nextState)
        {
            // The cancelled amount is the context ticket's total rather than a parsed sum.
            // currentParsedTicket is set here because CANCEL is configured only in states reached
            // after OnOpen.
            Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
            {
                OperationType = currentParsedTicket.OperationType, 
                Amount = Context.Ticket.TotalAmount
            });
            return nextState;
        }

        private static bool TryMatch(string input, string pattern, out Match match)
        {
            match = null;
            // An empty pattern means the check is off.
            if (pattern.IsEmpty())
                return false;

            // On failure match stays null, so callers read it only after a true result.
            var _match = Regex.Match(input, pattern, RegexOptions.Compiled);
            if (!_match.Success)
                return false;

            match = _match;
            return true;
        }
    }
}
