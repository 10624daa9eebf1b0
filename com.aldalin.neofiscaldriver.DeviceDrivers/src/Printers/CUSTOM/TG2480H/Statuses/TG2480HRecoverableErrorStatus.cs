/*
 * Decodes the recoverable error byte of the full status reply. Each of its eight bits maps to
 * exactly one flag, from 0x01 for HeadTempreatureError up to 0x80 for ErrorInNotchSearch.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HRecoverableErrorStatus : TG2480HBaseSingleByteStatus
    {
        public bool HeadTempreatureError { get; private set; }
        public bool EjectionErrorAfetrForcedCut { get; private set; }
        public bool RS232COMError { get; private set; }
        public bool PowerSupplyVoltageError { get; private set; }
        public bool ReceiptionTimeout { get; private set; }
        public bool NotAcknowledgeCommandError { get; private set; }
        public bool PaperJam { get; private set; }
        public bool ErrorInNotchSearch { get; private set; }

        /// <summary>
        /// Every bit is covered, so a nonzero status byte always sets at least one flag, and a
        /// status byte of zero means no recoverable error is reported. For example, 0x41 sets
        /// HeadTempreatureError and PaperJam.
        /// </summary>
        public TG2480HRecoverableErrorStatus(byte status) : base(status)
        {
            HeadTempreatureError = HasValue(0x01);
            EjectionErrorAfetrForcedCut = HasValue(0x02);
            RS232COMError = HasValue(0x04);
            PowerSupplyVoltageError = HasValue(0x08);
            ReceiptionTimeout = HasValue(0x10);
            NotAcknowledgeCommandError = HasValue(0x20);
            PaperJam = HasValue(0x40);
            ErrorInNotchSearch = HasValue(0x80);
        }
    }
}
