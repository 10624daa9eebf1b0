/*
 * Base for RP328 realtime status decoders. The interface method maps a null bit array to a null
 * status and otherwise delegates to the subclass's typed Interpritate, which can call
 * AssertBitMask first to reject status bytes whose fixed bits are wrong.
 */
using System;
using System.Collections;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters {
    public abstract class AbstractRongtaRP328RealTimeStatusInterpriter<T> : IRongtaRP328RealTimeStatusInterpriter
        where T : IRongtaRP328RealTimeStatus {
        public Type ResultType {
            get { return typeof(T); }
        }

        /// <summary>
        /// Null when the device did not answer
        /// </summary>
        IRongtaRP328RealTimeStatus IRongtaRP328RealTimeStatusInterpriter.Interpritate(BitArray source) {
            // Null stops here and never reaches subclasses, so overrides may assume a non-null
            // source.
            if (source == null) {return null;}
            return Interpritate(source);
        }

        protected abstract T Interpritate(BitArray source);

        /// <summary>
        /// Checks the bits of the status byte: true - must be 1, false - must be 0, null - any
        /// </summary>
        protected static void AssertBitMask(BitArray source, params bool?[] responseMask) {
            for (var i = 0; i < responseMask.Length; i++) {
                var bitMask = responseMask[i];
                // A null mask entry skips that bit. Entry i is checked against source[i], so a
                // short mask leaves the higher bits unchecked, and the mask must not be longer
                // than the array.
                if (bitMask != null) {
                    // The failure message names the bit index and the expected state, ON for true
                    // and OFF for false.
                    AssertionHelper.AssertThat(source[i])
                        .IsEqualTo(bitMask.Value)
                        .Return<AssertionException>("RongtaRP328DeviceDriver: Device response assertion failed - bit {0} should be fixed to {1}".FillWith(i, bitMask.Value ? "ON" : "OFF"));
                }
            }
        }
    }
}
