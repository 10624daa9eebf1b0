/*
 * Builds a fiscalization request for a secondary ticket from the messages buffered in
 * MessageStorage and the closing message that ends the ticket. Add appends each message in arrival
 * order, and Clear empties the buffer. Create reads the buffer several times: once for the
 * commodity items, which pair each trade message with an optional following modifier, once for a
 * ticket-wide modifier, and once for the ticket taxes. The closing message supplies the amounts,
 * payments and options. Rule violations are reported through Return with a message.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.Collections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.FiscalizationRequestCreators
{
    /// <summary>
    /// Создатель запроса фискализации вторичного чека. 
    /// </summary>
    public class SecondaryTicketRequestCreator : BaseTicketRequestCreator
    {
        /// <summary>
        /// Создает экземпляр <see cref="SecondaryTicketRequestCreator"/>
        /// </summary>
        /// <param name="context">Контекст устройства</param>
        public SecondaryTicketRequestCreator(DeviceContext context)
            : base(context)
        {
        }

        /// <inheritdoc />
        public override void Add(AbstractTicketMessageData data)
        {
            // Order matters: CreateItems expects each trade message to be followed by at most one
            // modifier message.
            MessageStorage.AddLast(data);
        }

        /// <inheritdoc />
        public override void Clear()
        {
            // Clearing the buffer discards every pending trade and modifier message, so the next
            // Create starts from an empty ticket.
            MessageStorage.Clear();
        }

        /// <inheritdoc />
        public override AbstractComplexOperationRequest Create(CloseMessageData closeMessageData)
        {
            // The buffer is only read here and is not cleared. Clearing it is left to a separate
            // call to Clear.
            var ticketRequest = CreateRequestInstance(closeMessageData.OperationType);
            ticketRequest.IsPrinterAvailable = true;
            ticketRequest.KKMCashDeskCode = Context.FiscalMemory.Info.CashDeskCode;
            ticketRequest.ContextCashier = Context.GetCurrentContextCashier();
            ticketRequest.Domain = CreateDomain();
            ticketRequest.ClientSystemGUID = CreateOperationGuid();
            ticketRequest.Items = CreateItems(MessageStorage);
            ticketRequest.Modifier = CreateTicketModifier(MessageStorage, closeMessageData);
            ticketRequest.Taxes = CreateTicketTaxes(MessageStorage, closeMessageData);
            decimal takenAmount;
            // CreatePayments computes the amount taken from the customer and returns it through
            // the out parameter, which fills TakenAmount below.
            ticketRequest.Payments = CreatePayments(closeMessageData, out takenAmount);
            ticketRequest.Amount = closeMessageData.Amount;
            ticketRequest.TakenAmount = takenAmount;
            ticketRequest.ChangeAmount = closeMessageData.ChangeAmount;
            ticketRequest.ExtensionOptions = CreateExtensionOptions(closeMessageData);
            ticketRequest.Tag = closeMessageData.Tag;

            // Runs last, after Items, Modifier and Taxes are filled in, so it sees the fully built
            // request.
            MOVE_TICKET_MARKUP_TO_FIRST_ITEM(ticketRequest);

            return ticketRequest;
        }

        /// <summary>
        /// Создать позиции.
        /// </summary>
        /// <exception cref="BusinessLogicException">Обнаружено нарушение порядка операций</exception>
        private List<CommodityItem> CreateItems(ExtendedLinkedList<AbstractTicketMessageData> messageStorage)
        {
            var items = new List<CommodityItem>();

            // The loop variable is advanced manually inside the body when a modifier is consumed,
            // so the loop step then skips past that modifier.
            for (var node = messageStorage.First; node != null; node = node.Next)
            {
                var nextNode = node.Next;
                var trade = node.Value as TradeMessageData;
                ModifierMessageData modifier = null;

                // Every node the loop lands on must be a trade message. For [T1, M1, M2], M2 is
                // reached as its own node and is rejected as an order violation.
                if (trade == null)
                {
                    Return("Обнаружено нарушение порядка операций");
                }
                if (nextNode != null)
                {
                    modifier = nextNode.Value as ModifierMessageData;
                    // Taking the modifier moves the cursor onto it. For [T1, M1, T2], this yields
                    // two items: T1 with M1, and T2 with no modifier.
                    if (modifier != null) node = nextNode;
                }

                items.Add(CreateItem(trade, modifier));
            }

            return items;
        }

        /// <summary>
        /// Создать позицию.
        /// </summary>
        /// <param name="tradeData">Данные тринадцатого сообщения.</param>
        /// <param name="modifierData">Данные  четырнадцатого сообщения.</param>
        /// <exception cref="BusinessLogicException">Ставка налогов на скидку должна совпадать со ставкой налогов на позицию</exception>
        /// <exception cref="BusinessLogicException">Отрицательная сумма позиции</exception>
        private CommodityItem CreateItem(TradeMessageData tradeData, ModifierMessageData modifierData)
        {
            if (modifierData != null)
            {
                // Only discounts are checked. Surcharges and other modifier types pass through
                // without tax or amount checks.
                if (modifierData.Type == ModifierType.DISCOUNT)
                {
                    if (tradeData.Taxes.HasOtherData(modifierData.Taxes))
                    {
                        Return("Ставка налогов на скидку должна совпадать со ставкой налогов на позицию");
                    }
                    // The discount must not exceed the position amount. For example, an amount of
                    // 100 with a discount of 120 gives -20, which is rejected. An equal discount
                    // leaves 0 and is allowed.
                    if (tradeData.Amount - modifierData.Amount < decimal.Zero)
                    {
                        Return("Отрицательная сумма позиции");
                    }
                }
            }

            // Item taxes are computed on the undiscounted trade amount. The discount carries its
            // own taxes in Modifier.
            return new CommodityItem
            {
                Name = GetCommodityName(tradeData.Text),
                Price = tradeData.Price,
                Sum = tradeData.Amount,
                Quantity = tradeData.Quantity,
                SectionCode = tradeData.Section.Name,
                ExciseStamp = tradeData.ExciseStamp,
                PhysicalLabel = tradeData.PhysicalLabel,
                ProductId = tradeData.ProductId,
                Barcode = tradeData.Barcode,
                MeasureUnitCode = tradeData.MeasureUnitCode ?? Context.FiscalizationConfiguration.DefaultMeasureUnitCode,
                Taxes = CalculateTaxes(tradeData.Amount, tradeData.Taxes),
                Modifier = CreateItemModifier(modifierData),
            };
        }

        /// <summary>
        /// Создать модификатор позиции.
        /// </summary>
        /// <param name="modifierData">Данные четырнадцатого сообщения</param>
        private BaseModifierItem CreateItemModifier(ModifierMessageData modifierData)
        {
            // A trade without a following modifier produces an item with no Modifier.
            if (modifierData == null) return null;

            var item = CreateModifierInstance(modifierData.Type);
            item.Sum = modifierData.Amount;
            item.Taxes = CalculateTaxes(modifierData.Amount, modifierData.Taxes);
            var surplusText = modifierData.Text?.Trim();
            // A name is set only when IsNotEmpty accepts the trimmed text. Otherwise the modifier
            // keeps whatever name its instance was created with.
            if (surplusText.IsNotEmpty())
            {
                item.Name = GetItemName(surplusText);
            }
            return item;
        }

        /// <summary>
        /// Создать общие налоги чека.
        /// </summary>
        /// <param name="messageStorage">Данные тринадцатого и четырнадцатого сообщения</param>
        /// <param name="closeMessageData">Данные четвертого сообщения</param>
        private List<Tax> CreateTicketTaxes(ExtendedLinkedList<AbstractTicketMessageData> messageStorage, CloseMessageData closeMessageData)
        {
            // The tax base sums all trade amounts, subtracts discounts and adds every other
            // modifier type. For trades of 100 and 50 and a discount of 20, the base is 130. The
            // ticket-level modifier from the closing message is not part of this base.
            var positionAmount = messageStorage
                .OfType<TradeMessageData>()
                .Sum(x => x.Amount);
            var ticketModifierAmount = messageStorage
                .OfType<ModifierMessageData>()
                .Sum(x => x.Type == ModifierType.DISCOUNT ? -x.Amount : x.Amount);
            var taxAmountBase = positionAmount + ticketModifierAmount;
            return CalculateTaxes(taxAmountBase, closeMessageData.Taxes);
        }

        /// <summary>
        /// Создать модификатор чека.
        /// </summary>
        /// <param name="messageStorage">Данные тринадцатого и четырнадцатого сообщения</param>
        /// <param name="closeMessageData">Данные четвертого сообщения</param>
        /// <exception cref="BusinessLogicException">Недопустимо указание модификатора в позициях и модификатора на весь чек</exception>
        /// <exception cref="BusinessLogicException">Недопустимо указание модификатора на чек и налогов в позициях</exception>
        private BaseModifierItem CreateTicketModifier(ExtendedLinkedList<AbstractTicketMessageData> messageStorage, CloseMessageData closeMessageData)
        {
            // A ticket-wide modifier is built only when the closing message names a modifier type.
            var modifierAbsent = closeMessageData.ModifierType == null;

            if (modifierAbsent) return null;

            // This flag is true when some registers message in the buffer carries non-empty taxes.
            // The check below rejects that case.
            var registerTaxAbsent = messageStorage.OfType<RegistersMessageData>().Any(x => x.Taxes.IsNotEmpty());

            // A ticket-wide modifier cannot be combined with any per-item modifier already in the
            // buffer.
            if (messageStorage.Any(x => x is ModifierMessageData))
            {
                Return("Недопустимо указание модификатора в позициях и модификатора на весь чек");
            }
            if (registerTaxAbsent)
            {
                Return("Недопустимо указание модификатора на чек и налогов в позициях");
            }

            var modifierItem = CreateModifierInstance(closeMessageData.ModifierType);
            // The sign of the affected amount is dropped, so -15 and 15 both give a sum of 15. The
            // modifier type alone decides the direction.
            modifierItem.Sum = System.Math.Abs(closeMessageData.ModifierAffectedAmount);
            // Taxes for the ticket modifier use the closing message's tax rates, applied to the
            // absolute sum.
            modifierItem.Taxes = CalculateTaxes(modifierItem.Sum, closeMessageData.Taxes);
            return modifierItem;
        }
    }
}
