/*
 * Drives one receipt at a time through a Stateless state machine: each incoming handler is matched
 * by type to a trigger, and that transition's destination function performs the fiscal-memory
 * write for the step. The machine starts in READY and is rebuilt after every close or cancel, so
 * each receipt starts from a fresh state. A trade item is not written at once. It is held as
 * pending data and flushed just before the next trade, modifier or close, which keeps each item
 * ahead of whatever follows it. Commands the current state does not permit raise
 * InvalidTransitionException, which Perform turns into an ERR_73H reply.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using Stateless;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Ticket
{
    [Subroutine("DEFAULT", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Operation type captured when the receipt is opened, either explicitly or by its first
        /// trade, and stamped on every later trade, modifier and close.
        /// </summary>
        private OperationType currentOperationType;
        /// <summary>
        /// Sale item waiting to be written, or null when nothing is pending. A cancel never flushes
        /// it, so both open paths reset it to keep a leftover item out of the next receipt.
        /// </summary>
        private TradeMessageData currentTradeData;
        private StateMachine<State, Trigger> currentTicketParser;
        /// <summary>
        /// These trigger objects belong to the machine that created them, so ConfigureTicketParser
        /// replaces them together with the machine.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<OpenTicketMessageHandler> currentCommandOpen;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseTradeMessageHandler> currentCommandTrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<BaseModifierMessageHandler> currentCommandModifier;
        private StateMachine<State, Trigger>.TriggerWithParameters<CloseTicketMessageHandler> currentCommandClose;
        private StateMachine<State, Trigger>.TriggerWithParameters<CancelTicketMessageHandler> currentCommandCancel;

        /// <summary>
        /// CLOSED and CANCELED get no configuration because the machine is rebuilt right after
        /// reaching them.
        /// </summary>
        private enum State
        {
            READY, OPEN, TRADE, CREATE_ITEM_MODIFIER, CLOSED,
            CANCELED
        }

        private enum Trigger
        {
            OPEN,
            TRADE,
            MODIFIER,
            CLOSE,
            CANCEL
        }

        public TicketSubroutine(DeviceContext context) : base(context)
        {
            ConfigureTicketParser();
        }

        /// <summary>
        /// Does nothing unless the context reports an open ticket. Only transition errors are
        /// caught here; an exception from a fiscal-memory call passes on to the caller.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                if (!Context.Ticket.IsOpen)
                    return;

                Process(message);
            }
            catch (InvalidTransitionException exception)
            {
                Return(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + exception.Message);
            }
        }

        /// <summary>
        /// The type checks are independent ifs, not else-ifs, so a handler matching several of
        /// these types would fire each matching trigger in turn.
        /// </summary>
        private void Process(AbstractMessageHandler message)
        {
            var openTicketMessage = message as OpenTicketMessageHandler;
            if (openTicketMessage != null)
            {
                currentTicketParser.Fire(currentCommandOpen, openTicketMessage);
            }

            var tradeMessage = message as BaseTradeMessageHandler;
            if (tradeMessage != null)
            {
                currentTicketParser.Fire(currentCommandTrade, tradeMessage);
            }

            var modifierMessage = message as BaseModifierMessageHandler;
            if (modifierMessage != null)
            {
                currentTicketParser.Fire(currentCommandModifier, modifierMessage);
            }

            var closeMessage = message as CloseTicketMessageHandler;
            if (closeMessage != null)
            {
                currentTicketParser.Fire(currentCommandClose, closeMessage);
                // Close and cancel end the receipt, so the machine is rebuilt in READY. If Fire
                // throws, this line is skipped and the state stays as it was.
                ConfigureTicketParser();
            }

            var cancelMessage = message as CancelTicketMessageHandler;
            if (cancelMessage != null)
            {
                currentTicketParser.Fire(currentCommandCancel, cancelMessage);
                ConfigureTicketParser();
            }
        }

        /// <summary>
        /// Permitted paths: READY allows open, trade or cancel. OPEN allows trade or cancel. TRADE
        /// allows trade, modifier, close or cancel. CREATE_ITEM_MODIFIER allows the same except a
        /// second modifier. For example, two modifiers in a row, or a close straight after open,
        /// hit an unhandled trigger and end as ERR_73H.
        /// </summary>
        private void ConfigureTicketParser()
        {
            currentTicketParser = new StateMachine<State, Trigger>(State.READY);
            currentCommandOpen = currentTicketParser.SetTriggerParameters<OpenTicketMessageHandler>(Trigger.OPEN);
            currentCommandTrade = currentTicketParser.SetTriggerParameters<BaseTradeMessageHandler>(Trigger.TRADE);
            currentCommandModifier = currentTicketParser.SetTriggerParameters<BaseModifierMessageHandler>(Trigger.MODIFIER);
            currentCommandClose = currentTicketParser.SetTriggerParameters<CloseTicketMessageHandler>(Trigger.CLOSE);
            currentCommandCancel = currentTicketParser.SetTriggerParameters<CancelTicketMessageHandler>(Trigger.CANCEL);
            currentTicketParser.OnUnhandledTrigger(OnUnhandledTrigger);

            // PermitDynamic calls the handler as the destination selector before the state
            // changes. So the fiscal-memory write happens first, and the handlers still see the
            // source state in currentTicketParser.State.
            currentTicketParser.Configure(State.READY)
                               .PermitDynamic(currentCommandOpen, handler => OnOpen(handler, State.OPEN))
                               .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.OPEN)
                               .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.TRADE)
                               .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                               .PermitDynamic(currentCommandModifier, handler => OnModifier(handler, State.CREATE_ITEM_MODIFIER))
                               .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));

            currentTicketParser.Configure(State.CREATE_ITEM_MODIFIER)
                               .PermitDynamic(currentCommandTrade, handler => OnTrade(handler, State.TRADE))
                               .PermitDynamic(currentCommandClose, handler => OnClose(handler, State.CLOSED))
                               .PermitDynamic(currentCommandCancel, handler => OnCancel(handler, State.CANCELED));
        }

        /// <summary>
        /// Invoked for any state and trigger pair without a permitted transition; the thrown
        /// exception is caught in Perform.
        /// </summary>
        private void OnUnhandledTrigger(State state, Trigger trigger)
        {
            throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]"
                                                         .FillWith(state, trigger));
        }

        private State OnOpen(OpenTicketMessageHandler handler, State nextState)
        {
            // An explicit open drops any pending item left over from a cancelled receipt before
            // writing the open record.
            currentOperationType = handler.OperationType;
            currentTradeData = null;
            Context.FiscalMemory.Ticket.Open(new OpenMessageData
                {
                    OperationType = currentOperationType
                });
            return nextState;
        }

        private State OnTrade(BaseTradeMessageHandler handler, State nextState)
        {
            // State still holds the source state at this point. This branch therefore runs only
            // for a trade that arrives without an open command, and it opens the receipt with the
            // trade's own operation type.
            if (currentTicketParser.State == State.READY)
            {
                currentOperationType = handler.OperationType;
                currentTradeData = null;
                Context.FiscalMemory.Ticket.Open(new OpenMessageData
                    {
                        OperationType = currentOperationType
                    });
            }

            // Writes the previous item before buffering this one. Trace: open, trade A, trade B,
            // modifier, close writes the open, then A (on B), then B and the modifier (on the
            // modifier), then the close.
            FlushCurrentTradeDataToFiscalMemory();
            // A null section falls back to the table row numbered 1, and First throws if no such
            // row exists.
            var tradeData = new TradeMessageData
                {
                    OperationType = currentOperationType,
                    Quantity = handler.Quantity,
                    Price = handler.Price,
                    Section = handler.Section ?? Context.TablesManager.SectionsTable.First(x => x.Number == 1),
                    Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes),
                    Amount = handler.Amount,
                    ExciseStamp = handler.ExciseStamp,
                    PhysicalLabel = handler.PhysicalLabel,
                    Barcode = handler.Barcode,
                    ProductId = handler.ProductId,
                    MeasureUnitCode = handler.MeasureUnitCode,
                    Text = handler.Text
                };
            RenewCurrentTradeData(tradeData);
            return nextState;
        }

        private State OnModifier(BaseModifierMessageHandler handler, State nextState)
        {
            // Flushing first puts the buffered item ahead of the modifier in fiscal memory.
            FlushCurrentTradeDataToFiscalMemory();
            Context.FiscalMemory.Ticket.Modifier(new ModifierMessageData
                {
                    OperationType = currentOperationType,
                    Type = handler.ModifierType,
                    Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes),
                    Amount = handler.Amount,
                    Text = GetText(handler)
                });
            return nextState;
        }

        private State OnClose(CloseTicketMessageHandler handler, State nextState)
        {
            // The last buffered item is written here, since no later trade remains to flush it.
            FlushCurrentTradeDataToFiscalMemory();
            Context.FiscalMemory.Ticket.Close(new CloseMessageData
                {
                    OperationType = currentOperationType,
                    Amount = handler.Amount,
                    ChangeAmount = handler.ChangeAmount,
                    Payments = handler.Payments.ToArray(),
                    ModifierType = handler.ModifierType,
                    ModifierAffectedAmount = handler.ModifierAffectedAmount,
                    Taxes = PROVIDE_TAX_GROUPS_DATA(handler.Taxes),
                    Text = handler.Text,
                    CustomerEmail = handler.CustomerEmail,
                    CustomerPhone = handler.CustomerPhone,
                    CustomerBIN = handler.CustomerBIN,
                    Tag = handler.Tag
                });
            return nextState;
        }

        private State OnCancel(CancelTicketMessageHandler handler, State nextState)
        {
            // Operation type and amount come from Context.Ticket rather than from the fields. The
            // pending item is not flushed, so it is never written. Cancel is also permitted
            // straight from READY.
            Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
                {
                    OperationType = Context.Ticket.OperationType,
                    Amount = Context.Ticket.TotalAmount
                });
            return nextState;
        }

        /// <summary>
        /// Replaces the pending item without writing it, so callers must flush before calling.
        /// </summary>
        private void RenewCurrentTradeData(TradeMessageData source)
        {
            currentTradeData = source;
        }

        /// <summary>
        /// A no-op when nothing is pending. Clearing the item after writing keeps it from being
        /// written twice.
        /// </summary>
        private void FlushCurrentTradeDataToFiscalMemory()
        {
            if (currentTradeData == null)
                return;

            Context.FiscalMemory.Ticket.Trade(currentTradeData);
            currentTradeData = null;
        }

        /// <summary>
        /// Uses the handler's trimmed text. When that comes out empty, IfEmpty substitutes a
        /// default label: the discount label for DISCOUNT and the surcharge label for any other
        /// modifier type.
        /// </summary>
        private static string GetText(BaseModifierMessageHandler handler)
        {
            return (handler.Text?.Trim()).IfEmpty(handler.ModifierType == ModifierType.DISCOUNT ? "Скидка" : "Надбавка");
        }
    }
}
