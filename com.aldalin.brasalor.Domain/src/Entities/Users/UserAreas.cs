/*
 * Specializes the area user per application area: client users carry an entity context, a tax
 * payer and departments, taxation users carry a Taxation and their tax payers, and a work session
 * links a GUID string to any area user.
 */
using com.aldalin.brasalor.Domain.Entities.AccessRules;
using com.aldalin.brasalor.Domain.Entities.Catalogs;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Others;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.Users
{
    public class AdminAreaUser : AbstractAreaUser { }
    public class ClientAreaUser : AbstractAreaUser, Interfaces.IHasEntityContext
    {
        public virtual EntityContext EntityContext { get; set; }
        public virtual TaxPayer TaxPayer { get; set; }
        public virtual IList<Department> Departments { get; set; }
    }
    public class HelpDeskAreaUser : AbstractAreaUser { }
    public class TaxationAreaUser : AbstractAreaUser
    {
        public virtual Taxation Taxation { get; set; }
        public virtual IList<TaxPayer> TaxPayers { get; set; }
    }

    public class UserWorkSession : AbstractDataObject
    {
        /// <summary>
        /// The session identifier is stored as a string, not as a System.Guid.
        /// </summary>
        public virtual string Guid { get; set; }
        public virtual AbstractAreaUser User { get; set; }
    }
}
