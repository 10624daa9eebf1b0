/*
 * Base for service-operation totals (deposits and payouts), which carry only the inherited count
 * and no sum.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Счетчики количества сервисных операций
	/// </summary>
	public abstract class ServiceAccumulation : Accumulation {
		protected ServiceAccumulation() {
		}
	}
}
