/*
 * Base for payment kinds (cash, card, credit and tare). Each is an amount attached to one fiscal
 * item entry, and subclasses add no fields, so only the type tells them apart.
 */
using com.aldalin.brasalor.Domain.Entities;
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments {
    /// <summary>
    /// Абстрактный класс для обобщения
    /// оплаты видами
    /// </summary>
    public abstract class AbstractPayment : AbstractDataObject {
        protected AbstractPayment() {
        }

        public virtual decimal Sum { get; set; }

        public virtual Entry Entry { get; set; }
    }
}
