/*
 * Decodes the paper status byte of the full status reply into one flag per tested bit.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HPaperStatus : TG2480HBaseSingleByteStatus
    {
        public bool PaperNotPresent { get; private set; }
        public bool PaperNearEnd { get; private set; }
        public bool TicketPresentInOutput { get; private set; }
        public bool VirtualPaperEnd { get; private set; }
        public bool NotchFound { get; private set; }

        /// <summary>
        /// Bits 0x01, 0x04, 0x20, 0x40 and 0x80 are tested, and 0x02, 0x08 and 0x10 are not read.
        /// For status 0x05, PaperNotPresent and PaperNearEnd are both true and the rest are false.
        /// </summary>
        public TG2480HPaperStatus(byte status) : base(status)
        {
            PaperNotPresent = HasValue(0x01);
            PaperNearEnd = HasValue(0x04);
            TicketPresentInOutput = HasValue(0x20);
            VirtualPaperEnd = HasValue(0x40);
            NotchFound = HasValue(0x80);
        }
    }
}
