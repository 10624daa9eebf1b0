/*
 * Checks how RoundingHelper rounds receipt amounts. For each target, For returns a rounder.
 * Targets listed in the configuration are rounded to whole units by the configured method. Every
 * other target is rounded to hundredths with midpoint going up, whatever method is set.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    /// <summary>
    /// Item and modifier amounts of a receipt: configured targets are rounded to whole units by the configured method, the others to kopecks.
    /// </summary>
    public class RoundingTests
    {
        [Fact]
        public void ConfiguredTargetIsRoundedToWholeUnitsByTheMethodOthersToHundredths()
        {
            var helper = new RoundingHelper(new RoundingConfiguration
            {
                RoundingTargets = new[] { RoundingTarget.POSITIONS },
                RoundingMethod = RoundingMethod.UP
            });

            Assert.Equal(3m, helper.For(RoundingTarget.POSITIONS).Round(2.3m));
            // UP rounds toward positive infinity, so -2.3 becomes -2 and not -3.
            Assert.Equal(-2m, helper.For(RoundingTarget.POSITIONS).Round(-2.3m));
            // MODIFIERS is not listed as a target, so it rounds to hundredths: 12.345 becomes
            // 12.35, with the midpoint rounded up.
            Assert.Equal(12.35m, helper.For(RoundingTarget.MODIFIERS).Round(12.345m));

            var down = new RoundingHelper(new RoundingConfiguration
            {
                RoundingTargets = new[] { RoundingTarget.MODIFIERS },
                RoundingMethod = RoundingMethod.DOWN
            });
            Assert.Equal(12m, down.For(RoundingTarget.MODIFIERS).Round(12.9m));
            // With DOWN configured, POSITIONS is not a target and still rounds its midpoint up:
            // 2.305 becomes 2.31.
            Assert.Equal(2.31m, down.For(RoundingTarget.POSITIONS).Round(2.305m));

            var unconfigured = new RoundingHelper(new RoundingConfiguration { RoundingMethod = RoundingMethod.MATHEMATICAL });
            // With no targets, even MATHEMATICAL gives hundredths with midpoint up: 12.345 becomes
            // 12.35, not the banker's 12.34.
            Assert.Equal(12.35m, unconfigured.For(RoundingTarget.POSITIONS).Round(12.345m));
        }
    }
}
