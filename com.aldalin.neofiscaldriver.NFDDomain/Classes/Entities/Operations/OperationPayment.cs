/*
 * One payment of an operation. Its Operation reference fills the non-null OperationId column, so
 * it must be set before saving.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Operations
{
    public class OperationPayment : AbstractEntity
    {
        public virtual Operation Operation { get; set; }

        public virtual string Type { get; set; }

        public virtual decimal Sum { get; set; }
    }
}
