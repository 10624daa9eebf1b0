using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF {
	public static class ISESFGeneralSpecifications {
		public static IISESFMeasureUnitRegistry MeasureUnitsRegistry {
			get;
			private set;
		}
		static ISESFGeneralSpecifications() {
			MeasureUnitsRegistry = new DefaultISESFMeasureUnitRegistry();
		}
	}
}
