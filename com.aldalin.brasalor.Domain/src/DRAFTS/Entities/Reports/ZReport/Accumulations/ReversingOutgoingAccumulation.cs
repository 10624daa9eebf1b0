namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции "расход" сторно (за смену)
	/// </summary>
	public class ReversingOutgoingAccumulation : OperationAccumulation {

	}
}
