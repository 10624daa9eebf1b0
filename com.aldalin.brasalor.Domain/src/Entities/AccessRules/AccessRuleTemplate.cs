/*
 * A named, coded template grouping access rules under an entity context; each rule refers back to
 * its template, and area users point to one template for their access schedule.
 */
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using System;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.AccessRules
{
    [Serializable]
    public class AccessRuleTemplate : AbstractDataObject,  IEnableable, IHasEntityContext
    {
        public virtual EntityContext EntityContext { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual IList<AbstractAccessRule> Rules { get; set; }
    }
}
