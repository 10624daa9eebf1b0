namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик кассовой книги
	/// </summary>
	public class CashBookReportCounter : CounterWithKKMContext {

	}
}
