/*
 * Applies a SettingsStateView to a DeviceContext. HashSource returns the strings taken from a
 * device context as the source for a hash.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings
{
    public interface IRemoteSettingApplyer
    {
        void Apply(DeviceContext deviceContext, SettingsStateView settingsState);

        IEnumerable<string> HashSource(DeviceContext deviceContext);
    }
}
