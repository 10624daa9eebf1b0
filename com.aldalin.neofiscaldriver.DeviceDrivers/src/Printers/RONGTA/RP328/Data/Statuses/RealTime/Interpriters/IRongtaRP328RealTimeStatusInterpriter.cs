using System;
using System.Collections;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    /// <summary>
    /// Builds a realtime status from the bits of a status byte
    /// </summary>
    public interface IRongtaRP328RealTimeStatusInterpriter {
        Type ResultType { get; }

        IRongtaRP328RealTimeStatus Interpritate(BitArray source);
    }
}
