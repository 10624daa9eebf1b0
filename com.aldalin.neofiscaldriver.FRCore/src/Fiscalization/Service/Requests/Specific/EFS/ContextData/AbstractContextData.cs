/*
 * Base type for context data; XmlInclude lets the serializer handle NFDExecutionContextData
 * wherever this type is declared.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS.ContextData
{
    [Serializable]
    [XmlInclude(typeof(NFDExecutionContextData))]
    public abstract class AbstractContextData
    {
    }
}
