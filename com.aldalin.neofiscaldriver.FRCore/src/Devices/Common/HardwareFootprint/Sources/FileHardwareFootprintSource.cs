/*
 * Supplies a hardware footprint that comes from a file at a fixed relative path once that file
 * exists. Otherwise it generates a fresh random identifier and can save it, so later calls return
 * the same value.
 */
using System;
using System.IO;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources
{
    /// <summary>
    /// Отпечаток оборудования, хранимый в файле: создается один раз и далее читается из файла
    /// </summary>
    public class FileHardwareFootprintSource : IHardwareFootprintSource
    {
        public const string FILE_PATH = @"Data\HardwareFootprint.dat";

        public string Get(bool saveInFile)
        {
            if (File.Exists(FILE_PATH))
            {
                return File.ReadAllText(FILE_PATH).Trim();
            }

            // The "N" GUID format gives 32 uppercase hex digits without dashes. If the value is
            // not saved, each call returns a different footprint.
            var footprint = Guid.NewGuid().ToString("N").ToUpperInvariant();

            if (saveInFile)
            {
                Save(footprint);
            }

            return footprint;
        }

        internal static void Save(string footprint)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FILE_PATH));
            File.WriteAllText(FILE_PATH, footprint);
        }
    }
}
