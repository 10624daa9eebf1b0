/*
 * Rebuilds SyncQueueItem with CreationDateTime stored as text with an offset. The five columns are
 * copied through temp_table, and each creation time is converted with the machine's current
 * offset.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(16, "Изменение структуры таблицы SyncQueueItem - преобразование datetime в datetimeoffset")]
    public class UPDATE_0016_AlterSyncQueueItemTable : CommonDbUpdate
    {
        protected override void Apply()
        {
            // Captured once; every stored creation time is taken as local time in this zone.
            TimeSpan currentTimeZoneTimeSpan = DateTimeOffset.Now.Offset;

            // At offset +06:00, a creation time of 12:00:00 becomes 06:00:00.000, the fraction is
            // padded with '0000' to seven digits, and '@' plus the offset text is appended. The
            // exact minimum placeholder gets +00:00 and is not shifted. CreationDateTime is NOT
            // NULL, so a NULL or unreadable old value ends up NULL and fails the insert. SignedXml
            // and the other columns are copied unchanged, DocumentNumber may stay NULL, and
            // foreign_keys is set back to 1 at the end.
            this.Connection.ExecuteNonQuery(@"
                    PRAGMA foreign_keys = 0;

                    CREATE TABLE temp_table AS SELECT * FROM SyncQueueItem;

                    DROP TABLE SyncQueueItem;

                    CREATE TABLE SyncQueueItem (
                        Id               INTEGER        NOT NULL
                                                        PRIMARY KEY AUTOINCREMENT,
                        Type             NVARCHAR (50)  NOT NULL,
                        SignedXml        TEXT           NOT NULL,
                        CreationDateTime DATETIMEOFFSET NOT NULL,
                        DocumentNumber   NVARCHAR (255) 
                    );

                    INSERT INTO SyncQueueItem (
                          Id,
                          Type,
                          SignedXml,
                          CreationDateTime,
                          DocumentNumber
                      )
                      SELECT Id,
                             Type,
                             SignedXml,
                             CASE 
                                 WHEN CreationDateTime = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                                 ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', CreationDateTime, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                             END as CreationDateTime,
                             DocumentNumber
                        FROM temp_table;

                    DROP TABLE temp_table;

                    PRAGMA foreign_keys = 1;
                "
                    .Replace("[current offset modificator]", TimeSpanHelper.ToSignedShortTimeString(currentTimeZoneTimeSpan.Negate()))
                    .Replace("[current offset]", TimeSpanHelper.ToSignedShortTimeString(currentTimeZoneTimeSpan))
            );
        }
    }
}
