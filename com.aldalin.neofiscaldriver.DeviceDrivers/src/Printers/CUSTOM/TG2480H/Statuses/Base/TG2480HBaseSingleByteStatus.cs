/*
 * Holds one raw status byte and lets subclasses test masks. HasValue is true only when every bit
 * of the mask is set, so mask 0x03 against status 0x01 gives false.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CUSTOM.TG2480H.Statuses.Base
{
    public abstract class TG2480HBaseSingleByteStatus
    {
        private readonly byte status;

        protected TG2480HBaseSingleByteStatus(byte status)
        {
            this.status = status;
        }

        protected bool HasValue(byte value)
        {
            return (status & value) == value;
        }
    }
}
