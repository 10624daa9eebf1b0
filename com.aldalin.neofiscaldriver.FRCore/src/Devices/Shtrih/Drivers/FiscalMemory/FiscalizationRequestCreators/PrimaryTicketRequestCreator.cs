/*
 * Builds one complex operation request from ticket messages that have been collected in arrival
 * order. Add appends messages and Clear empties the store; Create reads the store but does not
 * clear it. In Create, each trade message becomes a commodity item with its own taxes. All
 * modifier messages and the closing modifier are merged into one ticket-level modifier. Ticket
 * taxes come from the summed trade amounts, and payments come from the closing data. Two final
 * adjustments then rework the finished request, one of them rebuilding the ticket discount's
 * taxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.FiscalizationRequestCreators
{
    public class PrimaryTicketRequestCreator : BaseTicketRequestCreator
    {
        public PrimaryTicketRequestCreator(DeviceContext context)
            : base(context)
        {
        }


        /// <summary>
        /// Appending keeps arrival order. The first ModifierMessageData stored becomes the
        /// reference modifier in AggregateAllModifiersIntoOne.
        /// </summary>
        public override void Add(AbstractTicketMessageData data)
        {
            MessageStorage.AddLast(data);
        }

        public override void Clear()
        {
            MessageStorage.Clear();
        }

        /// <summary>
        /// Items and the modifier must be set before the two trailing adjustments, because those
        /// read request.Items and request.Modifier.
        /// </summary>
        public override AbstractComplexOperationRequest Create(CloseMessageData closeMessageData)
        {
            var request = CreateRequestInstance(closeMessageData.OperationType);
            request.IsPrinterAvailable = true;
            request.KKMCashDeskCode = Context.FiscalMemory.Info.CashDeskCode;
            request.ContextCashier = Context.GetCurrentContextCashier();
            request.Domain = CreateDomain();
            request.ClientSystemGUID = CreateOperationGuid();
            request.Items = new List<CommodityItem>(10);
            request.Payments = new List<BasePayment>(4);

            // Only trade messages become items, and they keep their arrival order.
            foreach (var commodityItem in MessageStorage.OfType<TradeMessageData>())
            {
                var item = CreateCommodityItem(commodityItem);

                if (item != null)
                    request.Items.Add(item);
            }

            request.Modifier = AggregateAllModifiersIntoOne(closeMessageData);

            // The ticket tax base is the sum of raw trade amounts, ignoring any modifiers. For
            // example, trades of 100 and 50 give a base of 150.
            request.Taxes = CalculateTaxes(
                 MessageStorage.OfType<TradeMessageData>().Sum(x => x.Amount),
                 closeMessageData.Taxes
             );

            decimal takenAmount;
            // CreatePayments returns the payment list and reports the taken amount through the out
            // parameter, which goes into TakenAmount.
            request.Payments = CreatePayments(closeMessageData, out takenAmount);
            request.Amount = closeMessageData.Amount;
            request.TakenAmount = takenAmount;
            request.ChangeAmount = closeMessageData.ChangeAmount;
            request.ExtensionOptions = CreateExtensionOptions(closeMessageData);
            request.Tag = closeMessageData.Tag;
            
            // Перенос всех наценок на первую позицию
            MOVE_TICKET_MARKUP_TO_FIRST_ITEM(request);

            //Добавление налогов, если скидка на весь чек
            APPLY_NFKZ447_TAXFIX(request);

            return request;
        }

        private CommodityItem CreateCommodityItem(TradeMessageData tradeOperation)
        {
            // Each item's taxes are computed from that item's own Amount. When the message has no
            // measure unit, the configured default is used.
            return new CommodityItem()
            {
                Name = GetCommodityName(tradeOperation.Text),

                Price = tradeOperation.Price,
                Sum = tradeOperation.Amount,
                Quantity = tradeOperation.Quantity,

                SectionCode = tradeOperation.Section.Name,

                ExciseStamp = tradeOperation.ExciseStamp,
                PhysicalLabel = tradeOperation.PhysicalLabel,
                ProductId = tradeOperation.ProductId,
                Barcode = tradeOperation.Barcode,
                MeasureUnitCode = tradeOperation.MeasureUnitCode ?? Context.FiscalizationConfiguration.DefaultMeasureUnitCode,

                Taxes = CalculateTaxes(
                    tradeOperation.Amount,
                    tradeOperation.Taxes
                )
            };
        }

        /// <summary>
        /// The type comes from the first modifier message, or else from the closing ModifierType.
        /// The result is null when neither defines one. Every modifier message must match the type
        /// and the reference taxes, and their amounts are added together. For example, messages of
        /// 10 and 5 plus a closing affected amount of -3 give a Sum of 18.
        /// </summary>
        private BaseModifierItem AggregateAllModifiersIntoOne(CloseMessageData closeMessageData)
        {
            var etalonModifier = MessageStorage.FirstOf<ModifierMessageData>();
            var modifierType = closeMessageData.ModifierType;
            var etalonType = etalonModifier?.Type;
            
            var isModifierDeclaredOnlyInClosing = modifierType == null && etalonType == null;
            
            if (isModifierDeclaredOnlyInClosing)
                return null;
            
            var isInconsistentModifiers = modifierType != null && etalonType != null && modifierType != etalonType;

            // A type conflict between the positions and the closing message is reported through
            // Return.
            if (isInconsistentModifiers)
                Return("Тип эталонного модификатора в позиции не совпадает с типом модификатора на закрытие чека");

            var type = etalonType ?? modifierType;

            var modifier = CreateModifierInstance((Shtrih.Enums.ModifierType) type);
            // The reference taxes are the first modifier message's taxes, or the closing message's
            // taxes when there are no modifier messages.
            var taxes = ((RegistersMessageData) etalonModifier ?? closeMessageData).Taxes;

            foreach (var next in MessageStorage.OfType<ModifierMessageData>())
            {
                var isEtalonTypeNotEquals = type != next.Type;

                if (isEtalonTypeNotEquals)
                    Return("Тип эталонного модификатора не совпадает c модификатором позиции");

                var nextTaxes = next.Taxes;
                var taxesNotEqual = taxes.HasOtherData(nextTaxes);

                if (taxesNotEqual)
                    Return("Эталонные налоги не совпадают с налогами на позицию");

                modifier.Sum += next.Amount;
            }

            // The closing modifier contributes only when ModifierType is set. Math.Abs makes the
            // sign of the affected amount irrelevant.
            if (modifierType != null)
                modifier.Sum += Math.Abs(closeMessageData.ModifierAffectedAmount);

            // Closing taxes take precedence when they are non-empty; otherwise the reference taxes
            // are used.
            modifier.Taxes = CalculateTaxes(
                modifier.Sum,
                closeMessageData.Taxes.IsNotEmpty() ? closeMessageData.Taxes : taxes
            );

            return modifier;
        }
        
        /// <summary>
        /// Acts only when the ticket modifier is a discount equal to the items' total and both the
        /// modifier and the items carry taxes. In that case the modifier's taxes are replaced by
        /// one Tax. It copies the first item tax's attributes and sets Sum to the net of all item
        /// and item-modifier taxes. For example, items of 60 and 40 with a discount of 100 and item
        /// taxes of 6 and 4 give a modifier tax Sum of 10.
        /// </summary>
        private void APPLY_NFKZ447_TAXFIX(AbstractComplexOperationRequest source)
        {
            var modifier = source.Modifier;
            
            var taxesOfAllCommodities = TAXES(source.Items).ToArray();
            // TAXES yields nothing for a null modifier, so this line runs even when there is no
            // modifier.
            var taxesOfModifier = TAXES(modifier).ToArray();
            
            if (modifier != null)
            {
                var isModifierAsDiscount = modifier is DiscountItem;
                var sum = TOTAL_SUM(source.Items);
                var sumEqual = modifier.Sum == sum;
                var hasTaxesOfModifier = HAS(taxesOfModifier);
                var case01 = isModifierAsDiscount && sumEqual && hasTaxesOfModifier;
                

                var case02 = HAS(taxesOfAllCommodities) && case01;
                
                if (case02)
                {
                    // The template tax is the first tax in TAXES order: the first item's own taxes
                    // come before that item's modifier taxes.
                    var tax = taxesOfAllCommodities.First();
                
                    // Taxes of a discount count as negative. For example, an item tax of 6 with an
                    // item discount tax of 1 contributes 5.
                    decimal TAXES_SUM(BaseItem x) =>
                        TAXES(x).Sum(y => x is DiscountItem ? -y.Sum : y.Sum);
                    
                    var itemsSum = source.Items
                        .Sum(x => TAXES_SUM(x) + TAXES_SUM(x.Modifier));
                    
                    modifier.Taxes = new List<Tax>
                    {
                        new Tax
                        {
                            TaxType = tax.TaxType,
                            TaxationType = tax.TaxationType,
                            Percent = tax.Percent,
                            Sum = itemsSum,
                            IsInTotalSum = tax.IsInTotalSum,
                            TaxGroup = tax.TaxGroup
                        }
                    };
                }
            }
        }

        private static bool HAS<T>(IEnumerable<T> source)
            => source.IsNotEmpty();
        
        /// <summary>
        /// Sums every item's net total, including each item's own modifier.
        /// </summary>
        private static decimal TOTAL_SUM(IEnumerable<CommodityItem> source)
            => source.Sum(x => TOTAL_SUM(x));

        /// <summary>
        /// An item total is its Sum plus its signed modifier. For example, a Sum of 100 with a
        /// discount of 10 gives 90.
        /// </summary>
        private static decimal TOTAL_SUM(CommodityItem source)
        {
            var sum = 0m;
            sum += source.Sum;
            sum += TOTAL_SUM(source.Modifier);

            return sum;
        }

        /// <summary>
        /// A discount subtracts and any other modifier adds; no modifier adds zero.
        /// </summary>
        private static decimal TOTAL_SUM(BaseModifierItem source)
        {
            if (source == null)
                return decimal.Zero;
            
            return source is DiscountItem ? -source.Sum : source.Sum;
        }
        
        /// <summary>
        /// Lazily yields each item's taxes followed by the taxes of that item's modifier.
        /// </summary>
        private static IEnumerable<Tax> TAXES(IEnumerable<CommodityItem> source)
        {
            foreach (var item in source)
            {
                foreach (var tax in TAXES(item))
                    yield return tax;

                foreach (var tax in TAXES(item.Modifier))
                    yield return tax;
            }
        }

        /// <summary>
        /// A null item or a null Taxes list yields an empty sequence instead of throwing.
        /// </summary>
        private static IEnumerable<Tax> TAXES(BaseItem source)
        {
            if (source?.Taxes == null)
                yield break;
            
            foreach (var tax in source.Taxes)
                yield return tax;
        }
    }
}
