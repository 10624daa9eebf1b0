/*
 * Builds one default measure-unit registry the first time the class is touched, exposes it through
 * a property that only this class can set, and adds the registry's Localize method as a
 * localization source.
 */
using com.aldalin.brasalor.Commons.Localization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF {
	public static class ISESFGeneralSpecifications {
		public static IISESFMeasureUnitRegistry MeasureUnitsRegistry {
			get;
			private set;
		}
		static ISESFGeneralSpecifications() {
			var registry = new DefaultISESFMeasureUnitRegistry();
			MeasureUnitsRegistry = registry;
			LocalizationResources.Add(registry.Localize);
		}
	}
}
