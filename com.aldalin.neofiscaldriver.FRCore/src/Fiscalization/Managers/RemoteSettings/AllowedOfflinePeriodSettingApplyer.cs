/*
 * Applies the allowed offline period from a received settings state to the device's KKM manager,
 * and reports that manager's current value as this setting's part of the settings hash.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings
{
    public class AllowedOfflinePeriodSettingApplyer : IRemoteSettingApplyer
    {
        public void Apply(DeviceContext deviceContext, SettingsStateView settingsState)
        {
            DbContext.ExecuteAsSingle(() => deviceContext.FiscalMemory.FiscalizationManager.KKMManager
                                                          .SetAllowedOfflinePeriod(settingsState.AllowedOfflinePeriod));
        }

        public IEnumerable<string> HashSource(DeviceContext deviceContext)
        {
            // The value is read back from the manager, not from settingsState, so the hash
            // reflects what the device holds after any Apply.
            yield return "AllowedOfflinePeriod=" + deviceContext.FiscalMemory.FiscalizationManager.KKMManager.AllowedOfflinePeriod;
        }
    }
}
