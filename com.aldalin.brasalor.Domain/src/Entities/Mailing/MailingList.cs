/*
 * A named, coded list of recipients scoped to an entity context; it can be switched off through
 * IEnableable, and each of its addresses points back to it through MailingAddress.MailingList.
 */
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.Mailing
{
    public class MailingList : AbstractDataObject,  IEnableable,  IHasEntityContext
    {
        public virtual string Name { get; set; }
        public virtual string Code { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual EntityContext EntityContext { get; set; }
        public virtual IList<MailingAddress> MailingAddresses { get; set; }
    }
}
