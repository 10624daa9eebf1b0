/*
 * Cash payment; only the inherited sum.
 */
using System;
using comm = com.aldalin.brasalor.Commons;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments
{
    [Serializable]
    public  class CashPayment
        : BasePayment
    {}
}
