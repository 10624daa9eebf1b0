namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик консолидированного отчета кассовой книги
	/// </summary>
	public class ConsolidatedCashBookReportCounter : CounterWithTaxPayerContext {

	}
}
