/*
 * Schema update 6 adds a text column OFDType to KKMInfo, first refusing to run when the column is
 * already there, then altering the table in place.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    /// <summary>
    /// Создание новой колонки OFDType в таблице KKMInfo.
    /// </summary>
    [DbUpdateInfo(6, "Создание столбца OFDType в таблице KKMInfo")]
    public class UPDATE_0006_KKMInfoAddOFDTypeColumn : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // Throws when OFDType already exists, since adding the same column a second time would
            // make the ALTER statement fail.
            if (Connection.IsColumnExists("KKMInfo", "OFDType"))
            {
                throw new Exception("Столбец OFDType в таблице KKMInfo уже существует");
            }
        }

        protected override void Apply()
        {
            // NOT NULL needs the default so that rows already in KKMInfo get a value, and each of
            // them receives 'KTC'.
            Connection.ExecuteNonQuery(@"ALTER TABLE [KKMInfo] ADD COLUMN [OFDType] nvarchar(20) NOT NULL DEFAULT 'KTC';");
        }
    }
}
