/*
 * Contract for objects that carry an OFD sync flag; AbstractFiscalItem and FiscalItemOFDPart
 * implement it.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD {
	/// <summary>
	/// Объект, синхронизируемый с ОФД
	/// </summary>
	public interface IOFDSynchronizable {
		bool IsSynchronizedWithOFD { get; set; }
	}
}
