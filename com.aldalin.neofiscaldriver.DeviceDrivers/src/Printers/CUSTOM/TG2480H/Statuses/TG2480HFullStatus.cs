/*
 * Splits the reply of the real-time full status request into four single-byte decoders, one for
 * each status category.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses
{
    public class TG2480HFullStatus
    {
        public TG2480HPaperStatus PaperStatus { get; private set; }
        public TG2480HUserStatus UserStatus { get; private set; }
        public TG2480HRecoverableErrorStatus RecoverableErrorStatus { get; private set; }
        public TG2480HUnrecoverableErrorStatus UnrecoverableErrorStatus { get; private set; }

        /// <summary>
        /// Bytes 0 and 1 are skipped. Bytes 2 to 5 feed the paper, user, recoverable and
        /// unrecoverable decoders in that order, and an array shorter than six bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        public TG2480HFullStatus(byte[] fullStatus)
        {
            PaperStatus = new TG2480HPaperStatus(fullStatus[2]);
            UserStatus = new TG2480HUserStatus(fullStatus[3]);
            RecoverableErrorStatus = new TG2480HRecoverableErrorStatus(fullStatus[4]);
            UnrecoverableErrorStatus = new TG2480HUnrecoverableErrorStatus(fullStatus[5]);
        }
    }
}
