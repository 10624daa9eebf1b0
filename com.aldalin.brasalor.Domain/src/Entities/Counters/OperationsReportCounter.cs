namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик отчета по операциям
	/// </summary>
	public class OperationsReportCounter : CounterWithKKMContext {

	}
}
