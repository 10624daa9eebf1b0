/*
 * Sums every byte of a sequence into a ushort that wraps past 65535; an empty sequence yields 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public static class BCCHelper
    {
        public static ushort ComputeBCC(this IEnumerable<byte> source)
        {
            return source.Aggregate((ushort)0, (current, oneByte) => (ushort)(current + oneByte));
        }
    }
}
