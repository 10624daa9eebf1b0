/*
 * Concrete service outgoing request. XmlRoot sets its root element, and fields come from
 * AbstractServiceOperationRequest.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation
{
    [Serializable]
    [XmlRoot("ServiceOutgoingOperationRequest")]
    public  class ServiceOutgoingOperationRequest
        : AbstractServiceOperationRequest
    {}
}
