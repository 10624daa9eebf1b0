/*
 * Provides the shared machinery for turning collected ticket messages into one complex fiscal
 * operation request. Derived creators gather messages through Add into MessageStorage, discard
 * them with Clear and build the request in Create from the closing message. They use the protected
 * helpers here to resolve request and modifier classes, normalise item names, turn tax groups into
 * VAT entries, split the bill into cash and non-cash payments and copy customer contact data.
 * Every failure path goes through the Return overloads, which throw FiscalMemoryException.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.FiscalizationRequestCreators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.brasalor.Commons.Reflections;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.Collections;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Exceptions;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Sum;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;

    /// <summary>
    /// Holds the device context and a payment type helper built from it, plus a message list that
    /// derived creators fill and read.
    /// </summary>
    public abstract class BaseTicketRequestCreator
    {
        protected DeviceContext Context { get; }

        protected PaymentTypeHelper PaymentTypeHelper { get; }

        /// <summary>
        /// Public so callers outside the creator can inspect the messages gathered for the current
        /// ticket.
        /// </summary>
        public ExtendedLinkedList<AbstractTicketMessageData> MessageStorage { get; }

        protected BaseTicketRequestCreator(DeviceContext context)
        {
            this.Context = context;
            this.PaymentTypeHelper = new PaymentTypeHelper(this.Context);
            this.MessageStorage = new ExtendedLinkedList<AbstractTicketMessageData>();
        }

        protected AbstractComplexOperationRequest CreateRequestInstance(OperationType source)
        {
            var type = OperationTypeHelper.ProvideRequestType(source);

            if (type == null)
            {
                // Return always throws, so CreateInstance below is never reached with a null type.
                Return("Не удалось установить тип создаваемого запроса");
            }

            return type.CreateInstance<AbstractComplexOperationRequest>();
        }

        protected BaseModifierItem CreateModifierInstance(ModifierType modifierType)
        {
            var type = ModifierTypeHelper.ProvideRequestType(modifierType);

            if (type == null)
            {
                Return("Не удалось установить тип создаваемого модификатора");
            }

            var result = type.CreateInstance<BaseModifierItem>();

            // Trim removes square brackets only at the ends, so a name such as "[Discount]"
            // becomes "Discount" while brackets inside the name stay.
            result.Name = modifierType.Name.Trim('[', ']');

            return result;
        }

        protected virtual string CreateOperationGuid()
        {
            return Guid.NewGuid().ToString();
        }

        protected virtual BaseDomain CreateDomain() => null;

        /// <summary>
        /// An item name that ends up empty is replaced with the generic goods/service label.
        /// </summary>
        protected virtual string GetCommodityName(string source) => GetItemName(source).IfEmpty(@"Товар/Услуга");

        protected string GetItemName(string source)
        {
            // A null source stays null here; only surrounding whitespace is removed.
            string result = source?.Trim();

            if (this.Context.FiscalizationConfiguration.TruncateLongItemName)
            {
                // Shortening happens only when the fiscalization configuration asks for it, with a
                // limit of 255 and an ellipsis marker passed to Truncate.
                result = result.Truncate(255, @"...");
            }

            return result;
        }

        protected virtual List<Tax> CalculateTaxes(decimal initialSum, IList<TaxGroupData> taxGroups)
        {
            // An empty tax group list returns an empty result without calling the fiscal memory
            // calculator.
            if (taxGroups.IsEmpty()) return new List<Tax>();

            var fiscalMemory = this.Context.FiscalMemory;
            var calculator = fiscalMemory.TaxGroupSumCalculator;
            var calculated = calculator.Calculate(initialSum, taxGroups);

            // Groups with a zero percent produce no Tax entry. Each remaining entry is counted in
            // the total sum, and its amount is made positive, so an affected sum of -12.50 is
            // stored as 12.50.
            var result = calculated
                .Where(x => x.TaxGroup.Percent != decimal.Zero)
                .Select
                    (
                        x => new Tax
                                 {
                                     TaxGroup = x.TaxGroup,
                                     TaxType = ProvideTaxType(x.TaxGroup),
                                     TaxationType = ProvideTaxationType(x.TaxGroup),
                                     Percent = x.TaxGroup.Percent,
                                     Sum = Math.Abs(x.AffectedSum),
                                     IsInTotalSum = true
                                 }
                    ).ToList();

            return result;
        }

        /// <summary>
        /// Every tax group maps to VAT, whatever group is passed in.
        /// </summary>
        private static TaxType ProvideTaxType(TaxGroupData taxGroup) => TaxType.VAT;

        /// <summary>
        /// Returns no taxation type by default; derived creators may supply one per group.
        /// </summary>
        protected virtual TaxationType? ProvideTaxationType(TaxGroupData taxGroup) => null;

        /// <summary>
        /// When no item has a positive sum and the ticket-level modifier is a markup, the markup
        /// moves onto the first item and the ticket keeps no modifier. Any positive item, or a
        /// modifier that is not a markup, leaves the request unchanged.
        /// </summary>
        protected virtual void MOVE_TICKET_MARKUP_TO_FIRST_ITEM(AbstractComplexOperationRequest request)
        {
            var hasSaleItem = request.Items.Any(x => x.Sum > decimal.Zero);

            if (hasSaleItem) return;

            var isTicketMarkup = request.Modifier is MarkupItem;

            if (!isTicketMarkup) return;

            request.Items.First().Modifier = request.Modifier;
            request.Modifier = null;
        }

        /// <summary>
        /// Payment type number 1 is treated as cash and every other number as non-cash. For a 1000
        /// bill paid with 300 by card and 1000 in cash, takenAmount is 1000, the cash payment is
        /// 700 (bill minus non-cash) and the card payment is 300.
        /// </summary>
        protected virtual List<BasePayment> CreatePayments(CloseMessageData data, out decimal takenAmount)
        {
            var result = new List<BasePayment>(3);

            var source = data.Payments;

            //Любое значение оплат которое не наличными
            var nonCashPayments = source
                .Where(x => x.Type.Number != 1)
                .ToArray();
            var nonCashPaymentsSum = nonCashPayments.Sum(x => x.Value);

            // Non-cash money cannot exceed the bill, because nothing could be returned as change
            // from it.
            if (nonCashPaymentsSum > data.Amount)
            {
                Return(FiscalMemoryError.NonCashPaymentsSumIsGreaterThanBillAmount);
            }

            var cashPayments = source
                .Where(x => x.Type.Number == 1)
                .ToArray();

            takenAmount = cashPayments.Sum(x => x.Value);

            // A cash payment is added only if some cash was received. Its sum is the part of the
            // bill left after non-cash payments, not the cash handed over.
            if (takenAmount > decimal.Zero)
            {
                //На сдачу
                result.Add
                (
                    new CashPayment
                        {
                            Sum = data.Amount - nonCashPaymentsSum
                        }
                );
            }

            // Non-cash entries with a zero or negative value are skipped.
            foreach (var item in nonCashPayments.Where(x => x.Value > decimal.Zero))
            {
                // The cast lets the throwing Return stand on the right of ??, so an unsupported
                // payment type throws instead of yielding null.
                var payment = this.PaymentTypeHelper.CreateInstance(item.Type) ?? (BasePayment)Return("Передан не поддерживаемый тип оплаты");

                payment.Sum = item.Value;

                result.Add(payment);
            }

            // With no cash and no positive non-cash payment, a zero cash payment is added, so the
            // list handed back always has at least one entry.
            if (result.IsEmpty())
            {
                result.Add
                    (
                        new CashPayment
                            {
                                Sum = decimal.Zero
                            }
                    );
            }

            return result;
        }

        protected virtual ExtensionOption CreateExtensionOptions(CloseMessageData data)
        {
            return new ExtensionOption
                       {
                           CustomerEmail = data.CustomerEmail,
                           CustomerPhone = data.CustomerPhone,
                           CustomerBIN = data.CustomerBIN
                       };
        }

        public abstract void Add(AbstractTicketMessageData data);

        public abstract void Clear();

        public abstract AbstractComplexOperationRequest Create(CloseMessageData closeMessageData);

        /// <summary>
        /// The Return overloads are declared to return object but always throw, so they can stand
        /// where an expression is needed.
        /// </summary>
        protected static object Return(FiscalMemoryError error)
        {
            return Return(error, error.Description);
        }

        protected static object Return(string message)
        {
            // A free-text message is reported under the Undefined error code.
            return Return(FiscalMemoryError.Undefined, message);
        }

        protected static object Return(FiscalMemoryError error, string message)
        {
            throw new FiscalMemoryException(error, message);
        }
    }
}
