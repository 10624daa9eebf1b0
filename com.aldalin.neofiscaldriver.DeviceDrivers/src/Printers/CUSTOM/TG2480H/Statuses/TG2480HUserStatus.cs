/*
 * Decodes the user status byte of the full status reply into flags for the head, cover, spooling,
 * motor and front keys.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HUserStatus : TG2480HBaseSingleByteStatus
    {
        public bool PrintingHeadUpError { get; private set; }
        public bool ConverOpened { get; private set; }
        public bool Spooling { get; private set; }        
        public bool DragPaperMotorOn { get; private set; }        
        public bool FeedKeyPressed { get; private set; }        
        public bool PrintKeyPressed { get; private set; }        

        /// <summary>
        /// Six bits are tested, and 0x10 and 0x80 are not read. For status 0x62 (0x40 + 0x20 +
        /// 0x02), ConverOpened, FeedKeyPressed and PrintKeyPressed are true.
        /// </summary>
        public TG2480HUserStatus(byte status) : base(status)
        {
            PrintingHeadUpError = HasValue(0x01);
            ConverOpened = HasValue(0x02);
            Spooling = HasValue(0x04);
            DragPaperMotorOn = HasValue(0x08);
            FeedKeyPressed = HasValue(0x20);
            PrintKeyPressed = HasValue(0x40);
        }
    }
}
