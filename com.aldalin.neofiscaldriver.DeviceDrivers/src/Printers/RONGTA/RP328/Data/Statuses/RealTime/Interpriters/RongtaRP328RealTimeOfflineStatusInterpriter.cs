/*
 * Builds an offline status from the eight bits of a real-time status byte. After the AssertBitMask
 * check, it copies bits 2, 3 and 6 into PlatenOpen, FeedButtonPressed and ErrorOccured.
 */
using System.Collections;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    public class RongtaRP328RealTimeOfflineStatusInterpriter : AbstractRongtaRP328RealTimeStatusInterpriter<RongtaRP328RealTimeOfflineStatus> {
        protected override RongtaRP328RealTimeOfflineStatus Interpritate(BitArray source) {
            // Uses the same mask as the error and paper interpreters, with null at the positions
            // that carry no expected value.
            AssertBitMask(source, false, true, null, null, true, null, null, false);
            var result = new RongtaRP328RealTimeOfflineStatus {
                PlatenOpen = source[2],
                FeedButtonPressed = source[3],
                ErrorOccured = source[6]
            };
            return (result);
        }
    }
}
