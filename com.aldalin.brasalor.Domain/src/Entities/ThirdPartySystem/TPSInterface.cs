/*
 * Describes one interface of a TPS: its code, name and description, the data types it carries, the
 * credential it uses, a packet size and an enable switch.
 */
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using com.aldalin.brasalor.Domain.TypeConverters;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem
{
    public class TPSInterface : AbstractDataObject, IEnableable
    {
        #region Properties
        public virtual TPS TPS { get; set; }
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// TypeDescriptor-based consumers convert this list through the named converter rather than
        /// the default one.
        /// </summary>
        [TypeConverter(typeof(TPSInterfaceDataTypeTypeConverter))]
        public virtual IList<TPSInterfaceDataType> DataTypes { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual TPSCredential TPSCredential { get; set; }
        /// <summary>
        /// No range is enforced here, so zero or negative sizes are accepted.
        /// </summary>
        public virtual int PacketSize { get; set; }
        #endregion
    }
}
