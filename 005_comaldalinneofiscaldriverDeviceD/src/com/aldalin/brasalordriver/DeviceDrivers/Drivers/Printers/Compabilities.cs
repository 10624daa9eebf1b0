using System.Collections.Generic;
using com.aldalin.brasalordriver.DeviceDrivers.Enums;

namespace com.aldalin.brasalordriver.DeviceDrivers.Drivers.Printers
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
