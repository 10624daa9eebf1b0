namespace com.aldalin.brasalor.Domain.Entities.Counters {
	/// <summary>
	/// Счетчик номера документа
	/// </summary>
	public class DocumentNumberCounter : CounterWithKKMContext {

	}
}
