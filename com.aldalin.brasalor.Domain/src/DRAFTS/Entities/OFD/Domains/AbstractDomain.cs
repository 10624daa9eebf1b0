using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains {
	/// <summary>
	/// Домен
	/// </summary>
	public abstract class AbstractDomain : AbstractDataObject {
	}
}
