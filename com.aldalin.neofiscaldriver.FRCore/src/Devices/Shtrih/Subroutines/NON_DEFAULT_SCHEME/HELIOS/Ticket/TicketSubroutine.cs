/*
 * Turns the ticket messages of the HELIOS behaviour scheme into fiscal-memory ticket records,
 * using a transition table built in the constructor. Perform reads the newest message of the
 * device ticket, maps its handler type to a Command, looks up the next State and runs that state's
 * step. The first trade opens the fiscal ticket. Each trade is held in currentTradeData instead of
 * being written at once, so that a following print line matched by RegEx.QuantityPrice can still
 * overwrite its price and quantity. Any later trade, modifier, money register or close writes the
 * held trade first. On close, modifiers whose text carries a position are moved to follow the
 * trade with the same position, then the ticket is closed and the machine goes back to READY.
 */
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.Collections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.HELIOS.Ticket
{
    /// <summary>
    /// One instance keeps state from call to call: the machine's current state, the operation type
    /// of the open ticket and the held trade. Messages therefore have to reach Perform in ticket
    /// order.
    /// </summary>
    [Subroutine("HELIOS", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Keys read from the behaviour settings. Both values are regular expressions: the position
        /// pattern is read through a named group "position", the quantity/price pattern through the
        /// named groups "price" and "quantity".
        /// </summary>
        private const string REGEX_POSITION = "RegEx.Position";
        private const string REGEX_QUANTITY_PRICE_KEY = "RegEx.QuantityPrice";

        /// <summary>
        /// When regexQuantityPrice is empty, every print line becomes SKIP. When regexPosition is
        /// empty, no "position" group is captured, so ReorderMessagesInFiscalMemory moves no
        /// modifier.
        /// </summary>
        private readonly string regexPosition;
        private readonly string regexQuantityPrice;

        /// <summary>
        /// Holds the ticket's progress between calls. The transitions added in the constructor are
        /// the accepted message orders; Perform's catch reports a refused order as ERR_73H.
        /// </summary>
        private readonly SimpleStateMachine<State, Command> stateMachine;

        /// <summary>
        /// Set when the first trade opens the ticket, and reused for every modifier, close and
        /// cancel record of that ticket.
        /// </summary>
        private OperationType currentOperationType;
        /// <summary>
        /// The trade still waiting to be written, or null when nothing is pending.
        /// FlushCurrentTradeDataToFiscalMemory writes it and clears it; cancel drops it unwritten.
        /// </summary>
        private TradeMessageData currentTradeData;

        public TicketSubroutine(DeviceContext context) : base(context)
        {
            // Only these two keys are parsed from the behaviour settings string.
            var behaviourSettings = new BasicKeyValueParser(false, '=', '[', ']').Parse(context.BehaviourConfiguration.Settings, REGEX_POSITION, REGEX_QUANTITY_PRICE_KEY);
            regexPosition = behaviourSettings.ValueOrDefault(REGEX_POSITION).IfEmpty(string.Empty);
            regexQuantityPrice = behaviourSettings.ValueOrDefault(REGEX_QUANTITY_PRICE_KEY).IfEmpty(string.Empty);

            Log.Debug(new StringBuilder().AppendFormat("({0}) Загружены следующие настройки: ", "HELIOS").AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_POSITION, regexPosition).AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_QUANTITY_PRICE_KEY, regexQuantityPrice).AppendLine()
                .ToString());

            // READY is the state between tickets.
            stateMachine = new SimpleStateMachine<State, Command>(State.READY);

            // A trade from READY opens the ticket. Every later trade leads to CREATE_ITEM, except
            // after a money register message, where no trade is accepted.
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.READY, State.OPEN_TICKET_WITH_CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.OPEN_TICKET_WITH_CREATE_ITEM, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.CREATE_ITEM, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.CREATE_MODIFIER, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.PRICE_QUANTITY_RECEIVED, State.CREATE_ITEM);

            // A price/quantity line is accepted only directly after a trade, so it applies to the
            // trade being held. A second line in a row is refused, because PRICE_QUANTITY_RECEIVED
            // has no QUANTITY_PRICE transition.
            stateMachine.AddTransition(Command.QUANTITY_PRICE, State.OPEN_TICKET_WITH_CREATE_ITEM, State.PRICE_QUANTITY_RECEIVED);
            stateMachine.AddTransition(Command.QUANTITY_PRICE, State.CREATE_ITEM, State.PRICE_QUANTITY_RECEIVED);

            // Modifiers may follow a trade, a price/quantity line or another modifier.
            stateMachine.AddTransition(Command.MODIFIER_OPERATION, State.PRICE_QUANTITY_RECEIVED, State.CREATE_MODIFIER);
            stateMachine.AddTransition(Command.MODIFIER_OPERATION, State.OPEN_TICKET_WITH_CREATE_ITEM, State.CREATE_MODIFIER);
            stateMachine.AddTransition(Command.MODIFIER_OPERATION, State.CREATE_ITEM, State.CREATE_MODIFIER);
            stateMachine.AddTransition(Command.MODIFIER_OPERATION, State.CREATE_MODIFIER, State.CREATE_MODIFIER);

            // After the first money register message, only further money registers or the close
            // are accepted.
            stateMachine.AddTransition(Command.MONEY_REGISTER, State.OPEN_TICKET_WITH_CREATE_ITEM, State.MONEY_REGISTER_RECEIVED);
            stateMachine.AddTransition(Command.MONEY_REGISTER, State.PRICE_QUANTITY_RECEIVED, State.MONEY_REGISTER_RECEIVED);
            stateMachine.AddTransition(Command.MONEY_REGISTER, State.CREATE_ITEM, State.MONEY_REGISTER_RECEIVED);
            stateMachine.AddTransition(Command.MONEY_REGISTER, State.CREATE_MODIFIER, State.MONEY_REGISTER_RECEIVED);
            stateMachine.AddTransition(Command.MONEY_REGISTER, State.MONEY_REGISTER_RECEIVED, State.MONEY_REGISTER_RECEIVED);

            // Close is accepted from every state inside a ticket, but not from READY.
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.OPEN_TICKET_WITH_CREATE_ITEM, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.CREATE_ITEM, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.PRICE_QUANTITY_RECEIVED, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.CREATE_MODIFIER, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.MONEY_REGISTER_RECEIVED, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);

            // Cancel is keyed only from READY because Perform resets the machine to READY before
            // the lookup. This makes cancel valid at any point of the ticket.
            stateMachine.AddTransition(Command.CANCEL_TICKET, State.READY, State.CLEAN_REQUEST_AND_SWITCH_TO_READY);
        }

        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                // Works on the newest message of the device ticket, not on the message argument.
                var currentMessage = Context.Ticket.Last;

                var currentCommand = FetchCurrentCommand(currentMessage);

                switch (currentCommand)
                {
                    // Returns before the machine is touched, so ignored print lines and unknown
                    // messages leave the state unchanged.
                    case Command.SKIP:
                        return;
                    case Command.CANCEL_TICKET:
                        // The reset comes first so that the single READY-to-CLEAN_REQUEST
                        // transition matches whatever the previous state was.
                        stateMachine.ResetTo(State.READY);
                        break;
                    case Command.INVALID_OPERATION:
                        // An explicit open-ticket message is answered with ERR_37H; in this scheme
                        // the ticket is opened by its first trade.
                        Return(Error.ERR_37H);
                        break;
                }

                // The target state is looked up here and committed by MoveNext at the end. The
                // close and cancel steps return earlier and reset to READY instead.
                var state = stateMachine.GetNext(currentCommand);

                switch (state)
                {
                    case State.OPEN_TICKET_WITH_CREATE_ITEM:
                        // Only TRADE_OPERATION leads to this state, so the message is a trade
                        // handler.
                        currentOperationType = ((BaseTradeMessageHandler)currentMessage).OperationType;

                        Context.FiscalMemory.Ticket.Open(new OpenMessageData
                        {
                            OperationType = currentOperationType
                        });

                        // Falls through so that the opening trade is held like any other trade.
                        goto case State.CREATE_ITEM;
                    case State.CREATE_ITEM:
                        var message1 = (BaseTradeMessageHandler)currentMessage;

                        // A trade that is still held is written before being replaced, so a trade
                        // with no price/quantity line after it is not lost.
                        FlushCurrentTradeDataToFiscalMemory();

                        // A trade without a section gets section number 1 from the sections table;
                        // First throws if that table has no such row.
                        var tradeData = new TradeMessageData
                        {
                            OperationType = message1.OperationType,
                            Quantity = message1.Quantity,
                            Price = message1.Price,
                            Section = message1.Section ?? Context.TablesManager.SectionsTable.First(x => x.Number == 1),
                            Taxes = PROVIDE_TAX_GROUPS_DATA(message1.Taxes),
                            Amount = message1.Amount,
                            ExciseStamp = message1.ExciseStamp,
                            PhysicalLabel = message1.PhysicalLabel,
                            ProductId = message1.ProductId,
                            Barcode = message1.Barcode,
                            MeasureUnitCode = message1.MeasureUnitCode,
                            Text = message1.Text
                        };

                        // Held, not written: a following price/quantity line may still change it.
                        RenewCurrentTradeData(tradeData);

                        break;
                    case State.CREATE_MODIFIER:
                        var message3 = (BaseModifierMessageHandler)currentMessage;

                        // Flushed first so that the modifier lands after its trade in fiscal
                        // memory.
                        FlushCurrentTradeDataToFiscalMemory();

                        Context.FiscalMemory.Ticket.Modifier(new ModifierMessageData
                        {
                            OperationType = currentOperationType,
                            Amount = message3.Amount,
                            Type = message3.ModifierType,
                            Text = message3.Text,
                            Taxes = PROVIDE_TAX_GROUPS_DATA(message3.Taxes)
                        });

                        break;
                    case State.PRICE_QUANTITY_RECEIVED:
                        // Overwrites the held trade's price and quantity from the matched line,
                        // then writes the trade at once.
                        RenewCurrentTradeData(((BasePrintStringMessageHandler)currentMessage).TextData);
                        FlushCurrentTradeDataToFiscalMemory();

                        break;
                    case State.MONEY_REGISTER_RECEIVED:
                        // A money register message only ends the holding of the last trade.
                        FlushCurrentTradeDataToFiscalMemory();

                        break;
                    case State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY:
                        var message2 = (CloseTicketMessageHandler)currentMessage;

                        FlushCurrentTradeDataToFiscalMemory();

                        // Runs after the last flush so that the final trade takes part in the
                        // regrouping, and before Close.
                        ReorderMessagesInFiscalMemory();

                        Context.FiscalMemory.Ticket.Close(new CloseMessageData
                        {
                            OperationType = currentOperationType,
                            Amount = message2.Amount,
                            ChangeAmount = message2.ChangeAmount,
                            Payments = message2.Payments.ToArray(),
                            ModifierType = message2.ModifierType,
                            ModifierAffectedAmount = message2.ModifierAffectedAmount,
                            Taxes = PROVIDE_TAX_GROUPS_DATA(message2.Taxes),
                            Text = message2.Text
                        });

                        // Resetting and returning skips the MoveNext at the end, leaving the
                        // machine in READY for the next ticket.
                        stateMachine.ResetTo(State.READY);

                        return;
                    case State.CLEAN_REQUEST_AND_SWITCH_TO_READY:
                        // The held trade is dropped rather than written because the ticket is
                        // being cancelled.
                        currentTradeData = null;

                        Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
                        {
                            OperationType = currentOperationType,
                            Amount = Context.Ticket.TotalAmount
                        });

                        stateMachine.ResetTo(State.READY);

                        return;
                }

                stateMachine.MoveNext(currentCommand);
            }
            catch (InvalidTransitionException exception)
            {
                // A refused transition is rethrown as a validation error with code ERR_73H.
                throw new ValidationException(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + exception.Message);
            }
        }

        /// <summary>
        /// The type tests run in order and the first match decides, so a money register message is
        /// tried before print strings and trades.
        /// </summary>
        private Command FetchCurrentCommand(AbstractMessageHandler message)
        {
            if (message is MoneyRegisterMessageHandler) return Command.MONEY_REGISTER;
            else if (message is BasePrintStringMessageHandler)
            {
                // A print line counts only when a quantity/price pattern is set and matches
                // somewhere in the text, since IsMatch does not require the whole line. Every
                // other print line is skipped.
                if (regexQuantityPrice.IsNotEmpty())
                {
                    bool matched = Regex.IsMatch(((BasePrintStringMessageHandler)message).TextData, regexQuantityPrice);

                    if (matched) return Command.QUANTITY_PRICE;
                }

                return Command.SKIP;
            }
            else if (message is BaseTradeMessageHandler) return Command.TRADE_OPERATION;
            else if (message is BaseModifierMessageHandler) return Command.MODIFIER_OPERATION;
            else if (message is CloseTicketMessageHandler) return Command.CLOSE_TICKET;
            else if (message is CancelTicketMessageHandler) return Command.CANCEL_TICKET;
            else if (message is OpenTicketMessageHandler) return Command.INVALID_OPERATION;

            // Message types not listed above are ignored.
            return Command.SKIP;
        }

        private void RenewCurrentTradeData(TradeMessageData source)
        {
            currentTradeData = source;
        }

        /// <summary>
        /// Expects a held trade and a pattern with named groups "price" and "quantity". Example:
        /// with the pattern (?&lt;quantity&gt;\d+) x (?&lt;price&gt;[\d.]+) and the line "2 x
        /// 15.50", the strings "2" and "15.50" go to ParseDecimalExtended for Quantity and Price.
        /// </summary>
        void RenewCurrentTradeData(string priceQuantity)
        {
            var match = Regex.Match(priceQuantity, regexQuantityPrice);

            currentTradeData.Price = match.Groups["price"].Value.ParseDecimalExtended();
            currentTradeData.Quantity = match.Groups["quantity"].Value.ParseDecimalExtended();
        }

        /// <summary>
        /// Writes the held trade, if any, and clears it so that it is never written twice.
        /// </summary>
        void FlushCurrentTradeDataToFiscalMemory()
        {
            if (currentTradeData == null) return;

            Context.FiscalMemory.Ticket.Trade(currentTradeData);

            currentTradeData = null;
        }

        /// <summary>
        /// Example: stored records trade pos 1, trade pos 2, modifier pos 1, modifier without
        /// position become trade pos 1, modifier pos 1, trade pos 2, modifier without position.
        /// </summary>
        void ReorderMessagesInFiscalMemory()
        {
            var fiscalTicket = Context.FiscalMemory.Ticket.MessageStorage;
            var orderedRecords = new List<AbstractTicketMessageData>();
            // Only modifiers whose text yields a non-empty position are candidates for moving; all
            // other records keep their relative order.
            var parsedModifiersData = fiscalTicket.OfType<ModifierMessageData>().Select(data => new ParsedMessageData<ModifierMessageData>(data, regexPosition)).Where(x => x.Position.IsNotEmpty()).ToList();

            foreach (var messageData in fiscalTicket)
            {
                // Compares by reference. A candidate is skipped here and added again either after
                // its trade or at the end.
                if (messageData is ModifierMessageData && parsedModifiersData.Any(x => x.Data == messageData)) continue;

                orderedRecords.Add(messageData);

                if (!(messageData is TradeMessageData)) continue;

                var parsedTradeData = new ParsedMessageData<TradeMessageData>((TradeMessageData)messageData, regexPosition);
                // Only the first candidate with the same position is attached, and it is then
                // removed. So each candidate follows at most one trade, and a second trade with
                // that position takes the next candidate.
                var affectedModifier = parsedModifiersData.FirstOrDefault(x => x.Position == parsedTradeData.Position);

                if (affectedModifier == null) continue;

                orderedRecords.Add(affectedModifier.Data);
                parsedModifiersData.Remove(affectedModifier);
            }

            // Candidates that matched no trade go to the end, in their stored order.
            foreach (var rest in parsedModifiersData)
                orderedRecords.Add(rest.Data);

            // The storage is rewritten in place, so fiscal memory keeps the new order.
            fiscalTicket.Clear();

            foreach (var record in orderedRecords)
                fiscalTicket.AddLast(record);
        }

        /// <summary>
        /// Pairs a record with the value of the "position" group found in its Text. Position stays
        /// null when the pattern does not match.
        /// </summary>
        private class ParsedMessageData<T> where T : RegistersMessageData
        {
            public T Data { get; private set; }

            public string Position { get; private set; }

            public ParsedMessageData(T data, string pattern)
            {
                Data = data;

                Parse(data.Text, pattern);
            }

            private void Parse(string text, string pattern)
            {
                var match = Regex.Match(text, pattern);

                if (!match.Success) return;

                Position = match.Groups["position"].Value;
            }
        }

        /// <summary>
        /// SKIP means the message is ignored and the state is left unchanged. INVALID_OPERATION
        /// marks an explicit open-ticket message.
        /// </summary>
        private enum Command
        {
            TRADE_OPERATION, MODIFIER_OPERATION,
            QUANTITY_PRICE,
            CLOSE_TICKET, CANCEL_TICKET, SKIP,
            INVALID_OPERATION, MONEY_REGISTER,
        }

        /// <summary>
        /// Each value names the step Perform runs on entering it. The two *_AND_SWITCH_TO_READY
        /// states are never kept, because Perform resets to READY right away.
        /// </summary>
        private enum State
        {
            READY,
            OPEN_TICKET_WITH_CREATE_ITEM, CREATE_ITEM, CREATE_MODIFIER, PRICE_QUANTITY_RECEIVED, CLEAN_REQUEST_AND_SWITCH_TO_READY, CALCULATE_AMOUNTS_AND_SWITCH_TO_READY,
            MONEY_REGISTER_RECEIVED
        }
    }
}
