/*
 * Settable collection of remote-setting applyers with no logic of its own; null until a caller
 * assigns it.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Configuration
{
    /// <summary>
    /// Применение настроек, полученных от ОФД
    /// </summary>
    public class SettingsConfiguration
    {
        public IEnumerable<IRemoteSettingApplyer> Applyers { get; set; }
    }
}
