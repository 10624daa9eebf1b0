/*
 * Context payload holding a build string and a startup directory string.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Specific.EFS.ContextData
{
    [Serializable]
    public class NFDExecutionContextData: AbstractContextData
    {
        public String Build { get; set; }

        public String StartupDirectory { get; set; }
    }
}
