/*
 * Base for counters kept per taxpayer rather than per register, adding a TaxPayer reference.
 * Unlike the KKM variant, it is not abstract.
 */
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;

namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик в контексте конкретного налогового плательщика
	/// </summary>
	public class CounterWithTaxPayerContext : AbstractCounter {
		public virtual TaxPayer TaxPayer { get; set; }
	}
}
