/*
 * Maps the two service cash operation request types to money placement values and back: the income
 * request pairs with DEPOSIT and the outgoing request pairs with WITHDRAWL. Both directions return
 * null for anything outside those two pairs.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers
{
    public static class MoneyPlacementTypeHelper
    {
        public static MoneyPlacementType ProvideMoneyPlacementType(Type source)
        {
            // The match is on the exact Type, so a subclass of either request type is not
            // recognised and falls through to null.
            if (source == typeof(ServiceIncomeOperationRequest))
            {
                return MoneyPlacementType.DEPOSIT;
            }
            if (source == typeof(ServiceOutgoingOperationRequest))
            {
                return MoneyPlacementType.WITHDRAWL;
            }
            return null;
        }

        public static Type ProvideRequestType(MoneyPlacementType source)
        {
            if (source == MoneyPlacementType.DEPOSIT)
            {
                return typeof(ServiceIncomeOperationRequest);
            }
            if (source == MoneyPlacementType.WITHDRAWL)
            {
                return typeof(ServiceOutgoingOperationRequest);
            }
            return null;
        }
    }
}
