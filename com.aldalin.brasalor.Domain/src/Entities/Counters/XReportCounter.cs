namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик X-отчета
	/// </summary>
	public class XReportCounter : CounterWithKKMContext {

	}
}
