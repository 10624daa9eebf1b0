/*
 * Decodes the realtime printer status byte: bits 0 and 7 must be 0 and bits 1 and 4 must be 1, or
 * the mask check fails. Bit 2 becomes DrawerSignalHigh, and the other bits are ignored.
 */
using System.Collections;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    public class RongtaRP328RealTimePrinterStatusInterpriter : AbstractRongtaRP328RealTimeStatusInterpriter<RongtaRP328RealTimePrinterStatus> {
        protected override RongtaRP328RealTimePrinterStatus Interpritate(BitArray source) {
            AssertBitMask(source, false, true, null, null, true, null, null, false);
            var result = new RongtaRP328RealTimePrinterStatus {
                DrawerSignalHigh = source[2]
            };
            return (result);
        }
    }
}
