/*
 * Card payment; only the inherited sum.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments
{
    [Serializable]
    public  class CardPayment
        : BasePayment
    {}
}
