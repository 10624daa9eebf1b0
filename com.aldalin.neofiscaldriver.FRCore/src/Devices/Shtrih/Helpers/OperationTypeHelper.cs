/*
 * Translates between the four receipt operation request types and operation type values, in both
 * directions: income maps to SELL, outgoing to BUY, reversing income to RETURN_SELL and reversing
 * outgoing to RETURN_BUY. The instance overload reduces to the Type overload through the runtime
 * type. Both directions give null for unmapped input.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers
{
    public static class OperationTypeHelper
    {
        /// <summary>
        /// Calls GetType on the argument, so a null source throws before any mapping is tried. A
        /// subclass of a listed request maps to null.
        /// </summary>
        public static OperationType ProvideOperationType(AbstractComplexOperationRequest source)
        {
            return ProvideOperationType(source.GetType());
        }

        public static OperationType ProvideOperationType(Type source)
        {
            // Comparison is by exact Type equality, not by assignability.
            if (source == typeof(IncomeOperationRequest))
            {
                return OperationType.SELL;
            }
            if (source == typeof(OutgoingOperationRequest))
            {
                return OperationType.BUY;
            }
            if (source == typeof(ReversingIncomeOperationRequest))
            {
                return OperationType.RETURN_SELL;
            }
            if (source == typeof(ReversingOutgoingOperationRequest))
            {
                return OperationType.RETURN_BUY;
            }
            return null;
        }

        public static Type ProvideRequestType(OperationType source)
        {
            if (source == OperationType.SELL)
            {
                return typeof(IncomeOperationRequest);
            }
            if (source == OperationType.BUY)
            {
                return typeof(OutgoingOperationRequest);
            }
            if (source == OperationType.RETURN_SELL)
            {
                return typeof(ReversingIncomeOperationRequest);
            }
            if (source == OperationType.RETURN_BUY)
            {
                return typeof(ReversingOutgoingOperationRequest);
            }
            return null;
        }
    }
}
