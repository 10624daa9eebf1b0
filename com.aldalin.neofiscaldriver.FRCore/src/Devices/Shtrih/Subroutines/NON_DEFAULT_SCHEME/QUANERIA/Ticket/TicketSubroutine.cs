/*
 * Rebuilds each receipt in fiscal memory from the sequence of ticket messages in the QUANERIA
 * scheme. Perform maps the latest ticket message to a Command, and the state machine decides which
 * state that command leads to. That state's action runs: open the ticket, buffer printed name or
 * price/quantity lines, record a trade, close or cancel. After the action the state is committed.
 * Printed lines are buffered between messages so they can override the text, price and quantity of
 * the next trade. Sequences without a transition are rejected with ERR_73H.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.QUANERIA.Ticket
{
    [Subroutine("QUANERIA", 0)]
    public class TicketSubroutine : AbstractSubroutine
    {
        /// <summary>
        /// Matches a printed line that ends in price and quantity with comma decimals. For example,
        /// "12,50 Х 2,000" gives price "12,50" and quantity "2,000".
        /// </summary>
        private const string PRICE_QUANTITY_PATTERN = @"(?<price>\d+,\d+) Х (?<quantity>\d+,\d+)$";
        /// <summary>
        /// Holds the last printed price/quantity line until the next trade uses and clears it.
        /// </summary>
        private string currentPriceQuantity;
        /// <summary>
        /// Holds the printed name lines collected since the last trade or open.
        /// </summary>
        private string currentItemName;
        /// <summary>
        /// Set when a ticket is opened and reused for the trade, close and cancel data that follow.
        /// </summary>
        private OperationType operationType;

        /// <summary>
        /// Tracks where the current receipt is in its message sequence. It lives on this instance
        /// and persists across calls to Perform.
        /// </summary>
        private readonly SimpleStateMachine<State, Command> stateMachine;

        /// <summary>
        /// SKIP ends Perform before the state machine is consulted; there is no transition for SKIP
        /// or INVALID_OPERATION.
        /// </summary>
        private enum Command
        {
            OPEN_TICKET,
            PRINT_ITEM_NAME,
            PRINT_PRICE_QUANTITY,
            TRADE_OPERATION,
            CLOSE_TICKET,
            SKIP,
            INVALID_OPERATION,
            CANCEL_TICKET
        }

        /// <summary>
        /// Each state is named for the action taken on entering it. The last two are never
        /// committed, because their actions reset to READY and return.
        /// </summary>
        private enum State
        {
            READY,
            CREATE_REQUEST,
            PERPARE_ITEM_NAME,
            PERPARE_PRICE_QUANTITY,
            CREATE_ITEM,
            CALCULATE_AMOUNTS_AND_SWITCH_TO_READY,
            CLEAN_REQUEST_AND_SWITCH_TO_READY,
        }

        /// <summary>
        /// Item names may repeat, but a price/quantity line is accepted only right after a name
        /// line. A trade cannot follow a name line directly. Close is accepted only after at least
        /// one trade. For example, open → "MILK" → "12,50 Х 2,000" → trade → close goes READY,
        /// CREATE_REQUEST, PERPARE_ITEM_NAME, PERPARE_PRICE_QUANTITY, CREATE_ITEM, then back to
        /// READY.
        /// </summary>
        public TicketSubroutine(DeviceContext context) : base(context)
        {
            stateMachine = new SimpleStateMachine<State, Command>(State.READY);
            stateMachine.AddTransition(Command.OPEN_TICKET, State.READY, State.CREATE_REQUEST);
            stateMachine.AddTransition(Command.PRINT_ITEM_NAME, State.CREATE_REQUEST, State.PERPARE_ITEM_NAME);
            stateMachine.AddTransition(Command.PRINT_ITEM_NAME, State.PERPARE_ITEM_NAME, State.PERPARE_ITEM_NAME);
            stateMachine.AddTransition(Command.PRINT_ITEM_NAME, State.CREATE_ITEM, State.PERPARE_ITEM_NAME);
            stateMachine.AddTransition(Command.PRINT_PRICE_QUANTITY, State.PERPARE_ITEM_NAME, State.PERPARE_PRICE_QUANTITY);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.CREATE_REQUEST, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.CREATE_ITEM, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.TRADE_OPERATION, State.PERPARE_PRICE_QUANTITY, State.CREATE_ITEM);
            stateMachine.AddTransition(Command.CLOSE_TICKET, State.CREATE_ITEM, State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY);
            stateMachine.AddTransition(Command.CANCEL_TICKET, State.READY, State.CLEAN_REQUEST_AND_SWITCH_TO_READY);
        }

        /// <summary>
        /// Works on Context.Ticket.Last rather than on the message argument. The target state is
        /// computed with GetNext and its action runs before MoveNext commits the command. So if an
        /// action throws, the state stays where it was.
        /// </summary>
        public override void Perform(AbstractMessageHandler message)
        {
            try
            {
                var lastMessage = (AbstractMessageHandler) Context.Ticket.Last;
                var command = FetchCurrentCommand(lastMessage);

                switch (command)
                {
                    case Command.SKIP:
                        return;
                    // Only READY has a cancel transition, so resetting first lets a cancel be
                    // accepted from any point in the receipt.
                    case Command.CANCEL_TICKET:
                        stateMachine.ResetTo(State.READY);
                        break;
                    case Command.INVALID_OPERATION:
                        Return(Error.ERR_37H);
                        break;
                }

                // An InvalidTransitionException from here is turned into ERR_73H by the catch
                // below.
                switch (stateMachine.GetNext(command))
                {
                    // Buffers are cleared so lines printed before this ticket cannot leak into its
                    // first item.
                    case State.CREATE_REQUEST:
                        operationType = ((OpenTicketMessageHandler) lastMessage).OperationType;
                        currentItemName = null;
                        currentPriceQuantity = null;

                        Context.FiscalMemory.Ticket.Open(new OpenMessageData
                        {
                            OperationType = operationType
                        });
                        break;
                    case State.PERPARE_ITEM_NAME:
                        // Joins lines with a space. From null this gives "NAME", and two
                        // lines give "A B".
                        var textData = ((BasePrintStringMessageHandler) lastMessage).TextData;
                        currentItemName = string.IsNullOrEmpty(currentItemName) ? textData : currentItemName + " " + textData;
                        break;
                    case State.PERPARE_PRICE_QUANTITY:
                        // Only one price/quantity line is kept, since the next accepted command
                        // from this state is a trade.
                        currentPriceQuantity = ((BasePrintStringMessageHandler) lastMessage).TextData;
                        break;
                    case State.CREATE_ITEM:
                        var trade = (BaseTradeMessageHandler) lastMessage;

                        // A trade without a section falls back to section number 1 from the
                        // sections table. First throws if that row does not exist.
                        var section = trade.Section;

                        if (section == null)
                        {
                            var sectionsTable = Context.TablesManager.Get<SectionsTable>();
                            section = sectionsTable.First(x => x.Number == 1);
                        }

                        var itemName = trade.Text;

                        decimal price = trade.Price;

                        decimal quantity = trade.Quantity;

                        // A printed price/quantity line takes precedence over the values in the
                        // trade command. The comma is read as the decimal separator whatever the
                        // current culture.
                        if (currentPriceQuantity.IsNotEmpty())
                        {
                            var priceQuantityMatch = Regex.Match(currentPriceQuantity, PRICE_QUANTITY_PATTERN);
                            price = priceQuantityMatch.Groups["price"].Value.ParseDecimalExtended();
                            quantity = priceQuantityMatch.Groups["quantity"].Value.ParseDecimalExtended();
                        }

                        // Buffered name lines replace the trade's own text. With no buffered
                        // lines, trade.Text is used unchanged.
                        if (currentItemName.IsNotEmpty())
                        {
                            itemName = currentItemName;
                        }

                        // Amount is taken from the trade as sent even when price and quantity came
                        // from a printed line. It is not recomputed from them.
                        Context.FiscalMemory.Ticket.Trade(new TradeMessageData
                        {
                            OperationType = operationType,
                            Amount = trade.Amount,
                            Quantity = quantity,
                            Price = price,
                            Section = section,
                            Taxes = PROVIDE_TAX_GROUPS_DATA(trade.Taxes),
                            Text = itemName
                        });

                        // Cleared so the next item starts with no buffered name or price/quantity.
                        currentItemName = null;
                        currentPriceQuantity = null;
                        break;
                    case State.CALCULATE_AMOUNTS_AND_SWITCH_TO_READY:
                        var closeTicketHandler = (CloseTicketMessageHandler) lastMessage;

                        Context.FiscalMemory.Ticket.Close(new CloseMessageData
                        {
                            OperationType = operationType,
                            Amount = closeTicketHandler.Amount,
                            ChangeAmount = closeTicketHandler.ChangeAmount,
                            Payments = closeTicketHandler.Payments.ToArray(),
                            ModifierType = closeTicketHandler.ModifierType,
                            ModifierAffectedAmount = closeTicketHandler.ModifierAffectedAmount,
                            Taxes = PROVIDE_TAX_GROUPS_DATA(closeTicketHandler.Taxes),
                            Text = closeTicketHandler.Text
                        });


                        // Returning here skips MoveNext, so the state machine sits in READY for
                        // the next ticket.
                        stateMachine.ResetTo(State.READY);
                        return;
                    case State.CLEAN_REQUEST_AND_SWITCH_TO_READY:
                        // The cancelled amount is the running total kept in Context.Ticket, with
                        // the operation type of the most recently opened ticket.
                        Context.FiscalMemory.Ticket.Cancel(new CancelMessageData
                        {
                            OperationType = operationType,
                            Amount = Context.Ticket.TotalAmount
                        });

                        stateMachine.ResetTo(State.READY);
                        return;
                }

                // Commits the transition that GetNext computed, after the action has completed.
                stateMachine.MoveNext(command);
            }
            catch (InvalidTransitionException e)
            {
                // The transition error's message is appended to the fixed text, so the reply
                // explains which step was out of order.
                throw new ValidationException(Error.ERR_73H, "Команда не поддерживается в данном режиме. " + e.Message);
            }
        }

        /// <summary>
        /// Maps a handler to a command by type tests in this order; the first match wins and any
        /// other handler gives SKIP.
        /// </summary>
        private Command FetchCurrentCommand(AbstractMessageHandler message)
        {
            if (message is OpenTicketMessageHandler)
            {
                return Command.OPEN_TICKET;
            }

            if (message is BasePrintStringMessageHandler)
            {
                // A printed line is read as price/quantity only if it matches the pattern at its
                // end. For example, "12,50 Х 2,000" gives PRINT_PRICE_QUANTITY, while "MILK 1L"
                // gives PRINT_ITEM_NAME.
                return Regex.IsMatch(((BasePrintStringMessageHandler) message).TextData, PRICE_QUANTITY_PATTERN) ? Command.PRINT_PRICE_QUANTITY : Command.PRINT_ITEM_NAME;
            }

            if (message is BaseTradeMessageHandler)
            {
                return Command.TRADE_OPERATION;
            }

            if (message is CloseTicketMessageHandler)
            {
                return Command.CLOSE_TICKET;
            }

            if (message is CancelTicketMessageHandler)
            {
                return Command.CANCEL_TICKET;
            }

            return Command.SKIP;
        }
    }
}
