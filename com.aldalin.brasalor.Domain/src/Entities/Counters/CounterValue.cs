/*
 * Holds one counter reading in three nullable numeric slots (int, decimal and long), so a reading
 * may fill any one of them or none.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;

namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Значение счетчика
	/// </summary>
	public class CounterValue : AbstractDataObject {
		public virtual int? IntValue { get; set; }

		public virtual decimal? DecimalValue { get; set; }

		public virtual long? LongValue { get; set; }
	}
}
