namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик консолидированного фискального отчета
	/// </summary>
	public class ConsolidatedFiscalReportCounter : CounterWithTaxPayerContext {

	}
}
