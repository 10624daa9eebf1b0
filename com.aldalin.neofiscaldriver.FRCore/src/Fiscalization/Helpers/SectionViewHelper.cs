/*
 * Lets callers read and write a SectionView's per-operation counters by OperationType instead of
 * naming the property. Four static dictionaries map each supported type to a getter or setter for
 * the matching count or amount. The four extension methods look the type up and invoke the
 * delegate. Only SELL, BUY, RETURN_SELL and RETURN_BUY are mapped, and any other value makes every
 * method throw NotSupportedException.
 */
using System;
using System.Collections.Generic;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{
    public static class SectionViewHelper
    {
        /// <summary>
        /// All four tables hold the same four keys. A new operation type has to be added to each of
        /// them, or the method backed by a missing table throws for it.
        /// </summary>
        private static readonly Dictionary<OperationType, Func<SectionView, long>> GET_COUNT_VALUE_FUNCTIONS_REPOSITORY = new Dictionary<OperationType, Func<SectionView, long>>
        {
            { OperationType.SELL, x => x.SellCount },
            { OperationType.BUY, x => x.BuyCount },
            { OperationType.RETURN_SELL, x => x.SellReturnCount },
            { OperationType.RETURN_BUY, x => x.BuyReturnCount },
        };
        private static readonly Dictionary<OperationType, Action<SectionView, long>> SET_COUNT_VALUE_ACTIONS_REPOSITORY = new Dictionary<OperationType, Action<SectionView, long>>
        {
            { OperationType.SELL, (x, y) => x.SellCount = y },
            { OperationType.BUY, (x, y) => x.BuyCount = y },
            { OperationType.RETURN_SELL, (x, y) => x.SellReturnCount = y },
            { OperationType.RETURN_BUY, (x, y) => x.BuyReturnCount = y },
        };

        private static readonly Dictionary<OperationType, Func<SectionView, decimal>> GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY = new Dictionary<OperationType, Func<SectionView, decimal>>
        {
            { OperationType.SELL, x => x.SellAmount },
            { OperationType.BUY, x => x.BuyAmount },
            { OperationType.RETURN_SELL, x => x.SellReturnAmount },
            { OperationType.RETURN_BUY, x => x.BuyReturnAmount },
        };
        private static readonly Dictionary<OperationType, Action<SectionView, decimal>> SET_AMOUNT_VALUE_ACTIONS_REPOSITORY = new Dictionary<OperationType, Action<SectionView, decimal>>
        {
            { OperationType.SELL, (x, y) => x.SellAmount = y },
            { OperationType.BUY, (x, y) => x.BuyAmount = y },
            { OperationType.RETURN_SELL, (x, y) => x.SellReturnAmount = y },
            { OperationType.RETURN_BUY, (x, y) => x.BuyReturnAmount = y },
        };

        /// <summary>
        /// Example: GetCount(section, OperationType.RETURN_SELL) returns section.SellReturnCount.
        /// An unmapped type throws before source is touched.
        /// </summary>
        public static long GetCount(this SectionView source, OperationType operationType)
        {
            if (GET_COUNT_VALUE_FUNCTIONS_REPOSITORY.TryGetValue(operationType, out var funcCounter))
            {
                return funcCounter.Invoke(source);;
            }
            throw new NotSupportedException();
        }
        /// <summary>
        /// Writes value over the current count without adding to it, so incrementing needs a
        /// GetCount followed by a SetCount.
        /// </summary>
        public static void SetCount(this SectionView source, OperationType operationType, long value)
        {
            if (SET_COUNT_VALUE_ACTIONS_REPOSITORY.TryGetValue(operationType, out var funcCounter))
            {
                funcCounter.Invoke(source, value);
            }
            else
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Same lookup as GetCount, but for the decimal amount properties: RETURN_BUY reads
        /// BuyReturnAmount.
        /// </summary>
        public static decimal GetAmount(this SectionView source, OperationType operationType)
        {
            if (GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY.TryGetValue(operationType, out var funcCounter))
            {
                return funcCounter.Invoke(source);
            }
            throw new NotSupportedException();
        }
        /// <summary>
        /// Overwrites the amount. Like SetCount, it throws for unmapped types without changing
        /// source.
        /// </summary>
        public static void SetAmount(this SectionView source, OperationType operationType, decimal value)
        {
            if (SET_AMOUNT_VALUE_ACTIONS_REPOSITORY.TryGetValue(operationType, out var funcCounter))
            {
                funcCounter.Invoke(source, value);
            }
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
