/*
 * One operation with its payments. Payments starts as an empty list and is saved with the
 * operation by cascade. The payment rows own the OperationId key, so each payment added needs its
 * Operation set to this object.
 */
using System;
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Operations
{
    /// <summary>
    /// Операция текущей смены (для отчета кассы)
    /// </summary>
    public class Operation : AbstractEntity
    {
        public virtual DateTimeOffset DateTime { get; set; }

        public virtual int DocumentNumber { get; set; }

        public virtual int NumberInWorkSession { get; set; }

        public virtual string OFDDocumentNumber { get; set; }

        public virtual decimal Amount { get; set; }

        public virtual string Type { get; set; }

        public virtual IList<OperationPayment> Payments { get; set; } = new List<OperationPayment>();
    }
}
