using System.Collections.Generic;
using System.Linq;
using System.Management;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources
{
    /// <summary>
    /// Отпечаток оборудования по сведениям WMI (процессор, материнская плата, BIOS)
    /// </summary>
    public class WMIHardwareFootprintSource : IHardwareFootprintSource
    {
        private static readonly string[][] PROPERTIES =
        {
            new[] { "Win32_Processor", "ProcessorId" },
            new[] { "Win32_BaseBoard", "SerialNumber" },
            new[] { "Win32_BIOS", "SerialNumber" }
        };

        public string Get(bool saveInFile)
        {
            var values = PROPERTIES.Select(x => READ(x[0], x[1]));
            var footprint = string.Join("|", values).ComputeMD5Hash(bytes => string.Concat(bytes.Select(b => b.ToString("X2"))));

            if (saveInFile)
            {
                FileHardwareFootprintSource.Save(footprint);
            }

            return footprint;
        }

        private static string READ(string className, string propertyName)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className))
            {
                var values = new List<string>();

                foreach (ManagementObject item in searcher.Get())
                {
                    values.Add(item.ReadPropertyValue(propertyName));
                }

                return string.Join(",", values);
            }
        }
    }
}
