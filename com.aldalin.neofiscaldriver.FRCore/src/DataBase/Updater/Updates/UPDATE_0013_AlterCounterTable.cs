/*
 * Rebuilds Counter so that DateTimeValue holds text with an offset, stamping each stored time with
 * this machine's offset at the moment Apply runs. The two placeholders in the SQL template are
 * replaced with the negated and the plain offset, and foreign_keys is switched to 0 before the
 * rebuild. The Type/Name index is created again because dropping the table removed it.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(13, "Изменение структуры таблицы Counter - преобразование datetime в datetimeoffset")]
    public class UPDATE_0013_AlterCounterTable : CommonDbUpdate
    {
        protected override void Apply()
        {
            // Read once so both replacements agree; every old value is treated as written in the
            // current zone.
            TimeSpan currentTimeZoneTimeSpan = DateTimeOffset.Now.Offset;

            // For a stored 12:00:00 at offset +06:00, the negated offset moves it to 06:00:00.000,
            // '0000' pads the three %f fraction digits to seven, and '@' plus the offset text
            // follows. The exact minimum placeholder is written with +00:00 instead of being
            // shifted. A NULL DateTimeValue falls to ELSE, where STRFTIME and || give NULL, so it
            // stays NULL. foreign_keys is set to 1 at the end, whatever it was before.
            this.Connection.ExecuteNonQuery(@"
                    PRAGMA foreign_keys = 0;

                    CREATE TABLE temp_table AS SELECT * FROM Counter;

                    DROP TABLE Counter;

                    CREATE TABLE Counter 
                    (
                        Id              INTEGER            NOT NULL
                                                           PRIMARY KEY AUTOINCREMENT,
                        Type            NVARCHAR (50)      NOT NULL,
                        Name            NVARCHAR (50)      NOT NULL,
                        IntegerValue    INT,               
                        DecimalValue    DECIMAL (18, 2),   
                        DateTimeValue   DATETIMEOFFSET     
                    );

                    INSERT INTO Counter 
                    (
                        Id,
                        Type,
                        Name,
                        IntegerValue,
                        DecimalValue,
                        DateTimeValue
                    )
                    SELECT Id,
                           Type,
                           Name,
                           IntegerValue,
                           DecimalValue,
                           CASE 
                               WHEN DateTimeValue = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                               ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', DateTimeValue, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                           END as DateTimeValue
                      FROM temp_table;

                    DROP TABLE temp_table;

                    CREATE INDEX IX_Counter_Type_Name ON Counter 
                    (
                        Type, Name
                    );

                    PRAGMA foreign_keys = 1;
                "
                    .Replace("[current offset modificator]", TimeSpanHelper.ToSignedShortTimeString(currentTimeZoneTimeSpan.Negate()))
                    .Replace("[current offset]", TimeSpanHelper.ToSignedShortTimeString(currentTimeZoneTimeSpan))
            );
        }
    }
}
