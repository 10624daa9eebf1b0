/*
 * Holds measure units parsed from text table lines in a dictionary keyed by unit code. A subclass
 * must call InitializeContext before the indexer or Localize is used, because the dictionary stays
 * null until then. The indexer returns null for an unknown code, and Localize finds units through
 * the indexer.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Localization;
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
		// ключ локализации "[ISESF|MU|<код>]" на языке: наименование единицы (казахское для kk, иначе русское); null для другого текста
		public string Localize(string text, string language) {
			const string KEY_PREFIX = "[ISESF|MU|";
			// For "[ISESF|MU|AB]" the code between the prefix and the final bracket is "AB".
			ISESFMeasureUnit unit = text != null && text.StartsWith(KEY_PREFIX) && text.EndsWith("]") ? this[text.Substring(KEY_PREFIX.Length, text.Length - KEY_PREFIX.Length - 1)] : null;
			return unit == null ? null : language == Languages.Kazakh ? unit.KazakhName : unit.Name;
		}
		private void INITIALIZE_INTERNAL_DATA_CONTAINER(IEnumerable<ISESFMeasureUnit> source) {
			// ToDictionary throws on a duplicate or null code, so each data line needs its own
			// non-empty code.
			INTERNAL_DATA_CONTAINER = source.ToDictionary(x => x.Code, x => x);
		}
	}
}
