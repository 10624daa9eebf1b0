namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик Z-отчета
	/// </summary>
	public class ZReportCounter : CounterWithKKMContext {

	}
}
