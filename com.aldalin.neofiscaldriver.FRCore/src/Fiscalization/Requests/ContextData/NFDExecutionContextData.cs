/*
 * Context data carrying a build string and a startup directory, serialized as an
 * AbstractContextData subtype.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.ContextData
{
    [Serializable]
    public class NFDExecutionContextData : AbstractContextData
    {
        public string Build { get; set; }
        public string StartupDirectory { get; set; }
    }
}
