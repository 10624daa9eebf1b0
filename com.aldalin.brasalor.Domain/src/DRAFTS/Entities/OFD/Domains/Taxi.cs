/*
 * Taxi domain subtype holding the car number, the current fee and an IsOrder flag.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains {
	/// <summary>
	/// Доменное такси
	/// </summary>
	public class Taxi : AbstractDomain {
		public virtual string CarNumber { get; set; }
		public virtual decimal CurrentFee { get; set; }
		public virtual bool IsOrder { get; set; }
	}
}
