/*
 * Outgoing operation request: the common complex request unchanged, serialized under the
 * OutgoingOperationRequest root name.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation
{
    [Serializable]
    [XmlRoot(OperationStrings.OutgoingOperationRequest)]
    public class OutgoingOperationRequest : AbstractCommonOperationRequest { /* NOP */ }
}
