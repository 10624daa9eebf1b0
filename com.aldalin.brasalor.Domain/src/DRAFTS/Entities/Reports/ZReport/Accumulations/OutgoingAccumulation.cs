namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции "расход" (за смену)
	/// </summary>
	public class OutgoingAccumulation : OperationAccumulation {

	}
}
