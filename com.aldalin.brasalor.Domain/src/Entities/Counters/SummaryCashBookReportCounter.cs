namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик сводного отчета кассовой книги
	/// </summary>
	public class SummaryCashBookReportCounter : CounterWithTaxPayerContext {

	}
}
