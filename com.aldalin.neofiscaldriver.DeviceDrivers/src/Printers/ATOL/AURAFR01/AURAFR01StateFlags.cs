/*
 * Holds one snapshot of printer status bits decoded by FetchStateFlags. IsPaperOut and
 * NoConnection can both be set from the same status bit.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01
{
    public class AURAFR01StateFlags
    {
        public bool IsMoneyBoxOpen { get; set; }

        public bool IsPaperNearEnd { get; set; }

        public bool IsPaperOut { get; set; }

        public bool IsCoverOpen { get; set; }

        public bool NoConnection { get; set; }

        public bool MechanicalError { get; set; }

        public bool KnifeError { get; set; }

        public bool RecoverableError { get; set; }
    }
}
