/*
 * Fuel-station domain subtype, reached through a fiscal item's Domain, that adds a correction
 * number, a correction sum and a card number.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains {
	/// <summary>
	/// Доменная заправка
	/// </summary>
	public class GasOil : AbstractDomain {
		public virtual string CorrectionNumber { get; set; }
		public virtual decimal CorrectionSum { get; set; }
		public virtual string CardNumber { get; set; }
	}
}
