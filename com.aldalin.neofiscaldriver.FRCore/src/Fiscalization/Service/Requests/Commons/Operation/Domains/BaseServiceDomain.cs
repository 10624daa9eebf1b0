/*
 * Shared base for the service and hotel domains; it adds an account number and still fits
 * BaseDomain-typed properties.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    [XmlInclude(typeof(DomainService))]
    [XmlInclude(typeof(DomainHotels))]
    public  abstract class BaseServiceDomain
        : BaseDomain
    {
        public string AccountNumber { get; set; }
    }
}
