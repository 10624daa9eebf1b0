/*
 * Abstract base for counters kept per cash register. It adds a KKM reference to the value id that
 * every counter carries.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;

namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик в контексте конкретной ККМ
	/// </summary>
	public abstract class CounterWithKKMContext : AbstractCounter {
		protected CounterWithKKMContext() {
		}

		public virtual KKM KKM { get; set; }
	}
}
