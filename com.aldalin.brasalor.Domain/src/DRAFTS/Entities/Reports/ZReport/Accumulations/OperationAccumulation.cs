/*
 * Adds a money sum beside the inherited count for income, outgoing and their reversing kinds.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции (за смену)
	/// </summary>
	public abstract class OperationAccumulation : Accumulation {
		protected OperationAccumulation() {
		}

		public virtual decimal Sum { get; set; }
	}
}
