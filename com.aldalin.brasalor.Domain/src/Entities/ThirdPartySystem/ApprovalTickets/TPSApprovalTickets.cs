/*
 * Approval tickets tie a KKM, its code string, a third-party interface, a time and a user
 * together; the streaming kind adds an optional start position and the common kind adds nothing.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces;
using com.aldalin.brasalor.Domain.Entities.Users;
using System;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.ApprovalTickets
{
    public abstract class TPSAbstractApprovalTicket : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual string KKMCode { get; set; }
        public virtual TPSAbstractInterface TPSInterface { get; set; }
        public virtual DateTime DateTime { get; set; }
        public virtual AbstractUser User { get; set; }
    }

    public class TPSDataStreamingApprovalTicket : TPSAbstractApprovalTicket
    {
        /// <summary>
        /// Nullable, so a streaming ticket can leave the start position unset.
        /// </summary>
        public virtual int? StartPosition { get; set; }
    }

    public class TPSCommonApprovalTicket : TPSAbstractApprovalTicket { }
}
