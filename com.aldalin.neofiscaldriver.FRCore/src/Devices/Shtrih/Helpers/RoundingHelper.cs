/*
 * Rounds an amount by the target last set through For: configured targets go to whole units by the
 * configured method, others to two decimals. Callers chain For(target).Round(value), and the
 * chosen target stays in a field between calls.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers
{
    public class RoundingHelper
    {
        private readonly RoundingTarget[] roundingTargets;
        private readonly RoundingMethod roundingMethod;

        /// <summary>
        /// Set only by For, so until then it holds the enum's default value, which Round still
        /// checks against the configured targets.
        /// </summary>
        private RoundingTarget target;

        public RoundingHelper(RoundingConfiguration configuration)
        {
            roundingTargets = configuration.RoundingTargets ?? new RoundingTarget[0];
            roundingMethod = configuration.RoundingMethod;
        }

        public RoundingHelper For(RoundingTarget value)
        {
            target = value;
            return this;
        }

        public decimal Round(decimal value)
        {
            // Example: 12.5 for a configured target under MATHEMATICAL gives 13, while 12.345 for
            // any other target gives 12.35.
            return roundingTargets.Contains(target) && roundingMethod.IsNotEmpty()
                ? Round(value, 0, roundingMethod)
                : Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        private static decimal Round(decimal value, int decimals, RoundingMethod method)
        {
            if (method == RoundingMethod.MATHEMATICAL)
            {
                return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            }

            if (method == RoundingMethod.UP)
            {
                // With decimals 0, k is 1, so UP takes the ceiling: 2.3 becomes 3 and -2.3 becomes
                // -2.
                decimal k = (decimal) Math.Pow(10, decimals);
                return Math.Ceiling(value * k)/k;
            }

            if (method == RoundingMethod.DOWN)
            {
                decimal k = (decimal) Math.Pow(10, decimals);
                return Math.Floor(value * k)/k;
            }

            throw new ArgumentOutOfRangeException("method", method, null);
        }
    }
}
