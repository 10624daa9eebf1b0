/*
 * Holds an integer token value for one KKM, with its creation time and two optional times,
 * CrearingDateTime and ExpirationDateTime, that stay null until set.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using System;

namespace com.aldalin.brasalor.Domain.Entities.KKMs
{
    public class KKMItializationToken : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual DateTime CreationDateTime { get; set; }
        public virtual DateTime? CrearingDateTime { get; set; }
        public virtual DateTime? ExpirationDateTime { get; set; }
        public virtual int Value { get; set; }
    }
}
