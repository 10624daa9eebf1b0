/*
 * Tracks a settings state for one KKM: the OFD URL, the serving instance, offline and
 * synchronization limits, server and client hashes, a nullable status with its change time, and a
 * ProvidedCount counter.
 */
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.Entities.KKMs;
using com.aldalin.brasalor.Domain.Entities.Others;
using System;

namespace com.aldalin.brasalor.Domain.Entities.NFD
{
    public class NFDSettingsState : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual string OFDUrl { get; set; }
        public virtual ServiceInstance ServiceInstance { get; set; }
        public virtual int AllowedOfflinePeriod { get; set; }
        public virtual int SettingsSynchronizationTimeout { get; set; }
        public virtual string ServerHash { get; set; }
        public virtual string ClientHash { get; set; }
        /// <summary>
        /// Status and its change time are nullable, so a state row can exist before any status is
        /// assigned.
        /// </summary>
        public virtual NFDSettingsStateStatus? Status { get; set; }
        public virtual DateTime? StatusChangedDateTime { get; set; }
        public virtual int ProvidedCount { get; set; }
    }
}
