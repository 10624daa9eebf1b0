/*
 * One recipient of a mailing list, with display name, e-mail address, a back reference to its list
 * and an enabled flag through IEnableable.
 */
using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Mailing
{                                                                                                   
    public class MailingAddress : AbstractDataObject, IEnableable
    {
        public virtual string DisplayName { get; set; }
        public virtual string Email { get; set; }
        public virtual MailingList MailingList { get; set; }
        public virtual bool Enabled { get; set; }
    }
}
