/*
 * Records a device connection for one KKM: its opening time, an optional closure time, its
 * encryption key bytes and an optional Heartbit time.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using System;

namespace com.aldalin.brasalor.Domain.Entities.NFD
{
    public class NFDConnection : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual DateTime OpeningDateTime { get; set; }
        public virtual DateTime? ClosureDateTime { get; set; }
        public virtual byte[] EncryptionKey { get; set; }
        public virtual DateTime? Heartbit { get; set; }
    }
}
