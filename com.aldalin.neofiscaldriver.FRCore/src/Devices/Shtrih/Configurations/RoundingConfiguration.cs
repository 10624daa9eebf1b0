using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations
{
    /// <summary>
    /// Округление сумм до целых: к каким суммам применяется и каким методом
    /// </summary>
    public class RoundingConfiguration
    {
        public RoundingTarget[] RoundingTargets { get; set; }

        public RoundingMethod RoundingMethod { get; set; }
    }
}
