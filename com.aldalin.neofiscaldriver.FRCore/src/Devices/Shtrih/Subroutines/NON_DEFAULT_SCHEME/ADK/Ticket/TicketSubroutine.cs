/*
 * Tracks one fiscal receipt at a time with a Stateless machine and turns receipt commands into
 * fiscal memory calls. Perform lets messages through only while the context's ticket is open.
 * Process then buffers print lines or fires the matching trigger, and the PermitDynamic selectors
 * do the fiscal work before the state changes. Print lines gathered since the last sale are
 * scanned for an excise stamp when the next sale line arrives. Modifiers are summed and sent as
 * one entry at close. After close or cancel the machine, the modifier sum and the buffer are all
 * rebuilt for the next receipt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons.Configuration;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.ADK.Ticket
{
    [Subroutine("ADK", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Used both as the key filter passed to the settings parser and as the lookup key, so the
        /// two always agree.
        /// </summary>
        private const string REGEX_ITEM_EXCISE_STAMP_KEY = "RegEx.Item.ExciseStamp";

        /// <summary>
        /// Regex with a named group "exciseStamp"; an empty value turns stamp extraction off,
        /// because TryMatch rejects an empty pattern.
        /// </summary>
        private readonly string regexItemExciseStamp;

        /// <summary>
        /// Print lines received since the last sale line, close, cancel or bill cut;
        /// ParseExciseStamp reads it and then empties it.
        /// </summary>
        private readonly List<BasePrintStringMessageHandler> printStringMessageHandlerBuffer;

        /// <summary>
        /// Sum of the receipt's modifiers; it is only sent to fiscal memory in OnClose and is
        /// replaced for each new receipt.
        /// </summary>
        private CumulativeModifier currentCumulativeModifier;
        /// <summary>
        /// Replaced with a fresh machine in READY after every close or cancel, so CLOSED and
        /// CANCELED never persist.
        /// </summary>
        private StateMachine<State, Trigger> currentTicketParser;

        /// <summary>
        /// Typed trigger handles are created together with the machine in ConfigureTicketParser and
        /// must be used with that same instance.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseTradeMessageHandler> currentCommandTrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseModifierMessageHandler> currentCommandModifier;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        public TicketSubroutine(DeviceContext context)
            : base(context)
        {
            var parser = new BasicKeyValueParser(false, '=', '[', ']');
            var settings = parser.Parse(context.BehaviourConfiguration.Settings, REGEX_ITEM_EXCISE_STAMP_KEY);
            // A missing key gives an empty pattern rather than null, which keeps the IsEmpty check
            // in TryMatch valid.
            regexItemExciseStamp = settings.ValueOrDefault(REGEX_ITEM_EXCISE_STAMP_KEY).IfEmpty(string.Empty);

            Log.Debug(builder => builder
                .AppendFormat("({0}) Загружены следующие настройки: ", "ADK")
                .AppendLine()
                .AppendFormat("{0}=[{1}]", REGEX_ITEM_EXCISE_STAMP_KEY, regexItemExciseStamp)
                .AppendLine());

            // Builds the machine before the buffer exists; this order works because
            // ConfigureTicketParser never touches the buffer.
            ConfigureTicketParser();
            printStringMessageHandlerBuffer = new List<BasePrintStringMessageHandler>();

            // The scheme check runs after setup, so the object is fully built even when the
            // mismatch is reported through Return.
            if (context.FiscalizationConfiguration.TicketRequestCreatorType != TicketRequestCreatorType.PRIMARY)
            {
                Return(Error.ERR_FFH, "Схема поведения {0} может работать только совместно со следующей настройкой: {1}".FillWith("ADK", "FiscalizationConfiguration.TicketRequestCreator = PRIMARY"));
            }
        }

        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                // Messages that arrive while the context reports no open ticket are dropped
                // without touching the machine or the buffer.
                if (!Context.Ticket.IsOpen)
                    return;

                Process(message);
            }
            catch (InvalidTransitionException e)
            {
                // OnUnhandledTrigger throws this exception for any command the current state does
                // not allow, for example a modifier before any sale; it is turned into error 73H
                // here.
                Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + e.Message);
            }
        }

        private void Process(AbstractMessageHandler message)
        {
            if (message is BasePrintStringMessageHandler)
            {
                // Print lines only accumulate here; they are consumed by the next sale line.
                printStringMessageHandlerBuffer.Add((BasePrintStringMessageHandler)message);
            }
            else if (message is OpenTicketMessageHandler)
            {
                // OPEN is allowed only in READY, so a second open on the same receipt ends in
                // error 73H.
                currentTicketParser.Fire(currentCommandOpen, (OpenTicketMessageHandler)message);
            }
            else if (message is BaseTradeMessageHandler)
            {
                currentTicketParser.Fire(currentCommandTrade, (BaseTradeMessageHandler)message);
            }
            else if (message is BaseModifierMessageHandler)
            {
                currentTicketParser.Fire(currentCommandModifier, (BaseModifierMessageHandler)message);
            }
            else if (message is CloseTicketMessageHandler)
            {
                // The rebuild and the clear run only after Fire returns; if the transition throws,
                // the machine keeps its current state and the buffer stays as it was.
                currentTicketParser.Fire(currentCommandClose, (CloseTicketMessageHandler)message);
                ConfigureTicketParser();
                printStringMessageHandlerBuffer.Clear();
            }
            else if (message is CancelTicketMessageHandler)
            {
                currentTicketParser.Fire(currentCommandCancel, (CancelTicketMessageHandler)message);
                ConfigureTicketParser();
                printStringMessageHandlerBuffer.Clear();
            }
            else if (message is CutBillMessageHandler)
            {
                // A bill cut drops buffered lines, so a stamp printed before the cut cannot attach
                // to a later sale line.
                printStringMessageHandlerBuffer.Clear();
            }
        }

        private void ConfigureTicketParser()
        {
            currentCumulativeModifier = new CumulativeModifier();

            currentTicketParser = new StateMachine<State, Trigger>(State.READY);

            currentCommandOpen = currentTicketParser.SetTriggerParameters<OpenTicketMessageHandler>(Trigger.OPEN);
            currentCommandTrade = currentTicketParser.SetTriggerParameters<BaseTradeMessageHandler>(Trigger.TRADE);
            currentCommandModifier = currentTicketParser.SetTriggerParameters<BaseModifierMessageHandler>(Trigger.MODIFIER);
            currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

            // CLOSED and CANCELED have no configuration, so every trigger in those states, and
            // every trigger not listed below, goes to this handler.
            currentTicketParser.OnUnhandledTrigger(OnUnhandledTrigger);

            // READY accepts TRADE directly: a sale line with no preceding open command opens the
            // fiscal receipt itself in OnTrade.
            currentTicketParser.Configure(State.READY)
                .PermitDynamic(currentCommandOpen, handler => OnOpen(handler, State.OPEN))
                .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE));

            // After an explicit open, only a sale line or a cancel is valid; CLOSE and MODIFIER
            // are rejected until at least one sale line has been added.
            currentTicketParser.Configure(State.OPEN)
                .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            // Every handler here returns the state it was given, so the transition is fixed per
            // trigger; the dynamic form is used to run the fiscal call inside the destination
            // selector.
            currentTicketParser.Configure(State.TRADE)
                .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                .PermitDynamic(currentCommandModifier, handler => OnModifier(handler, State.TRADE))
                .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));
        }

        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        private State OnOpen(OpenTicketMessageHandler handler, State nextState)
        {
            Context.FiscalMemory.Ticket.Open(new Drivers.FiscalMemory.Data.Ticket.OpenMessageData()
            {
                OperationType = handler.OperationType
            });

            return nextState;
        }

        private State OnTrade(BaseTradeMessageHandler handler, State nextState)
        {
            // The destination selector runs before Stateless changes state, so State still shows
            // the source; READY here means no open command came first.
            if (currentTicketParser.State == State.READY)
            {
                Context.FiscalMemory.Ticket.Open(new Drivers.FiscalMemory.Data.Ticket.OpenMessageData()
                {
                    OperationType = handler.OperationType
                });
            }

            // The stamp from the buffered print lines and the handler text are encoded into a text
            // block and given back to the handler. Its ExciseStamp, PhysicalLabel, ProductId,
            // Barcode and MeasureUnitCode are then read below.
            handler.ParseTextBlock(TradeTextBlockDataHelper.EncodeToString(new TradeTextBlockData()
            {
                ExciseStamp = ParseExciseStamp(),
                PhysicalLabel = null,
                ProductId = null,
                Barcode = null,
                MeasureUnitCode = null,
                Text = handler.Text
            }));

            Context.FiscalMemory.Ticket.Trade(new Drivers.FiscalMemory.Data.Ticket.TradeMessageData()
            {
                OperationType = handler.OperationType,
                Section = handler.Section ?? Context.TablesManager.SectionsTable.First(x => x.Number == 1),
                Price = handler.Price,
                Quantity = handler.Quantity,
                Amount = handler.Amount,
                Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes),
                ExciseStamp = handler.ExciseStamp,
                PhysicalLabel = handler.PhysicalLabel,
                ProductId = handler.ProductId,
                Barcode = handler.Barcode,
                MeasureUnitCode = handler.MeasureUnitCode,
                Text = handler.Text
            });

            return nextState;
        }

        private State OnModifier(BaseModifierMessageHandler handler, State nextState)
        {
            // Modifiers only add to the running total; nothing reaches fiscal memory until close.
            currentCumulativeModifier.Accumulate(handler);
            return nextState;
        }

        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            // The close command is added to the same total, so its own modifier data combines with
            // the earlier ones.
            currentCumulativeModifier.Accumulate(handler);

            // One combined modifier is sent only when the total is non-zero; for example, if the
            // accumulated Amount comes out at 0, no modifier entry is written before Close.
            if (currentCumulativeModifier.Amount != 0)
            {
                Context.FiscalMemory.Ticket.Modifier(new Drivers.FiscalMemory.Data.Ticket.ModifierMessageData()
                {
                    OperationType = handler.OperationType,
                    Type = currentCumulativeModifier.Type,
                    Amount = currentCumulativeModifier.Amount,
                    Taxes = PROVIDE_TAX_GROUPS_DATA(currentCumulativeModifier.Taxes),
                    Text = currentCumulativeModifier.Text
                });
            }

            Context.FiscalMemory.Ticket.Close(new Drivers.FiscalMemory.Data.Ticket.CloseMessageData()
            {
                OperationType = handler.OperationType,
                Amount = handler.Amount,
                ChangeAmount = handler.ChangeAmount,
                Payments = handler.Payments.ToArray(),
                Text = handler.Text,
                Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes)
            });

            return nextState;
        }

        private State OnCancel(CancelTicketMessageHandler handler, State nextState)
        {
            // Operation type and amount come from the context's ticket, not from the cancel
            // command.
            Context.FiscalMemory.Ticket.Cancel(new Drivers.FiscalMemory.Data.Ticket.CancelMessageData()
            {
                OperationType = Context.Ticket.OperationType,
                Amount = Context.Ticket.TotalAmount
            });

            return nextState;
        }

        private string ParseExciseStamp()
        {
            string exciseStamp = string.Empty;

            // Lines are checked in arrival order, and the first line that matches supplies the
            // stamp; later lines are ignored.
            foreach (var b in printStringMessageHandlerBuffer)
            {
                string printStringData = b.TextData;

                Match m;
                if (TryMatch(printStringData, regexItemExciseStamp, out m))
                {
                    // If the pattern has no group named exciseStamp, this Value is an empty
                    // string, so the sale line gets no stamp.
                    exciseStamp = m.Groups["exciseStamp"].Value;

                    // Only the matched line is marked; the other buffered lines are dropped when
                    // the buffer is cleared.
                    b.MarkAsIncludedInBill();
                    break;
                }
            }

            // Cleared whether or not a match was found, so a stamp applies only to the sale line
            // that directly follows it.
            printStringMessageHandlerBuffer.Clear();

            // Removes surrounding brackets, so a captured "[ABC123]" becomes "ABC123"; an
            // unmatched result stays empty.
            return exciseStamp.Trim('[', ']');
        }

        private static bool TryMatch(string input, string pattern, out Match match)
        {
            match = null;

            // Stops here so an empty pattern never reaches Regex.Match, where it would match every
            // line.
            if (pattern.IsEmpty())
                return false;

            // The static Regex.Match keeps parsed patterns in the framework's regex cache, so the
            // same configured pattern is not rebuilt on every call.
            Match temp = Regex.Match(input, pattern, RegexOptions.Compiled);

            if (!temp.Success)
                return false;

            match = temp;

            return true;
        }

        private enum State
        {
            /// <summary>
            /// Start of every receipt; a fresh machine always begins here.
            /// </summary>
            READY,

            /// <summary>
            /// Opened by an explicit open command, with no sale line yet.
            /// </summary>
            OPEN,

            /// <summary>
            /// At least one sale line has been sent; modifiers, close and cancel become valid.
            /// </summary>
            TRADE,

            /// <summary>
            /// Terminal; the machine is replaced right after the close transition.
            /// </summary>
            CLOSED,

            /// <summary>
            /// Terminal; the machine is replaced right after the cancel transition.
            /// </summary>
            CANCELED
        }

        private enum Trigger
        {
            CLOSE,
            CANCEL,
            TRADE,
            OPEN,
            MODIFIER
        }
    }
}
