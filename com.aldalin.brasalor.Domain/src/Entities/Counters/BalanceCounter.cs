/*
 * Per-register balance counter that is also tied to a Currency, in addition to the KKM and the
 * value id it inherits.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик баланса
	/// </summary>
	public class BalanceCounter : CounterWithKKMContext {
		public virtual Currency Currency { get; set; }
	}
}
