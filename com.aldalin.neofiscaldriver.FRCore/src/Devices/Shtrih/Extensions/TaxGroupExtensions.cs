/*
 * Sorts tax groups ascending by Number through a lazy OrderBy and removes none of them.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions
{
	public static class TaxGroupExtensions
	{
		public static IEnumerable<TaxGroup> AsOrderedActual(this IEnumerable<TaxGroup> source)
		{
			return source.OrderBy(x => x.Number);
		}
	}
}
