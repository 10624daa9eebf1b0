/*
 * Domain subtype for services, adding an account number to a fiscal item's Domain.
 */
namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains {
	/// <summary>
	/// Доменная услуга
	/// </summary>
	public class Service : AbstractDomain {
		public virtual string AccountNumber { get; set; }
	}
}
