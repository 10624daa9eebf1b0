/*
 * Abstract base for request context data. XmlInclude lets XmlSerializer handle the
 * NFDExecutionContextData subtype through this base.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.ContextData
{


    [Serializable]
    [XmlInclude(typeof(NFDExecutionContextData))]
    public abstract class AbstractContextData
    {
        protected AbstractContextData()
        {

        }
    }
}
