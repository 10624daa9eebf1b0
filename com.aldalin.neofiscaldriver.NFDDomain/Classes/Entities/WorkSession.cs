/*
 * Work session row. OpeningDateTime and ClosureDateTime may be null, which is written as NULL;
 * otherwise they are stored as text through DateTimeOffsetUserType.
 */
using System;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities
{
    public class WorkSession : AbstractEntity
    {
        public virtual int Number { get; set; }

        public virtual DateTimeOffset? OpeningDateTime { get; set; }

        public virtual DateTimeOffset? ClosureDateTime { get; set; }

        public virtual int FirstDocumentNumber { get; set; }
    }
}
