using System.Collections.Generic;
using System.Linq;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits {
	public abstract class AbstractISESFMeasureUnitRegistry : AbstractTableBasedISESFMeasureUnitParser, IISESFMeasureUnitRegistry {
		private Dictionary<string, ISESFMeasureUnit> INTERNAL_DATA_CONTAINER {
			get;
			set;
		}
		protected void InitializeContext(params string[] tableContents) {
			INITIALIZE_INTERNAL_DATA_CONTAINER(PARSE_TABLE(tableContents));
		}
		public ISESFMeasureUnit this[string code] {
			get {
				ISESFMeasureUnit result;
				return (INTERNAL_DATA_CONTAINER.TryGetValue(code, out result)) ? result : null;
			} 
		}
		private void INITIALIZE_INTERNAL_DATA_CONTAINER(IEnumerable<ISESFMeasureUnit> source) {
			INTERNAL_DATA_CONTAINER = source.ToDictionary(x => x.Code, x => x);
		}
	}
}
