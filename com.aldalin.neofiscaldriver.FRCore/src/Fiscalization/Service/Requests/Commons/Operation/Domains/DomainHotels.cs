/*
 * Hotel domain; it carries only the account number inherited from BaseServiceDomain.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    public  class DomainHotels
        : BaseServiceDomain
    {}
}
