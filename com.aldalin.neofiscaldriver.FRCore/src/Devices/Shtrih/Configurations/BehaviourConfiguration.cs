/*
 * Pairs a BehaviourScheme value with a Settings string; a plain data holder with no validation or
 * logic.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations
{
    public class BehaviourConfiguration
    {
        public BehaviourScheme Scheme { get; set; }

        public string Settings { get; set; }

    }
}
