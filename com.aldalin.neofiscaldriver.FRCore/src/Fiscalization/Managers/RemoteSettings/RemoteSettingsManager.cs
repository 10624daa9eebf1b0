/*
 * Holds one device context and a sequence of setting applyers. Apply pushes a received settings
 * state through every applyer, and ComputeHash reduces their current values to one hex string.
 * Both methods walk the same applyer sequence, so each applied setting also feeds the hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Helpers;
using Environment = System.Environment;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings
{
    public class RemoteSettingsManager
    {
        private readonly DeviceContext deviceContext;
        private readonly IEnumerable<IRemoteSettingApplyer> settingApplyers;

        public RemoteSettingsManager(DeviceContext deviceContext, IEnumerable<IRemoteSettingApplyer> settingApplyers)
        {
            this.deviceContext = deviceContext;
            this.settingApplyers = settingApplyers;
        }

        public void Apply(SettingsStateView settingsState)
        {
            foreach (var settingApplyer in settingApplyers)
            {
                try
                {
                    settingApplyer.Apply(deviceContext, settingsState);
                }
                catch (Exception ex)
                {
                    // A failing applyer is logged with its type and skipped, so the remaining
                    // settings are still applied.
                    Log.Error(
                      "Не удалось применить настройку, тип applyer'а: {0}.{1}Ошибка: {2}",
                      settingApplyer.GetType(), Environment.NewLine, ex);
                }
            }
        }

        public string ComputeHash()
        {
            // Sorting the "Name=value" entries makes the result independent of applyer order; for
            // example, "OFDUrl=x" and "AllowedOfflinePeriod=5" always join as
            // "AllowedOfflinePeriod=5;OFDUrl=x".
            var hashSource = string.Join(";", settingApplyers.SelectMany(x => x.HashSource(deviceContext)).OrderBy(x => x));

            // Each byte passed to the lambda becomes two uppercase hex digits, so 0x0A gives "0A".
            return hashSource.ComputeMD5Hash(bytes =>
              bytes.Aggregate(string.Empty, (buffer, oneByte) => buffer + oneByte.ToString("X2")));
        }
    }
}
