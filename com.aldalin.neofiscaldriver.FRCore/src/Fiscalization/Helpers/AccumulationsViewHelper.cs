/*
 * Reads and writes one of four per-operation amount fields on an AccumulationsView, chosen by
 * OperationType. The extension methods look up a getter or setter delegate in two static
 * dictionaries keyed by sell, buy, sell return and buy return. Both tables must keep the same keys
 * so that a value written for a type can be read back for it.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using System;
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{

    public static class AccumulationsViewHelper
    {
        /// <summary>
        /// Maps each supported operation type to the matching amount getter; the table is built
        /// once at type initialization and is only read afterwards.
        /// </summary>
        private static readonly Dictionary<OperationType, Func<AccumulationsView, decimal>> GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY = new Dictionary
                <OperationType, Func<AccumulationsView, decimal>>()
            {
                {OperationType.SELL, x => x.SellAmount},
                {OperationType.BUY, x => x.BuyAmount},
                {OperationType.RETURN_SELL, x => x.SellReturnAmount},
                {OperationType.RETURN_BUY, x => x.BuyReturnAmount}
            };

        private static readonly Dictionary<OperationType, Action<AccumulationsView, decimal>> SET_AMOUNT_VALUE_ACTIONS_REPOSITORY = new Dictionary
                <OperationType, Action<AccumulationsView, decimal>>
            ()
            {
                {OperationType.SELL, (x, y) => x.SellAmount = y},
                {OperationType.BUY, (x, y) => x.BuyAmount = y},
                {OperationType.RETURN_SELL, (x, y) => x.SellReturnAmount = y},
                {OperationType.RETURN_BUY, (x, y) => x.BuyReturnAmount = y}
            };

        /// <summary>
        /// An operation type without an entry throws NotSupportedException instead of yielding
        /// zero.
        /// </summary>
        public static decimal GetAmount(this AccumulationsView source, OperationType operationType)
        {
            Func<AccumulationsView, decimal> action;

            if (GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY.TryGetValue(operationType, out action))
                return action(source);
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes in place on the passed view with the same lookup rule as GetAmount, so a type
        /// with no setter entry throws before anything is changed.
        /// </summary>
        public static void SetAmount(this AccumulationsView source, OperationType operationType, decimal value)
        {
            Action<AccumulationsView, decimal> action;

            if (SET_AMOUNT_VALUE_ACTIONS_REPOSITORY.TryGetValue(operationType, out action))
                action(source, value);
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
