/*
 * Feeds the ticket messages of the MARASH behaviour scheme into fiscal-memory ticket records,
 * using a Stateless state machine that is rebuilt for each ticket. Perform ignores messages while
 * the device ticket is not open. Process routes each open, trade, modifier, close or cancel
 * handler to its parameterised trigger, and the PermitDynamic callbacks do the fiscal-memory
 * writes and return the next state. Trades are written at once and open the fiscal ticket
 * themselves when no open message came first. Modifiers are only collected, then sent as one
 * modifier record just before the close. Close and cancel rebuild the machine and the accumulator,
 * so the next ticket starts from READY.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using Stateless;
using System;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.ADK.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.MARASH.Ticket
{
    [Subroutine("MARASH", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// CLOSED and CANCELED permit no trigger. They last only until Process rebuilds the machine
        /// right after the close or cancel.
        /// </summary>
        private enum State
        {
            READY,
            OPEN,
            TRADE,
            CLOSED,
            CANCELED
        }

        /// <summary>
        /// One trigger for each handler kind that Process recognises.
        /// </summary>
        private enum Trigger
        {
            CLOSE,
            CANCEL,
            TRADE,
            OPEN,
            MODIFIER
        }

        /// <summary>
        /// Collects the current ticket's modifiers until close; each rebuild replaces it with a new
        /// instance.
        /// </summary>
        private CumulativeModifier currentCumulativeModifier;
        private StateMachine<State, Trigger> currentTicketParser;
        /// <summary>
        /// The parameterised trigger handles are created again together with each new machine in
        /// ConfigureTicketParser.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseTradeMessageHandler> currentCommandTrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseModifierMessageHandler> currentCommandModifier;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        public TicketSubroutine(DeviceContext context) : base(context)
        {
            ConfigureTicketParser();

            // The machine is already built when this check runs. Any TicketRequestCreator other
            // than PRIMARY is reported as ERR_FFH.
            if (context.FiscalizationConfiguration.TicketRequestCreatorType != TicketRequestCreatorType.PRIMARY)
            {
                Return(Error.ERR_FFH, "Схема поведения {0} может работать только совместно со следующей настройкой: {1}".FillWith("MARASH", "FiscalizationConfiguration.TicketRequestCreator = PRIMARY"));
            }
        }

        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                // Nothing is processed while the device ticket is not open.
                if (!Context.Ticket.IsOpen)
                {
                    return;
                }

                Process(message);
            }
            catch (Classes.Helpers.StateMachine.InvalidTransitionException ex)
            {
                // Triggers refused by the machine arrive here through OnUnhandledTrigger and are
                // reported as ERR_73H.
                Return(Error.ERR_73H, $"Команда не поддерживается в данном режиме. {ex.Message}");
            }
        }

        /// <summary>
        /// Fire passes the handler to the PermitDynamic callback of the current state. Handlers of
        /// any other type are ignored.
        /// </summary>
        private void Process(AbstractMessageHandler message)
        {
            if (message is OpenTicketMessageHandler)
            {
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
                currentTicketParser.Fire(currentCommandClose, (CloseTicketMessageHandler)message);

                // Rebuild after close: CLOSED permits nothing, and the fresh machine and
                // accumulator start the next ticket from READY.
                ConfigureTicketParser();
            }
            else if (message is CancelTicketMessageHandler)
            {
                currentTicketParser.Fire(currentCommandCancel, (CancelTicketMessageHandler)message);

                // The same rebuild after cancel, so the ticket's collected modifiers are
                // discarded.
                ConfigureTicketParser();
            }
        }

        /// <summary>
        /// READY accepts open or trade. OPEN accepts trade or cancel. TRADE accepts trade,
        /// modifier, close or cancel. So a close needs at least one trade before it, and a cancel
        /// in READY is refused.
        /// </summary>
        private void ConfigureTicketParser()
        {
            currentCumulativeModifier = new CumulativeModifier();
            currentTicketParser = new StateMachine<State, Trigger>(State.READY);
            currentCommandOpen = currentTicketParser.SetTriggerParameters<OpenTicketMessageHandler>(Trigger.OPEN);
            currentCommandTrade = currentTicketParser.SetTriggerParameters<BaseTradeMessageHandler>(Trigger.TRADE);
            currentCommandModifier = currentTicketParser.SetTriggerParameters<BaseModifierMessageHandler>(Trigger.MODIFIER);
            currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);

            // Without this hook Stateless throws its own exception for a refused trigger. Here the
            // refusal becomes the InvalidTransitionException type that Perform catches.
            currentTicketParser.OnUnhandledTrigger(OnUnhandledTrigger);

            // PermitDynamic runs the callback during Fire, before the state changes, and then
            // moves to the state the callback returns.
            currentTicketParser.Configure(State.READY)
                .PermitDynamic(currentCommandOpen, (handler) => OnOpen(handler, State.OPEN))
                .PermitDynamic(currentCommandTrade, (handler) => OnTrade(handler, State.TRADE));

            currentTicketParser.Configure(State.OPEN)
                .PermitDynamic(currentCommandTrade, (handler) => OnTrade(handler, State.TRADE))
                .PermitDynamic(currentCommandCancel, (handler) => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.TRADE)
                .PermitDynamic(currentCommandTrade, (handler) => OnTrade(handler, State.TRADE))
                .PermitDynamic(currentCommandModifier, (handler) => OnModifier(handler, State.TRADE))
                .PermitDynamic(currentCommandClose, (handler) => OnClose(handler, State.CLOSED))
                .PermitDynamic(currentCommandCancel, (handler) => OnCancel(handler, State.CANCELED));
        }

        /// <summary>
        /// Called by the machine for any trigger not permitted in the current state.
        /// </summary>
        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new Classes.Helpers.StateMachine.InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(state, trigger));
        }

        private State OnOpen(OpenTicketMessageHandler handler, State nextState)
        {
            Context.FiscalMemory.Ticket.Open(new OpenMessageData
            {
                OperationType = handler.OperationType,
            });

            return nextState;
        }

        private State OnTrade(BaseTradeMessageHandler handler, State nextState)
        {
            // While the callback runs, the machine is still in its source state. READY here means
            // no open message came first, so the trade opens the fiscal ticket itself with its own
            // operation type.
            if (currentTicketParser.State == State.READY)
            {
                Context.FiscalMemory.Ticket.Open(new OpenMessageData
                {
                    OperationType = handler.OperationType,
                });
            }

            var driver = Context.FiscalMemory.Ticket;
            // A trade without a section gets section number 1 from the sections table; First
            // throws if that table has no such row.
            var message = new TradeMessageData
            {
                OperationType = handler.OperationType,
                Section = handler.Section ?? Context.TablesManager.SectionsTable.First(x => (x.Number == 1)),
                Text = handler.Text,
                Price = handler.Price,
                Quantity = handler.Quantity,
                Amount = handler.Amount,
                Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes)
            };

            driver.Trade(message);

            return nextState;
        }

        private State OnModifier(BaseModifierMessageHandler handler, State nextState)
        {
            // Modifiers are not written here; they are only collected for OnClose.
            currentCumulativeModifier.Accumulate(handler);

            return nextState;
        }

        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            // The close handler's own modifier is collected as well, before the amount is checked.
            currentCumulativeModifier.Accumulate(handler);

            // When the accumulated amount is zero, no modifier record is written. Otherwise one
            // record built from the accumulator is written before Close.
            if (currentCumulativeModifier.Amount != default(decimal))
            {
                Context.FiscalMemory.Ticket.Modifier(new ModifierMessageData
                {
                    OperationType = handler.OperationType,
                    Type = currentCumulativeModifier.Type,
                    Amount = currentCumulativeModifier.Amount,
                    Taxes = PROVIDE_TAX_GROUPS_DATA(currentCumulativeModifier.Taxes),
                    Text = currentCumulativeModifier.Text
                });
            }

            Context.FiscalMemory.Ticket.Close(new CloseMessageData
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
            // Operation type and amount come from the device ticket, not from the cancel handler.
            Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
            {
                OperationType = Context.Ticket.OperationType,
                Amount = Context.Ticket.TotalAmount
            });

            return nextState;
        }
    }
}
