/*
 * Records an approval that links a KKM, also stored as a separate code string, to a TPS interface,
 * with an optional start position, a date-time and a user.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.Users;
using System;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem
{
    public class TPSApprovalTicket : AbstractDataObject
    {
        #region Properties
        public virtual KKM KKM { get; set; }
        /// <summary>
        /// KKMCode is set on its own, and nothing here keeps it consistent with KKM.
        /// </summary>
        public virtual string KKMCode { get; set; }
        public virtual TPSInterface TPSInterface { get; set; }
        public virtual int? StartPosition { get; set; }
        public virtual DateTime DateTime { get; set; }
        public virtual AbstractUser User { get; set; }
        #endregion
    }
}
