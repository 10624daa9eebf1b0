using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF;
using Xunit;

namespace FRCore.Tests.Fiscalization
{
    // Rules the fiscalization applies without the OFD: measure units by ISESF code.
    public class FiscalizationRulesTests
    {
        [Fact]
        public void MeasureUnitsAreFoundByTheirISESFCode()
        {
            Assert.Equal("Килограмм", ISESFGeneralSpecifications.MeasureUnitsRegistry["166"].Name);
            Assert.Equal("Штука", ISESFGeneralSpecifications.MeasureUnitsRegistry["796"].Name);
            Assert.Null(ISESFGeneralSpecifications.MeasureUnitsRegistry["101"]);
        }
    }
}
