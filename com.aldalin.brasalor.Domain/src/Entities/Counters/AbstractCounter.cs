/*
 * Root of all counters. Each one keeps only the integer CounterValueId, and subclasses add their
 * context.
 */
namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Абстрактное представление Счетчика
	/// </summary>
	public abstract class AbstractCounter : AbstractDataObject {
		public virtual int CounterValueId { get; set; }
	}
}
