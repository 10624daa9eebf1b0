/*
 * Token records for a KKM share one abstract base holding the owner, creation time and raw bytes;
 * the permanent and temporary kinds add nothing and differ only by type.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using System;

namespace com.aldalin.brasalor.Domain.Entities.NFD.Tokens
{
    public abstract class AbstractNFDToken : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual DateTime CreationDateTime { get; set; }
        public virtual byte[] Data { get; set; }
    }

    public class NFDPermanentToken : AbstractNFDToken { }

    public class NFDTemporaryToken : AbstractNFDToken { }
}
