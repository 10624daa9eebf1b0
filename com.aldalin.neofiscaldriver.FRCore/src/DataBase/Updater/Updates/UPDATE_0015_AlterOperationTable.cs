/*
 * Rebuilds Operation so that its DateTime column holds text with an offset. Rows go through
 * temp_table into a seven-column table, and DateTime is shifted by the negated current offset and
 * tagged with that offset. The SQL sets foreign_keys to 0 for the rebuild.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(15, "Изменение структуры таблицы Operation - преобразование datetime в datetimeoffset")]
    public class UPDATE_0015_AlterOperationTable : CommonDbUpdate
    {
        protected override void Apply()
        {
            // A single reading of the local offset feeds both placeholders, and every row is read
            // as local time in that zone.
            TimeSpan currentTimeZoneTimeSpan = DateTimeOffset.Now.Offset;

            // At offset +06:00, 12:00:00 is moved to 06:00:00.000 and padded with '0000' to seven
            // fractional digits, and then '@' and the offset text follow. The exact minimum
            // placeholder is written with +00:00 instead. DateTime is NOT NULL, so an old NULL, or
            // a value STRFTIME cannot parse and turns into NULL, fails the insert. The other six
            // columns are copied by name in matching order, and OFDDocumentNumber stays nullable.
            // foreign_keys ends at 1 whatever it was before.
            this.Connection.ExecuteNonQuery(@"
                    PRAGMA foreign_keys = 0;

                    CREATE TABLE temp_table AS SELECT * FROM Operation;

                    DROP TABLE Operation;

                    CREATE TABLE Operation (
                        Id                  INTEGER         NOT NULL
                                                            PRIMARY KEY AUTOINCREMENT,
                        DateTime            DATETIMEOFFSET  NOT NULL,
                        DocumentNumber      INT             NOT NULL,
                        NumberInWorkSession INT             NOT NULL,
                        OFDDocumentNumber   NVARCHAR (255),
                        Amount              DECIMAL (18, 4) NOT NULL,
                        Type                NVARCHAR (255)  NOT NULL
                    );

                    INSERT INTO Operation (
                          Id,
                          DateTime,
                          DocumentNumber,
                          NumberInWorkSession,
                          OFDDocumentNumber,
                          Amount,
                          Type
                      )
                      SELECT Id,
                             CASE 
                                 WHEN DateTime = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                                 ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', DateTime, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                             END as DateTime,
                             DocumentNumber,
                             NumberInWorkSession,
                             OFDDocumentNumber,
                             Amount,
                             Type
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
