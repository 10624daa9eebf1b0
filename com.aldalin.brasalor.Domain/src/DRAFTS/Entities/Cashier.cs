/*
 * Cashier record with a display name, a client-system GUID and an optional OFD id. It is tied to
 * an entity context, a cash desk and a key container.
 */
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.Entities.Catalogs;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities {
	/// <summary>
	/// Кассир
	/// </summary>
	public class Cashier : AbstractDataObject, IHasEntityContext {
		/// <summary>
		/// Satisfies IHasEntityContext.
		/// </summary>
		public virtual EntityContext EntityContext { get; set; }

		/// <summary>
		/// системный идентификатор в системе ОФД
		/// </summary>
		public virtual long? OFDSystemId { get; set; }

		public virtual string Name { get; set; }

		public virtual string ClientSystemGUID { get; set; }

		/// <summary>
		/// Each cashier references exactly one CashDesk and one KeyContainer.
		/// </summary>
		public virtual CashDesk CashDesk { get; set; }

		public virtual KeyContainer KeyContainer { get; set; }
	}
}
