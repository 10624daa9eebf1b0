/*
 * Lists the QR code scales and error-correction levels allowed. A new instance starts with every
 * entry of QRCodeScale.Values and QRCodeECCLevel.Values, which callers may then narrow.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public class Compabilities
    {
        public HashSet<QRCodeScale> QRCodeScales { get; set; }
        public HashSet<QRCodeECCLevel> QRCodeECCLevels { get; set; }

        public Compabilities()
        {
            QRCodeScales = new HashSet<QRCodeScale>(QRCodeScale.Values);
            QRCodeECCLevels = new HashSet<QRCodeECCLevel>(QRCodeECCLevel.Values);
        }
    }
}
