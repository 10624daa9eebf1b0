/*
 * Gives typed access, by OperationType, to the count and amount fields of a ModificatorView, and
 * computes how much a modifier changes a total. Four static dictionaries hold getter and setter
 * delegates for counts (long) and amounts (decimal), each keyed by sell, buy, sell return and buy
 * return. The public extension methods look up the delegate and throw NotSupportedException when
 * the key is absent. GetAffectingAmount combines the amount lookup with a sign taken from the
 * modifier's Type string.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using System;
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{

    public static class ModificatorViewHelper
    {
        /// <summary>
        /// Count getters and setters work on long, while the amount tables below use decimal; all
        /// four tables share the same four keys.
        /// </summary>
        private static readonly Dictionary<OperationType, Func<ModificatorView, long>> GET_COUNT_VALUE_FUNCTIONS_REPOSITORY = new Dictionary
                <OperationType, Func<ModificatorView, long>>()
            {
                {OperationType.SELL, x => x.SellCount},
                {OperationType.BUY, x => x.BuyCount},
                {OperationType.RETURN_SELL, x => x.SellReturnCount},
                {OperationType.RETURN_BUY, x => x.BuyReturnCount}
            };

        private static readonly Dictionary<OperationType, Action<ModificatorView, long>> SET_COUNT_VALUE_ACTIONS_REPOSITORY = new Dictionary
                <OperationType, Action<ModificatorView, long>>
            ()
            {
                {OperationType.SELL, (x, y) => x.SellCount = y},
                {OperationType.BUY, (x, y) => x.BuyCount = y},
                {OperationType.RETURN_SELL, (x, y) => x.SellReturnCount = y},
                {OperationType.RETURN_BUY, (x, y) => x.BuyReturnCount = y}
            };

        private static readonly Dictionary<OperationType, Func<ModificatorView, decimal>> GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY = new Dictionary
                <OperationType, Func<ModificatorView, decimal>>()
            {
                {OperationType.SELL, x => x.SellAmount},
                {OperationType.BUY, x => x.BuyAmount},
                {OperationType.RETURN_SELL, x => x.SellReturnAmount},
                {OperationType.RETURN_BUY, x => x.BuyReturnAmount}
            };

        private static readonly Dictionary<OperationType, Action<ModificatorView, decimal>> SET_AMOUNT_VALUE_ACTIONS_REPOSITORY = new Dictionary
                <OperationType, Action<ModificatorView, decimal>>
            ()
            {
                {OperationType.SELL, (x, y) => x.SellAmount = y},
                {OperationType.BUY, (x, y) => x.BuyAmount = y},
                {OperationType.RETURN_SELL, (x, y) => x.SellReturnAmount = y},
                {OperationType.RETURN_BUY, (x, y) => x.BuyReturnAmount = y}
            };

        public static long GetCount(this ModificatorView source, OperationType operationType)
        {
            Func<ModificatorView, long> action;

            if (GET_COUNT_VALUE_FUNCTIONS_REPOSITORY.TryGetValue(operationType, out action))
                return action(source);
            throw new NotSupportedException();
        }

        /// <summary>
        /// Mutates the passed view in place, and throws before writing anything if the type has no
        /// setter entry.
        /// </summary>
        public static void SetCount(this ModificatorView source, OperationType operationType, long value)
        {
            Action<ModificatorView, long> action;

            if (SET_COUNT_VALUE_ACTIONS_REPOSITORY.TryGetValue(operationType, out action))
                action(source, value);
            else
            {
                throw new NotSupportedException();
            }
        }

        public static decimal GetAmount(this ModificatorView source, OperationType operationType)
        {
            Func<ModificatorView, decimal> action;

            if (GET_AMOUNT_VALUE_FUNCTIONS_REPOSITORY.TryGetValue(operationType, out action))
                return action(source);
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same lookup-or-throw rule as SetCount, applied to the decimal amount fields.
        /// </summary>
        public static void SetAmount(this ModificatorView source, OperationType operationType, decimal value)
        {
            Action<ModificatorView, decimal> action;

            if (SET_AMOUNT_VALUE_ACTIONS_REPOSITORY.TryGetValue(operationType, out action))
                action(source, value);
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Signed amount, for example: a DISCOUNT view with SellAmount 50 gives -1 * 50 = -50 for
        /// SELL, and a MARKUP view with the same amount gives 50. The sign is evaluated first, so
        /// an unknown Type throws before the amount lookup runs.
        /// </summary>
        public static decimal GetAffectingAmount(this ModificatorView source, OperationType operationType)
        {
            return SignModificator(source) * GetAmount(source, operationType);
        }

        /// <summary>
        /// Compares the view's Type string with the Name of DISCOUNT and MARKUP by exact equality;
        /// any other value throws NotSupportedException.
        /// </summary>
        private static int SignModificator(this ModificatorView source)
        {
            if (source.Type == ModifierType.DISCOUNT.Name)
                return -1;
            if (source.Type == ModifierType.MARKUP.Name)
                return 1;

            throw new NotSupportedException();
        }
    }
}
