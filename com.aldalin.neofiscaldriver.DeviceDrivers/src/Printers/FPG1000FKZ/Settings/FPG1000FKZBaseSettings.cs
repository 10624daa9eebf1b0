/*
 * Keeps a group of device settings as an ordered list of setting objects, each keyed by a name and
 * an optional index. Derived groups register their settings through GetOrAddSetting, and
 * enumeration yields them in the order they were first added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings
{
    /// <summary>
    /// Группа настроек устройства, читаемых и записываемых командой FFh по имени и индексу
    /// </summary>
    public abstract class FPG1000FKZBaseSettings : IEnumerable<FPG1000FKZSetting>
    {
        private readonly List<FPG1000FKZSetting> settings = new List<FPG1000FKZSetting>();

        protected FPG1000FKZSetting GetOrAddSetting(string name, byte? index = null)
        {
            // A null index and index 0 are different keys. Asking again for the same key returns
            // the stored instance, so a key never appears twice.
            FPG1000FKZSetting result = settings.FirstOrDefault(x => x.Name == name && x.Index == index);
            if (result == null)
            {
                result = new FPG1000FKZSetting(name, index);
                settings.Add(result);
            }

            return result;
        }

        public IEnumerator<FPG1000FKZSetting> GetEnumerator()
        {
            return settings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
