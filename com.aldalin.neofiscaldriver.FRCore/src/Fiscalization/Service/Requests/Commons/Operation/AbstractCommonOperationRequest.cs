/*
 * Declares empty request types that only place operations in the class hierarchy. The reversing
 * income and reversing outgoing requests get their own XML root names. The abstract common,
 * reversing and service bases add no members of their own.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation
{
    public abstract class AbstractCommonOperationRequest : AbstractComplexOperationRequest
    {

    }

    [Serializable]
    [XmlRoot(OperationStrings.ReversingIncomeOperationRequest)]
    public class ReversingIncomeOperationRequest : AbstractReversingOperationRequest
    {

    }

    [Serializable]
    [XmlRoot(OperationStrings.ReversingOutgoingOperationRequest)]
    public class ReversingOutgoingOperationRequest : AbstractReversingOperationRequest
    {

    }

    public abstract class AbstractReversingOperationRequest : AbstractComplexOperationRequest
    {
    }

    public abstract class AbstractServiceOperationRequest : AbstractOperationRequest {
    }
};
