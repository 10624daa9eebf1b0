/*
 * Entities for data exchange with third-party systems: a link between an interface and a client
 * entity, a per-KKM synchronization position for an interface instance, data packets identified by
 * GUID with a confirmation flag, and credential-based sessions with a token and an expiry time.
 */
using com.aldalin.brasalor.Domain.Entities.Clients;
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces;
using System;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem
{
    public class TPSInterfaceClient : AbstractDataObject
    {
        public virtual TPSAbstractInterface TPSInterface { get; set; }
        public virtual ClientEntity ClientEntity { get; set; }
    }

    public class TPSSynchronizationContext : AbstractDataObject
    {
        public virtual KKMs.KKM KKM { get; set; }
        public virtual TPSInterfaceInstance TPSInterfaceInstance { get; set; }
        /// <summary>
        /// Nullable, so a context can exist before any position has been recorded.
        /// </summary>
        public virtual int? CurrentPosition { get; set; }
    }

    public class TPSDataPacket : AbstractDataObject
    {
        public virtual TPSInterfaceInstance TPSInterfaceInstance { get; set; }
        public virtual Guid Guid { get; set; }
        public virtual byte[] Content { get; set; }
        public virtual bool Confirmed { get; set; }
    }

    public class TPSConnectionSession : AbstractDataObject
    {
        public virtual TPSCredential TPSCredential { get; set; }
        public virtual string Token { get; set; }
        public virtual TPSInterfaceInstance TPSInterfaceInstance { get; set; }
        public virtual DateTime CreationDateTime { get; set; }
        public virtual DateTime ExpirationDateTime { get; set; }
    }
}
