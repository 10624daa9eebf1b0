/*
 * Schema update 17 rebuilds WorkSession so its opening and closing times become DATETIMEOFFSET
 * text carrying a UTC offset. SQLite cannot change a column type in place, so one script copies
 * the rows aside, drops and recreates the table, converts each row back in, and drops the copy.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(17, "Изменение структуры таблицы WorkSession - преобразование datetime в datetimeoffset")]
    public class UPDATE_0017_AlterWorkSessionTable: CommonDbUpdate
    {
        protected override void Apply()
        {
           // The offset is read once, so every row is converted with the offset in force when the
           // update runs.
           TimeSpan offset = DateTimeOffset.Now.Offset;

            // Foreign keys stay off while WorkSession is dropped and recreated. Ids are copied
            // over unchanged. With a +03:00 offset, if the helper renders it that way, '2020-01-01
            // 12:00:00' becomes '2020-01-01 09:00:00.0000000@+03:00': %f gives three decimals and
            // '0000' pads them to seven. The zero date gets a fixed +00:00 value. A NULL time
            // stays NULL because STRFTIME and || yield NULL.
            Connection.ExecuteNonQuery(
            @"
                    PRAGMA foreign_keys = 0;

                    CREATE TABLE temp_table AS SELECT * FROM WorkSession;

                    DROP TABLE WorkSession;

                    CREATE TABLE WorkSession (
                        Id                  INTEGER        NOT NULL
                                                           PRIMARY KEY AUTOINCREMENT,
                        Number              INT            NOT NULL,
                        OpeningDateTime     DATETIMEOFFSET,
                        ClosureDateTime     DATETIMEOFFSET,
                        FirstDocumentNumber INT            NOT NULL
                    );

                    INSERT INTO WorkSession (
                            Id,
                            Number,
                            OpeningDateTime,
                            ClosureDateTime,
                            FirstDocumentNumber
                        )
                        SELECT Id,
                               Number,
                               CASE 
                                   WHEN OpeningDateTime = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                                   ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', OpeningDateTime, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                               END as OpeningDateTime,
                               CASE 
                                   WHEN ClosureDateTime = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                                   ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', ClosureDateTime, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                               END as ClosureDateTime,
                               FirstDocumentNumber
                          FROM temp_table;

                    DROP TABLE temp_table;

                    PRAGMA foreign_keys = 1;
                ".Replace("[current offset modificator]", TimeSpanHelper.ToSignedShortTimeString(-offset))
                 .Replace("[current offset]", TimeSpanHelper.ToSignedShortTimeString(offset))
            );
        }
    }
}
