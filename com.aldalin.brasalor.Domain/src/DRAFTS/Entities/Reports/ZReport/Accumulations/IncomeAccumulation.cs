namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Сумма по типу операции "приход" (за смену)
	/// </summary>
	public class IncomeAccumulation : OperationAccumulation {

	}
}
