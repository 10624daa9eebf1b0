/*
 * Extension methods on CountersManager that pick which counter manager to return, by operation
 * type or by money placement type. The choices are the initial, start and end work-session total
 * amounts as decimal counters, and the total counts as integer counters. Each method is a chain of
 * equality checks and returns the counter object held by the manager rather than its value, so
 * callers read or update that counter directly. Values outside the listed cases throw: the three
 * amount lookups throw System.Data.RowNotInTableException and the count lookups throw
 * NotSupportedException, so a catch for one type will not catch the other.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{

    public static class CountersManagerHelper
    {
        /// <summary>
        /// For example, OperationType.RETURN_SELL yields InitialWorkSessionSellReturnTotalAmount,
        /// and a type matching none of the four checks reaches the throw below.
        /// </summary>
        public static CounterManager<decimal, NFDDomain.Classes.Entities.Counters.DecimalCounter>
            InitialWorkSessionTotalAmount(this CountersManager source, OperationType operationType)
        {
            if (operationType == OperationType.SELL)
                return source.InitialWorkSessionSellTotalAmount;
            if (operationType == OperationType.BUY)
                return source.InitialWorkSessionBuyTotalAmount;
            if (operationType == OperationType.RETURN_SELL)
                return source.InitialWorkSessionSellReturnTotalAmount;
            if (operationType == OperationType.RETURN_BUY)
                return source.InitialWorkSessionBuyReturnTotalAmount;
            
            throw new System.Data.RowNotInTableException();
        }

        /// <summary>
        /// Same mapping as InitialWorkSessionTotalAmount, selecting among the start-of-session
        /// totals; for example, BUY returns StartWorkSessionBuyTotalAmount.
        /// </summary>
        public static CounterManager<decimal, NFDDomain.Classes.Entities.Counters.DecimalCounter>
            StartWorkSessionTotalAmount(this CountersManager source, OperationType operationType)
        {
            if (operationType == OperationType.SELL)
                return source.StartWorkSessionSellTotalAmount;
            if (operationType == OperationType.BUY)
                return source.StartWorkSessionBuyTotalAmount;
            if (operationType == OperationType.RETURN_SELL)
                return source.StartWorkSessionSellReturnTotalAmount;
            if (operationType == OperationType.RETURN_BUY)
                return source.StartWorkSessionBuyReturnTotalAmount;
            
            throw new System.Data.RowNotInTableException();
        }

        /// <summary>
        /// Same mapping again for the end-of-session totals, with the same exception for an
        /// unmatched type.
        /// </summary>
        public static CounterManager<decimal, NFDDomain.Classes.Entities.Counters.DecimalCounter>
            EndWorkSessionTotalAmount(this CountersManager source, OperationType operationType)
        {
            if (operationType == OperationType.SELL)
                return source.EndWorkSessionSellTotalAmount;
            if (operationType == OperationType.BUY)
                return source.EndWorkSessionBuyTotalAmount;
            if (operationType == OperationType.RETURN_SELL)
                return source.EndWorkSessionSellReturnTotalAmount;
            if (operationType == OperationType.RETURN_BUY)
                return source.EndWorkSessionBuyReturnTotalAmount;
            
            throw new System.Data.RowNotInTableException();
        }

        /// <summary>
        /// Returns integer counters: RETURN_SELL maps to SellReturnTotalCount and RETURN_BUY to
        /// BuyReturnTotalCount.
        /// </summary>
        public static CounterManager<int, NFDDomain.Classes.Entities.Counters.IntegerCounter>
            TotalCount(this CountersManager source, OperationType operationType)
        {
            if (operationType == OperationType.SELL)
                return source.SellTotalCount;
            if (operationType == OperationType.BUY)
                return source.BuyTotalCount;
            if (operationType == OperationType.RETURN_SELL)
                return source.SellReturnTotalCount;
            if (operationType == OperationType.RETURN_BUY)
                return source.BuyReturnTotalCount;
            
            throw new NotSupportedException();
        }

        /// <summary>
        /// Overload chosen by argument type: DEPOSIT returns DepositTotalCount, WITHDRAWL returns
        /// WithdrawalTotalCount, and any other value throws NotSupportedException.
        /// </summary>
        public static CounterManager<int, NFDDomain.Classes.Entities.Counters.IntegerCounter>
            TotalCount(this CountersManager source, MoneyPlacementType moneyPlacementType)
        {
            if (moneyPlacementType == MoneyPlacementType.DEPOSIT)
                return source.DepositTotalCount;
            if (moneyPlacementType == MoneyPlacementType.WITHDRAWL)
                return source.WithdrawalTotalCount;
            
            throw new NotSupportedException();
        }
    }
}
