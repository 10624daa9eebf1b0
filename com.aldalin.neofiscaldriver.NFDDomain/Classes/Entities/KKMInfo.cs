/*
 * One row of registration and mode data for the cash register. Mode is written as its enum member
 * name, and ModeChangedDateTime as text through DateTimeOffsetUserType. Every other property maps
 * to a column of its own name with NHibernate's default type, so AllowedOfflinePeriod is a plain
 * int whose unit the mapping doesn't fix.
 */
using System;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities
{
    /// <summary>
    /// Регистрационные данные и режим работы ККМ
    /// </summary>
    public class KKMInfo : AbstractEntity
    {
        public virtual string ClientAreaContext { get; set; }

        public virtual string CashDeskCode { get; set; }

        public virtual string TaxPayer { get; set; }

        public virtual string SerialNumber { get; set; }

        public virtual string SerialNumberType { get; set; }

        public virtual string RNM { get; set; }

        public virtual string BIN { get; set; }

        public virtual Mode Mode { get; set; }

        public virtual DateTimeOffset ModeChangedDateTime { get; set; }

        public virtual bool IsInitialized { get; set; }

        public virtual int AllowedOfflinePeriod { get; set; }

        public virtual string OFDUrl { get; set; }

        public virtual string HardwareFootprint { get; set; }

        public virtual string Address { get; set; }

        public virtual string ShortAddress { get; set; }

        public virtual string OFDType { get; set; }
    }
}
