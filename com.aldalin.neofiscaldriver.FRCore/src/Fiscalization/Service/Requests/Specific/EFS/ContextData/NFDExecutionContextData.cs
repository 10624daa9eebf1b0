/*
 * Context data carrying a build string and a startup directory, serialized as a subtype of
 * AbstractContextData.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS.ContextData
{
    [Serializable]
    public class NFDExecutionContextData : AbstractContextData
    {
        public string Build { get; set; }

        public string StartupDirectory { get; set; }
    }
}
