/*
 * Shared base for the service and hotel domains, adding an account number that is serialized as a
 * plain element.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains
{
	[Serializable]
	[XmlInclude(typeof(DomainService))]
	[XmlInclude(typeof(DomainHotels))]
	public abstract class BaseServiceDomain : BaseDomain
	{
		public String AccountNumber { get; set; }
	}
}
