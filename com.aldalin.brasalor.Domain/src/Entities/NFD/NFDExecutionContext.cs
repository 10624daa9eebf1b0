/*
 * Stores a build string for one KKM together with the time that record was updated.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using System;

namespace com.aldalin.brasalor.Domain.Entities.NFD
{
    public class NFDExecutionContext : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual string Build { get; set; }
        public virtual DateTime UpdatedDateTime { get; set; }
    }
}
