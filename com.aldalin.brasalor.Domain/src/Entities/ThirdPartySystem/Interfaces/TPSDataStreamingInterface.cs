/*
 * A third-party streaming interface adds to the base interface the list of data types it carries,
 * a packet size and an item upload flag.
 */
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces
{
    public class TPSDataStreamingInterface : TPSAbstractInterface
    {
        /// <summary>
        /// The converter attribute lets TypeDescriptor-based conversion fill this list from
        /// data-type code strings.
        /// </summary>
        [TypeConverter(typeof(TypeConverters.TPSInterfaceDataTypeTypeConverter))]
        public virtual IList<TPSInterfaceDataType> DataTypes { get; set; }

        public virtual int PacketSize { get; set; }

        public virtual bool UploadItems { get; set; }
    }
}
