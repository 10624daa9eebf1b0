/*
 * Builds an error status from the eight bits of a real-time status byte. After the AssertBitMask
 * check, it copies bits 3, 5 and 6 into the three error flags.
 */
using System.Collections;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    public class RongtaRP328RealTimeErrorStatusInterpriter : AbstractRongtaRP328RealTimeStatusInterpriter<RongtaRP328RealTimeErrorStatus> {
        protected override RongtaRP328RealTimeErrorStatus Interpritate(BitArray source) {
            // The same eight-position mask is passed by the offline and paper interpreters. A null
            // position is passed without any expected value.
            AssertBitMask(source, false, true, null, null, true, null, null, false); 
            var result = new RongtaRP328RealTimeErrorStatus {
                AutoCutterError = source[3],
                UnrecoverableError = source[5],
                AutorecoverableError = source[6]
            };
            return (result);
        }
    }
}
