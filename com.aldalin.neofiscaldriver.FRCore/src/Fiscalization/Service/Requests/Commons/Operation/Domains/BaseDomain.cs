/*
 * Abstract root of the operation domain types. Its XmlInclude list lets XmlSerializer write and
 * read any of the six listed subclasses through a BaseDomain-typed property.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains
{
    [Serializable]
    [XmlInclude(typeof(DomainTrading))]
    [XmlInclude(typeof(DomainService))]
    [XmlInclude(typeof(DomainGasOil))]
    [XmlInclude(typeof(DomainHotels))]
    [XmlInclude(typeof(DomainTaxi))]
    [XmlInclude(typeof(DomainParking))]
    public  abstract class BaseDomain
    {}
}
