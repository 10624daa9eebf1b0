/*
 * Builds a hardware footprint from three WMI class properties, joins them and hashes the result
 * into uppercase hex. It can save the footprint through the file source's Save, and after that the
 * file source reads the saved value back. If WMI throws NotImplementedException, a machine-id file
 * supplies the value instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
        /// <summary>
        /// Each pair is a WMI class name and a property name, read in this order. The order matters
        /// because the values are joined before hashing.
        /// </summary>
        private static readonly string[][] PROPERTIES =
        {
            new[] { "Win32_Processor", "ProcessorId" },
            new[] { "Win32_BaseBoard", "SerialNumber" },
            new[] { "Win32_BIOS", "SerialNumber" }
        };

        public string Get(bool saveInFile)
        {
            var values = PROPERTIES.Select(x => READ(x[0], x[1]));
            // The values are joined with '|', for example "A|B|C", before hashing. Each hash byte
            // becomes two uppercase hex digits, so any change in one value changes the whole
            // footprint.
            var footprint = string.Join("|", values).ComputeMD5Hash(bytes => string.Concat(bytes.Select(b => b.ToString("X2"))));

            if (saveInFile)
            {
                FileHardwareFootprintSource.Save(footprint);
            }

            return footprint;
        }

        /// <summary>
        /// Checked in order, and the first file that exists is used.
        /// </summary>
        private static readonly string[] MACHINE_ID_FILES = { "/etc/machine-id", "/var/lib/dbus/machine-id" };

        private static string READ(string className, string propertyName)
        {
            try
            {
                // Selects only the one property, for example "SELECT ProcessorId FROM
                // Win32_Processor".
                using (var searcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className))
                {
                    var values = new List<string>();

                    foreach (ManagementObject item in searcher.Get())
                    {
                        values.Add(item.ReadPropertyValue(propertyName));
                    }

                    // Several instances, such as two processors, are joined with commas. No
                    // instances give an empty string.
                    return string.Join(",", values);
                }
            }
            catch (NotImplementedException)
            {
                // Stand-in for WMI where the runtime has none (Mono): the host's machine id
                var file = MACHINE_ID_FILES.FirstOrDefault(File.Exists);
                // If neither file exists, the result is an empty value that still takes its slot
                // in the joined string.
                return file == null ? string.Empty : File.ReadAllText(file).Trim();
            }
        }
    }
}
