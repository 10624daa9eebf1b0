/*
 * A settings table for one device model, holding a single SHTRIH_FR_F_Setting row under key 1.
 * Unlike the numbered tables, it passes no name and overrides no Number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings
{
    public class SHTRIH_FR_F_SettingsTable : AbstractSettingsTable
    {
        public SHTRIH_FR_F_SettingsTable()
        {
            for(byte i = 1; i <= 1; i++)
                Rows.Add(i, new SHTRIH_FR_F_Setting(this, i));
        }
    }
}
