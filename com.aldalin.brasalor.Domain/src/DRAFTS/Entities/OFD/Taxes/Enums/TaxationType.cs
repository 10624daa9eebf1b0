/*
 * Taxation regimes, numbered explicitly and consecutively from 100 to 103.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes.Enums {
	/// <summary>
	/// Режим налогообложения
	/// </summary>
	public enum TaxationType {
		STS = 100,
		RTS = 101,
		TRFF = 102,
		TRBP = 103
	}
}
