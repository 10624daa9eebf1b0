/*
 * Base for Z-report totals by operation kind. Each total belongs to one ZReport and carries a
 * count, and the operation subtypes add a sum.
 */
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции (Z-отчета)
	/// </summary>
	public abstract class Accumulation : AbstractDataObject {
		protected Accumulation() {
		}

		public virtual ZReport ZReport { get; set; }

		public virtual long Count { get; set; }
	}
}
