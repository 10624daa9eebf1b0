/*
 * Tax kinds. VAT is the only one, and its value is 100.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes.Enums {
	/// <summary>
	/// Вид налога
	/// </summary>
	public enum TaxType {
		VAT = 100
	}
}
