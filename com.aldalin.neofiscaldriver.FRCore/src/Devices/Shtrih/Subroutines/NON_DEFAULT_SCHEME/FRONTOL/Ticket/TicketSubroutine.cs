/*
 * Turns the stream of printer commands for one receipt into structured items and records them in
 * fiscal memory. An open command builds a fresh state machine and a fresh ParsedTicket. Each
 * printed line then moves the machine from header to items, into the optional excise-stamp
 * sub-state and back, and finally to the footer. Configured regular expressions decide each move
 * and fill the ticket's items, discounts, markups, taxes and stamps. On close, the ticket is
 * finalized against the paid amount, each item is traded into fiscal memory and the receipt is
 * closed there; a cancel records a cancellation instead.
 */
using System;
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

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.FRONTOL.Ticket
{
    /// <summary>
    /// Registered under the "FRONTOL_v4" scheme. The state machine and the buffers below belong to
    /// the receipt in progress and are replaced on every open command.
    /// </summary>
    [Subroutine("FRONTOL_v4", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Parsing stages of a single receipt. CLOSED and CANCELED get no transitions in
        /// ConfigureTicketParser, so any command that reaches them fails until the next open
        /// rebuilds the machine.
        /// </summary>
        private enum State
        {
            READY,

            HEADER,

            ITEMS,
            /// <summary>
            /// Sub-state entered from ITEMS when an excise-stamp block begins; it returns to ITEMS
            /// when the block ends.
            /// </summary>
            CREATE_ITEM_EXCISE_STAMP,

            FOOTER,

            CLOSED,
            CANCELED,
        }

        /// <summary>
        /// PRINT carries a printed line; OPEN, CLOSE and CANCEL carry the matching receipt commands
        /// as trigger parameters.
        /// </summary>
        private enum Trigger
        {
            PRINT,

            OPEN,
            CLOSE,
            CANCEL,
        }

        /// <summary>
        /// Setting keys read from the behaviour configuration; each one holds a regular expression
        /// that classifies a printed line.
        /// </summary>
        private const string REGEX_ITEMS_BEGIN_KEY = "RegEx.ItemsBegin";
        private const string REGEX_ITEMS_END_KEY = "RegEx.ItemsEnd";
        private const string REGEX_ITEM_SEPARATOR_KEY = "RegEx.Item.Separator";
        private const string REGEX_ITEM_QUANTITY_PRICE_SUM_KEY = "RegEx.Item.QuantityPriceSum";
        private const string REGEX_ITEM_DISCOUNT_KEY = "RegEx.Item.Discount";
        private const string REGEX_ITEM_MARKUP_KEY = "RegEx.Item.Markup";
        private const string REGEX_ITEM_TAX_KEY = "RegEx.Item.Tax";
        private const string REGEX_ITEM_FINAL_SUM_KEY = "RegEx.Item.Final.Sum";

        private const string REGEX_ITEM_EXCISE_STAMP_BEGIN_KEY = "RegEx.Item.ExciseStampBegin";
        private const string REGEX_ITEM_EXCISE_STAMP_KEY = "RegEx.Item.ExciseStamp";
        private const string REGEX_ITEM_EXCISE_STAMP_END_KEY = "RegEx.Item.ExciseStampEnd";

        private const string REGEX_TICKET_DISCOUNT_KEY = "RegEx.Ticket.Discount";
        private const string REGEX_TICKET_MARKUP_KEY = "RegEx.Ticket.Markup";
        private const string REGEX_TICKET_BONUS_KEY = "RegEx.Ticket.Bonus";
        private const string REGEX_TICKET_TAX_KEY = "RegEx.Ticket.Tax";

        /// <summary>
        /// Settings keys passed unchanged to every ParsedTicket, which applies the rounding when
        /// the ticket is finalized.
        /// </summary>
        private const string ROUNDING_METHOD_KEY = "Rounding.Method";
        private const string ROUNDING_PRECISION_KEY = "Rounding.Precision";
        private const string ROUNDING_MINIMUM_SUM_KEY = "Rounding.MinimumSum";

        private readonly string regexItemsBegin;
        private readonly string regexItemsEnd;
        private readonly string regexItemSeparator;
        private readonly string regexItemQuantityPriceSum;
        private readonly string regexItemDiscount;
        private readonly string regexItemMarkup;
        private readonly string regexItemTax;
        private readonly string regexItemFinalSum;
        private readonly string regexItemExciseStampBegin;
        private readonly string regexItemExciseStamp;
        private readonly string regexItemExciseStampEnd;
        private readonly string regexTicketDiscount;
        private readonly string regexTicketMarkup;
        private readonly string regexTicketBonus;
        private readonly string regexTicketTax;

        private readonly RoundingMethod roundingMethod;
        private readonly decimal roundingPrecision;
        private readonly decimal roundingMinimumSum;

        /// <summary>
        /// Ticket being built for the receipt in progress; OnOpen replaces it, and OnClose and
        /// OnCancel read its operation type.
        /// </summary>
        private ParsedTicket currentParsedTicket;

        /// <summary>
        /// Rebuilt by ConfigureTicketParser on every open command, so a new receipt never inherits
        /// state from an abandoned one.
        /// </summary>
        private StateMachine<State, Trigger> currentTicketParser;
        /// <summary>
        /// Text of lines that matched no pattern, gathered until a quantity/price/sum line claims
        /// it as the item name; separator and final-sum lines discard it.
        /// </summary>
        private string currentItemName;
        /// <summary>
        /// Raw excise-stamp text joined from the lines inside a stamp block; it is matched only
        /// when the block ends.
        /// </summary>
        private string currentItemExciseStampName;
        /// <summary>
        /// Typed trigger handles created together with the machine; Process fires through them so
        /// the handler reaches the transition callbacks.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<BasePrintStringMessageHandler> currentCommandPrint;
        private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        public TicketSubroutine(DeviceContext context)
            : base(context)
        {
            // Only the listed keys are read from the settings; any key left out of this list
            // always falls back to its default below.
            var parameters = new BasicKeyValueParser(false).Parse(context.BehaviourConfiguration.Settings,
                REGEX_ITEMS_BEGIN_KEY,
                REGEX_ITEMS_END_KEY,
                REGEX_ITEM_SEPARATOR_KEY,
                REGEX_ITEM_QUANTITY_PRICE_SUM_KEY,
                REGEX_ITEM_DISCOUNT_KEY,
                REGEX_ITEM_MARKUP_KEY,
                REGEX_ITEM_TAX_KEY,
                REGEX_ITEM_FINAL_SUM_KEY,
                REGEX_ITEM_EXCISE_STAMP_BEGIN_KEY,
                REGEX_ITEM_EXCISE_STAMP_KEY,
                REGEX_ITEM_EXCISE_STAMP_END_KEY,
                REGEX_TICKET_DISCOUNT_KEY,
                REGEX_TICKET_MARKUP_KEY,
                REGEX_TICKET_BONUS_KEY,
                REGEX_TICKET_TAX_KEY,

                ROUNDING_METHOD_KEY,
                ROUNDING_PRECISION_KEY,
                ROUNDING_MINIMUM_SUM_KEY);

            // A missing pattern becomes an empty string, and TryMatch treats an empty pattern as
            // never matching, so leaving out a key switches that kind of line off.
            this.regexItemsBegin = parameters.ValueOrDefault(REGEX_ITEMS_BEGIN_KEY).IfEmpty(string.Empty);
            this.regexItemsEnd = parameters.ValueOrDefault(REGEX_ITEMS_END_KEY).IfEmpty(string.Empty);
            this.regexItemSeparator = parameters.ValueOrDefault(REGEX_ITEM_SEPARATOR_KEY).IfEmpty(string.Empty);
            this.regexItemQuantityPriceSum = parameters.ValueOrDefault(REGEX_ITEM_QUANTITY_PRICE_SUM_KEY).IfEmpty(string.Empty);
            this.regexItemDiscount = parameters.ValueOrDefault(REGEX_ITEM_DISCOUNT_KEY).IfEmpty(string.Empty);
            this.regexItemMarkup = parameters.ValueOrDefault(REGEX_ITEM_MARKUP_KEY).IfEmpty(string.Empty);
            this.regexItemTax = parameters.ValueOrDefault(REGEX_ITEM_TAX_KEY).IfEmpty(string.Empty);
            this.regexItemFinalSum = parameters.ValueOrDefault(REGEX_ITEM_FINAL_SUM_KEY).IfEmpty(string.Empty);
            this.regexItemExciseStampBegin = parameters.ValueOrDefault(REGEX_ITEM_EXCISE_STAMP_BEGIN_KEY).IfEmpty(string.Empty);
            this.regexItemExciseStamp = parameters.ValueOrDefault(REGEX_ITEM_EXCISE_STAMP_KEY).IfEmpty(string.Empty);
            this.regexItemExciseStampEnd = parameters.ValueOrDefault(REGEX_ITEM_EXCISE_STAMP_END_KEY).IfEmpty(string.Empty);
            this.regexTicketDiscount = parameters.ValueOrDefault(REGEX_TICKET_DISCOUNT_KEY).IfEmpty(string.Empty);
            this.regexTicketMarkup = parameters.ValueOrDefault(REGEX_TICKET_MARKUP_KEY).IfEmpty(string.Empty);
            this.regexTicketBonus = parameters.ValueOrDefault(REGEX_TICKET_BONUS_KEY).IfEmpty(string.Empty);
            this.regexTicketTax = parameters.ValueOrDefault(REGEX_TICKET_TAX_KEY).IfEmpty(string.Empty);

            // A missing or unparsable value gives no rounding, a precision of 1 and a minimum sum
            // of 0.
            this.roundingMethod = parameters.ValueOrDefault(ROUNDING_METHOD_KEY).SafelyParseEnum<RoundingMethod>().GetValueOrDefault(RoundingMethod.None);
            this.roundingPrecision = parameters.ValueOrDefault(ROUNDING_PRECISION_KEY).SafelyParseDecimalExtended().GetValueOrDefault(decimal.One);
            this.roundingMinimumSum = parameters.ValueOrDefault(ROUNDING_MINIMUM_SUM_KEY).SafelyParseDecimalExtended().GetValueOrDefault(decimal.Zero);

            // Tax may be read per item or once for the whole ticket, but not both; otherwise the
            // footer tax would overwrite the item taxes. The constructor throws when both are set.
            if (regexItemTax.IsNotEmpty() && regexTicketTax.IsNotEmpty())
            {
                throw new Exception("Недопустимо одновременное указание регулярных выражений для ключей {0} и {1}".FillWith(
                    REGEX_ITEM_TAX_KEY,
                    REGEX_TICKET_TAX_KEY));
            }

            // Logs the values after defaults are applied, so the log shows exactly what the parser
            // will use.
            Log.Debug(builder => builder
                .AppendFormat("({0}) Загружены следующие настройки: ", "FRONTOL_v4").AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEMS_BEGIN_KEY, regexItemsBegin).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEMS_END_KEY, regexItemsEnd).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_SEPARATOR_KEY, regexItemSeparator).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_QUANTITY_PRICE_SUM_KEY, regexItemQuantityPriceSum).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_DISCOUNT_KEY, regexItemDiscount).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_MARKUP_KEY, regexItemMarkup).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_TAX_KEY, regexItemTax).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_FINAL_SUM_KEY, regexItemFinalSum).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_EXCISE_STAMP_BEGIN_KEY, regexItemExciseStampBegin).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_EXCISE_STAMP_KEY, regexItemExciseStamp).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_EXCISE_STAMP_END_KEY, regexItemExciseStampEnd).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_DISCOUNT_KEY, regexTicketDiscount).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_MARKUP_KEY, regexTicketMarkup).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_BONUS_KEY, regexTicketBonus).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_TICKET_TAX_KEY, regexTicketTax).AppendLine()
                .AppendFormat("{0}=[{1}]", ROUNDING_METHOD_KEY, roundingMethod).AppendLine()
                .AppendFormat("{0}=[{1}]", ROUNDING_PRECISION_KEY, roundingPrecision).AppendLine()
                .AppendFormat("{0}=[{1}]", ROUNDING_MINIMUM_SUM_KEY, roundingMinimumSum));
        }

        /// <summary>
        /// Entry point for every device message; a transition with no configuration surfaces here
        /// as InvalidTransitionException and becomes error 73H.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                // Messages are processed only while Context.Ticket.Last is not null; any other
                // message is ignored without a reply.
                var last = Context.Ticket.Last;
                if (last != null)
                    Process(message);
            }
            catch (InvalidTransitionException e)
            {
                this.Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + e.Message);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the message. The checks are independent ifs, so one
        /// message fires every trigger whose type it matches.
        /// </summary>
        private void Process(AbstractMessageHandler message)
        {
            if (message is OpenTicketMessageHandler)
            {
                // Every open command rebuilds the machine before firing, so an open arriving
                // mid-receipt restarts parsing from READY instead of failing as a bad transition.
                this.ConfigureTicketParser();
                this.currentTicketParser.Fire(this.currentCommandOpen, (OpenTicketMessageHandler)message);
            }

            if (this.currentTicketParser == null && (message is CloseTicketMessageHandler || message is CancelTicketMessageHandler || message is BasePrintStringMessageHandler))
            {
                throw new InvalidTransitionException("Чек не был открыт");
            }

            if (message is CloseTicketMessageHandler)
            {
                this.currentTicketParser.Fire(this.currentCommandClose, (CloseTicketMessageHandler)message);
            }

            if (message is CancelTicketMessageHandler)
            {
                this.currentTicketParser.Fire(this.currentCommandCancel, (CancelTicketMessageHandler)message);
            }

            if (message is BasePrintStringMessageHandler)
            {
                this.currentTicketParser.Fire(this.currentCommandPrint, (BasePrintStringMessageHandler)message);
            }
        }

        /// <summary>
        /// Builds the transition table. PermitDynamic lets each callback parse the line and return
        /// the next state, so one PRINT trigger can stay, advance or enter the sub-state depending
        /// on the text.
        /// </summary>
        private void ConfigureTicketParser()
        {
            this.currentTicketParser = new StateMachine<State, Trigger>(State.READY);
            this.currentCommandOpen = this.currentTicketParser.SetTriggerParameters<OpenTicketMessageHandler>(Trigger.OPEN);
            this.currentCommandPrint = this.currentTicketParser.SetTriggerParameters<BasePrintStringMessageHandler>(Trigger.PRINT);
            this.currentCommandClose = this.currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            this.currentCommandCancel = this.currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

            // Any trigger not permitted in the current state throws, and Perform turns that into
            // error 73H.
            this.currentTicketParser.OnUnhandledTrigger(this.OnUnhandledTrigger);

            // A new receipt can only be opened or cancelled; printing before an open is rejected.
            this.currentTicketParser.Configure(State.READY)
                .PermitDynamic(this.currentCommandOpen, handler => this.OnOpen(handler, State.HEADER))
                .PermitDynamic(this.currentCommandCancel, handler => this.OnCancel(handler, State.CANCELED));

            // Header lines are skipped until the items-begin pattern matches. Close is not allowed
            // here, so a receipt that never shows its item list cannot be closed.
            this.currentTicketParser.Configure(State.HEADER)
                .PermitDynamic(this.currentCommandPrint, handler => this.OnPrintHeader(handler, State.ITEMS, State.HEADER))
                .PermitDynamic(this.currentCommandCancel, handler => this.OnCancel(handler, State.CANCELED));

            // Close is accepted straight from ITEMS, so an items-end line is not required before
            // payment.
            this.currentTicketParser.Configure(State.ITEMS)
                .PermitDynamic(this.currentCommandPrint, handler => this.OnPrintItems(handler, State.FOOTER, State.CREATE_ITEM_EXCISE_STAMP, State.ITEMS))
                .PermitDynamic(this.currentCommandClose, handler => this.OnClose(handler, State.CLOSED))
                .PermitDynamic(this.currentCommandCancel, handler => this.OnCancel(handler, State.CANCELED));

            // Close and cancel stay allowed inside a stamp block; the unfinished stamp text is
            // then never matched.
            this.currentTicketParser.Configure(State.CREATE_ITEM_EXCISE_STAMP)
                .PermitDynamic(this.currentCommandPrint, handler => this.OnPrintItemExciseStamp(handler, State.ITEMS, State.CREATE_ITEM_EXCISE_STAMP))
                .PermitDynamic(this.currentCommandClose, handler => this.OnClose(handler, State.CLOSED))
                .PermitDynamic(this.currentCommandCancel, handler => this.OnCancel(handler, State.CANCELED));

            // The footer loops on itself until close or cancel.
            this.currentTicketParser.Configure(State.FOOTER)
                .PermitDynamic(this.currentCommandPrint, handler => this.OnPrintFooter(handler, State.FOOTER))
                .PermitDynamic(this.currentCommandClose, handler => this.OnClose(handler, State.CLOSED))
                .PermitDynamic(this.currentCommandCancel, handler => this.OnCancel(handler, State.CANCELED));
        }

        /// <summary>
        /// Registered through OnUnhandledTrigger; the exception type is the one Perform catches.
        /// </summary>
        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        /// <summary>
        /// Clears both text buffers and starts a new ParsedTicket with the rounding settings, then
        /// opens the receipt in fiscal memory with the same operation type.
        /// </summary>
        private State OnOpen(OpenTicketMessageHandler handler, State nextState)
        {
            this.currentItemName = string.Empty;
            this.currentItemExciseStampName = string.Empty;
            this.currentParsedTicket = new ParsedTicket(handler.OperationType, this.roundingMethod, this.roundingPrecision, this.roundingMinimumSum);
            Context.FiscalMemory.Ticket.Open(new OpenMessageData { OperationType = handler.OperationType });

            return nextState;
        }

        /// <summary>
        /// Keeps the machine in HEADER for every line until the items-begin pattern matches; the
        /// matching line itself is not treated as an item.
        /// </summary>
        private State OnPrintHeader(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            var value = handler.TextData;
            Match match;

            if (TryMatch(value, this.regexItemsBegin, out match))
                return nextState;

            return currentState;
        }

        /// <summary>
        /// Handles one line of the item list. A quantity/price/sum line creates an item. Any other
        /// line is tried against the item patterns in a fixed order, and the first match wins. A
        /// line that matches nothing becomes part of the next item's name.
        /// </summary>
        private State OnPrintItems(BasePrintStringMessageHandler handler, State nextState, State subState, State currentState)
        {
            var value = handler.TextData;
            Match match;

            if (TryMatch(value, this.regexItemQuantityPriceSum, out match))
            {
                // When no loose lines came before, the name comes from the same line with the
                // matched numbers removed. For example, with a pattern matching "2 x 25.00
                // =50.00", the line "Bread 2 x 25.00 =50.00" yields the name "Bread".
                if (this.currentItemName.IsEmpty())
                {
                    this.currentItemName = Regex.Replace(value, this.regexItemQuantityPriceSum, "").Trim();
                }

                // The pattern must define the groups "price", "quantity" and "sum". The section is
                // always the first row of the sections table.
                var parsedItem = new ParsedItem
                {
                    Price = match.Groups["price"].Value.ParseDecimalExtended(),
                    Quantity = match.Groups["quantity"].Value.ParseDecimalExtended(),
                    Amount = match.Groups["sum"].Value.ParseDecimalExtended(),
                    Section = Context.TablesManager.SectionsTable.First(),
                    Text = this.currentItemName,
                };
                // Finalized values start equal to the printed ones; PerformFinalize on close may
                // adjust them, and Trade reads only the finalized pair.
                parsedItem.FinalizedAmount = parsedItem.Amount;
                parsedItem.FinalizedText = parsedItem.Text;
                this.currentParsedTicket.AddItem(parsedItem);
                // Cleared so that the lines after this one start the next item's name.
                this.currentItemName = string.Empty;

                // A tax printed on the same line as the quantity and price is attached to the item
                // just added.
                if (TryMatch(value, this.regexItemTax, out match))
                {
                    var sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                    var percent = match.Groups["percent"].Value.ParseDecimalExtended();
                    // The tax group is the first table row whose percent equals the printed
                    // percent exactly.
                    var data = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                    this.currentParsedTicket.SetTaxGroupToLastItem(data, sum);
                }
            }
            else
            {
                // Checked before discounts and other patterns so that a stamp-begin line is never
                // taken as item text; the line is marked and the machine enters the stamp
                // sub-state.
                if (TryMatch(value, this.regexItemExciseStampBegin, out match))
                {
                    handler.MarkAsIncludedInBill();
                    return subState;
                }

                if (TryMatch(value, this.regexItemDiscount, out match))
                {
                    // The discount applies to the most recently added item. It needs a parsable
                    // sum, may lack a parsable percent, and carries the raw line along.
                    this.currentParsedTicket.SetDiscountToLastItem(match.Groups["sum"].Value.ParseDecimalExtended(), match.Groups["percent"].Value.SafelyParseDecimalExtended(), value);
                }
                else if (TryMatch(value, this.regexItemMarkup, out match))
                {
                    this.currentParsedTicket.SetMarkupToLastItem(match.Groups["sum"].Value.ParseDecimalExtended(), match.Groups["percent"].Value.SafelyParseDecimalExtended(), value);
                }
                else if (TryMatch(value, this.regexItemTax, out match))
                {
                    // Same as the tax on the quantity line, but printed on a line of its own after
                    // the item.
                    var sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                    var percent = match.Groups["percent"].Value.ParseDecimalExtended();
                    var data = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                    this.currentParsedTicket.SetTaxGroupToLastItem(data, sum);
                }
                else if (TryMatch(value, this.regexItemFinalSum, out match))
                {
                    // Gives the last item its printed total and drops any text gathered since, so
                    // that text cannot leak into the next item's name.
                    var sum = match.Groups["sum"].Value.ParseDecimalExtended();
                    this.currentParsedTicket.SetFinalSumToLastItem(sum);
                    this.currentItemName = string.Empty;
                }
                else if (TryMatch(value, this.regexItemSeparator, out match))
                {
                    // Separator lines reset both buffers between items without changing the
                    // ticket.
                    this.currentItemName = string.Empty;
                    this.currentItemExciseStampName = string.Empty;
                }
                else if (TryMatch(value, this.regexItemsEnd, out match))
                {
                    // Only the items-end pattern moves on to the footer; from then on, item
                    // patterns are no longer tried.
                    return nextState;
                }
                else
                {
                    // Each unmatched line adds a space and its trimmed text, so a name printed
                    // over several lines is joined with single spaces.
                    this.currentItemName += " " + value.Trim();
                }
            }
            return currentState;
        }

        /// <summary>
        /// Gathers the lines of one excise-stamp block, then attaches the stamp to the last item
        /// when the block ends.
        /// </summary>
        private State OnPrintItemExciseStamp(BasePrintStringMessageHandler handler, State nextState, State currentState)
        {
            var value = handler.TextData;
            Match match;

            if (TryMatch(value, this.regexItemExciseStampEnd, out match)) // Является ли строка окончанием алкоцентра?
            {
                // The whole gathered text is matched at once, so a stamp split across lines can
                // still match. It is recorded only if the pattern's "exciseStamp" group captures
                // it; otherwise the block is dropped without error.
                if (TryMatch(this.currentItemExciseStampName, this.regexItemExciseStamp, out match))
                {
                    this.currentParsedTicket.SetExciseStampToLastItem(match.Groups["exciseStamp"].Value);
                }

                // The end line is always marked, whatever the print setting.
                handler.MarkAsIncludedInBill();

                this.currentItemExciseStampName = string.Empty;
                return nextState;
            }

            // Lines are joined with no separator, which rebuilds a stamp code that the printer
            // wrapped.
            this.currentItemExciseStampName += value.Trim();
            // Inner stamp lines are marked only when printing of excise stamps is turned off; the
            // begin and end lines are marked either way.
            if (!Context.FiscalizationConfiguration.PrintExciseStamp)
            {
                handler.MarkAsIncludedInBill();
            }

            return currentState;
        }

        /// <summary>
        /// Handles one footer line and always stays in FOOTER. Lines that match no ticket-level
        /// pattern are ignored, and only the first matching pattern in the order shown applies.
        /// </summary>
        private State OnPrintFooter(BasePrintStringMessageHandler handler, State nextState)
        {
            var value = handler.TextData;
            Match match;

            if (TryMatch(value, this.regexTicketDiscount, out match))
            {
                // At ticket level the percent group must parse and the sum may be missing, the
                // reverse of the item-level discount and markup.
                this.currentParsedTicket.SetDiscount(match.Groups["sum"].Value.SafelyParseDecimalExtended(), match.Groups["percent"].Value.ParseDecimalExtended(), value);
            }
            else if (TryMatch(value, this.regexTicketMarkup, out match))
            {
                this.currentParsedTicket.SetMarkup(match.Groups["sum"].Value.SafelyParseDecimalExtended(), match.Groups["percent"].Value.ParseDecimalExtended(), value);
            }
            else if (TryMatch(value, this.regexTicketBonus, out match))
            {
                // A bonus needs only a "sum" group.
                this.currentParsedTicket.SetBonus(match.Groups["sum"].Value.ParseDecimalExtended());
            }
            else if (TryMatch(value, this.regexTicketTax, out match))
            {
                var sum = match.Groups["sum"].Value.SafelyParseDecimalExtended();
                var percent = match.Groups["percent"].Value.ParseDecimalExtended();
                var data = TaxGroupDataHelper.CreateFrom(Context.TablesManager.TaxGroupsTable.FirstOrDefault(x => x.Percent == percent));
                // A ticket-wide tax line assigns the same tax group to every item. The constructor
                // forbids using this together with per-item tax.
                this.currentParsedTicket.SetTaxGroupToEachItem(data, sum);
            }

            return nextState;
        }

        /// <summary>
        /// Finalization must run first, because the trades below send the finalized amount and
        /// text, not the printed ones.
        /// </summary>
        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            this.currentParsedTicket.PerformFinalize(handler.Amount);
            foreach (var parsedItem in this.currentParsedTicket.Items)
            {
                // One trade per parsed item, in parse order, all with the operation type the
                // receipt was opened with.
                Context.FiscalMemory.Ticket.Trade(new TradeMessageData
                {
                    OperationType = this.currentParsedTicket.OperationType,
                    Section = parsedItem.Section,

                    Text = parsedItem.FinalizedText,
                    ExciseStamp = parsedItem.ExciseStamp,
                    PhysicalLabel = parsedItem.PhysicalLabel,
                    ProductId = parsedItem.ProductId,
                    Barcode = parsedItem.Barcode,
                    MeasureUnitCode = parsedItem.MeasureUnitCode,

                    Price = parsedItem.Price,
                    Quantity = parsedItem.Quantity,
                    Amount = parsedItem.FinalizedAmount,
                    Taxes = parsedItem.ParsedTaxes.Select(x => x.TaxGroup).ToArray()
                });
            }
            // Closes with the amount, change, payments and text from the close command itself, not
            // from the parsed totals.
            Context.FiscalMemory.Ticket.Close(new CloseMessageData
            {
                OperationType = this.currentParsedTicket.OperationType,
                Amount = handler.Amount,
                ChangeAmount = handler.ChangeAmount,
                Payments = handler.Payments.ToArray(),
                Text = handler.Text
            });
            return nextState;
        }

        /// <summary>
        /// The cancel amount comes from the device ticket's running total, not from the parsed
        /// items.
        /// </summary>
        private State OnCancel(CancelTicketMessageHandler handler, State nextState)
        {
            Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
            {
                OperationType = this.currentParsedTicket.OperationType,
                Amount = Context.Ticket.TotalAmount
            });
            return nextState;
        }

        /// <summary>
        /// Returns false, with a null match, when the pattern is empty or does not match. Callers
        /// therefore treat a missing setting and a non-matching line the same way.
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
    }
}
