/*
 * Describes a cash register: its entity context, cash desk, current registration card, accepted
 * currencies, serial number data, operating flags, internal GUID, hardware footprint, mailing list
 * and activation time. It implements IEnableable and IHasEntityContext and is marked Serializable.
 */
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Others;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;
using com.aldalin.brasalor.Domain.Entities.Mailing;
using System;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.KKMs
{
    [Serializable]
    public class KKM : AbstractDataObject, IEnableable, IHasEntityContext
    {
        public virtual EntityContext EntityContext { get; set; }
        public virtual CashDesk CashDesk { get; set; }
        /// <summary>
        /// The card also holds its own KKM reference; both directions are plain properties, so each
        /// side is assigned separately.
        /// </summary>
        public virtual AbstractRegistrationCard CurrentRegistrationCard { get; set; }

        public virtual IList<Currency> AvailableCurrencies { get; set; }

        public virtual string SerialNumber { get; set; }

        public virtual string SerialNumberType { get; set; }
        public virtual string ModeOfOperation { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual bool IsInFiscalMode { get; set; }
        public virtual bool HasOFDIntegration { get; set; }
        public virtual Guid InternalSystemGUID { get; set; }
        public virtual string HardwareFootprint { get; set; }
        public virtual MailingList MailingList { get; set; }
        public virtual DateTime? ActivationDateTime { get; set; }

        /// <summary>
        /// Starts with an empty currency list, so a new instance has a non-null AvailableCurrencies
        /// that callers can add to directly.
        /// </summary>
        public KKM()
        {
            AvailableCurrencies = new List<Currency>();
        }
    }
}
