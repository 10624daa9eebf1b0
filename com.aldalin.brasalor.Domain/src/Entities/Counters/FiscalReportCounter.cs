namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик фискального отчета
	/// </summary>
	public class FiscalReportCounter : CounterWithKKMContext {

	}
}
