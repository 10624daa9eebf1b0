namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции "приход" сторно (за смену)
	/// </summary>
	public class ReversingIncomeAccumulation : OperationAccumulation {

	}
}
