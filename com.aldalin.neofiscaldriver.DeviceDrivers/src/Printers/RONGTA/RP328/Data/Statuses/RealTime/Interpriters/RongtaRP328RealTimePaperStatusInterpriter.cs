/*
 * Builds a paper status from the eight bits of a real-time status byte. Both near-end bits are
 * merged into the PaperLow flag, both paper-end bits into the PaperOut flag.
 */
using System.Collections;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    public class RongtaRP328RealTimePaperStatusInterpriter : AbstractRongtaRP328RealTimeStatusInterpriter<RongtaRP328RealTimePaperStatus> {
        protected override RongtaRP328RealTimePaperStatus Interpritate(BitArray source) {
            AssertBitMask(source, false, true, null, null, true, null, null, false);
            var result = new RongtaRP328RealTimePaperStatus {
                PaperLow = source[2] | source[3],
                PaperOut = source[5] | source[6]
            };
            return (result);
        }
    }
}
