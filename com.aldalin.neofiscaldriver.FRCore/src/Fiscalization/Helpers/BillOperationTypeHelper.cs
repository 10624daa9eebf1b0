/*
 * Translates in both directions between the six operation-type labels carried on bills and the six
 * operation request classes. ProvideOperationRequestType maps a label to its request Type, and
 * ProvideOperationType maps a request instance back to its label. Both use the constants below, so
 * the two mappings stay consistent with each other. Each returns null for anything unrecognized
 * and leaves rejecting it to callers.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers
{
    public static class BillOperationTypeHelper
    {
        /// <summary>
        /// Labels are matched exactly and case-sensitively. The text of these constants is what
        /// ends up in a bill's OperationType and what ProvideOperationRequestType expects to
        /// receive.
        /// </summary>
        private const string INCOME_OPERATION_TYPE = "Приход";
        private const string OUTGOING_OPERATION_TYPE = "Расход";
        private const string REVERSING_INCOME_OPERATION_TYPE = "Сторно прихода";
        private const string REVERSING_OUTGOING_OPERATION_TYPE = "Сторно расхода";
        private const string SERVICE_INCOME_OPERATION_TYPE = "Служебный приход";
        private const string SERVICE_OUTGOING_OPERATION_TYPE = "Служебный расход";

        /// <summary>
        /// A null or unknown label falls to the default branch and yields null instead of throwing.
        /// </summary>
        public static Type ProvideOperationRequestType(string source)
        {
            switch (source)
            {
                case INCOME_OPERATION_TYPE:
                    {
                        return typeof(IncomeOperationRequest);
                    }
                case OUTGOING_OPERATION_TYPE:
                    {
                        return typeof(OutgoingOperationRequest);
                    }
                case REVERSING_INCOME_OPERATION_TYPE:
                    {
                        return typeof(ReversingIncomeOperationRequest);
                    }
                case REVERSING_OUTGOING_OPERATION_TYPE:
                    {
                        return typeof(ReversingOutgoingOperationRequest);
                    }
                case SERVICE_INCOME_OPERATION_TYPE:
                    {
                        return typeof(ServiceIncomeOperationRequest);
                    }
                case SERVICE_OUTGOING_OPERATION_TYPE:
                    {
                        return typeof(ServiceOutgoingOperationRequest);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
        /// <summary>
        /// The checks run in order with is, so an instance of a class derived from one of these
        /// types gets the first matching label. A null request matches none of them and yields
        /// null.
        /// </summary>
        public static string ProvideOperationType(AbstractOperationRequest request)
        {
            if (request is IncomeOperationRequest)
            {
                return INCOME_OPERATION_TYPE;
            }
            else if (request is OutgoingOperationRequest)
            {
                return OUTGOING_OPERATION_TYPE;
            }
            else if (request is ReversingIncomeOperationRequest)
            {
                return REVERSING_INCOME_OPERATION_TYPE;
            }
            else if (request is ReversingOutgoingOperationRequest)
            {
                return REVERSING_OUTGOING_OPERATION_TYPE;
            }
            else if (request is ServiceIncomeOperationRequest)
            {
                return SERVICE_INCOME_OPERATION_TYPE;
            }
            else if (request is ServiceOutgoingOperationRequest)
            {
                return SERVICE_OUTGOING_OPERATION_TYPE;
            }
            return null;
        }
    }
}
