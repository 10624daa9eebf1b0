/*
 * Rebuilds KKMInfo so that ModeChangedDateTime becomes text carrying an offset, while the other 16
 * columns pass through temp_table unchanged. Every stored time is shifted by the negated offset
 * this machine has when Apply runs and is then tagged with that offset. The SQL sets foreign_keys
 * to 0 before the rebuild and back to 1 after it.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(14, "Изменение структуры таблицы KKMInfo - преобразование datetime в datetimeoffset")]
    public class UPDATE_0014_AlterKKMInfoTable : CommonDbUpdate
    {
        protected override void Apply()
        {
            // Taken once so the shift and the tag use the same offset.
            TimeSpan currentTimeZoneTimeSpan = DateTimeOffset.Now.Offset;

            // Both sides of the INSERT list the 17 columns in the same order, so each value lands
            // in the column of that name. DEFAULT clauses play no part because every column is
            // supplied. At +06:00, a stored 12:00:00 becomes 06:00:00.000, '0000' brings the
            // fraction to seven digits, and '@' with the offset text is appended. The exact
            // minimum placeholder is written with +00:00 rather than being shifted.
            // ModeChangedDateTime is NOT NULL, so an old NULL, or a text STRFTIME cannot read and
            // turns into NULL, makes the insert fail. '[current offset]' is not a substring of
            // '[current offset modificator]', so the two Replace calls cannot interfere in either
            // order. foreign_keys ends at 1 regardless of its earlier value.
            this.Connection.ExecuteNonQuery(@"
                    PRAGMA foreign_keys = 0;

                    CREATE TABLE temp_table AS SELECT * FROM KKMInfo;

                    DROP TABLE KKMInfo;

                    CREATE TABLE KKMInfo (
                        Id                   INTEGER         NOT NULL
                                                             PRIMARY KEY AUTOINCREMENT,
                        ClientAreaContext    NVARCHAR (50)   NOT NULL,
                        CashDeskCode         NVARCHAR (50)   NOT NULL,
                        TaxPayer             NVARCHAR (255)  NOT NULL,
                        SerialNumber         NVARCHAR (255)  NOT NULL,
                        SerialNumberType     NVARCHAR (20)   NOT NULL
                                                             DEFAULT 'STRING',
                        RNM                  NVARCHAR (255)  NOT NULL,
                        BIN                  NVARCHAR (255)  NOT NULL,
                        Mode                 NVARCHAR (255)  NOT NULL,
                        ModeChangedDateTime  DATETIMEOFFSET  NOT NULL,
                        IsInitialized        BOOL            NOT NULL,
                        AllowedOfflinePeriod INT             NOT NULL,
                        OFDUrl               NVARCHAR (2000) NOT NULL,
                        HardwareFootprint    NVARCHAR (255)  NOT NULL,
                        Address              NVARCHAR (255)  NOT NULL
                                                             DEFAULT '',
                        ShortAddress         NVARCHAR (255)  NOT NULL
                                                             DEFAULT '',
                        OFDType              NVARCHAR (20)   NOT NULL
                                                             DEFAULT 'KTC'
                    );

                    INSERT INTO KKMInfo (
                        Id,
                        ClientAreaContext,
                        CashDeskCode,
                        TaxPayer,
                        SerialNumber,
                        SerialNumberType,
                        RNM,
                        BIN,
                        Mode,
                        ModeChangedDateTime,
                        IsInitialized,
                        AllowedOfflinePeriod,
                        OFDUrl,
                        HardwareFootprint,
                        Address,
                        ShortAddress,
                        OFDType
                    )
                    SELECT Id,
                           ClientAreaContext,
                           CashDeskCode,
                           TaxPayer,
                           SerialNumber,
                           SerialNumberType,
                           RNM,
                           BIN,
                           Mode,
                           CASE 
                               WHEN ModeChangedDateTime = '0001-01-01 00:00:00' THEN '0001-01-01 00:00:00.0000000@+00:00' 
                               ELSE (STRFTIME('%Y-%m-%d %H:%M:%f', ModeChangedDateTime, '[current offset modificator]') || '0000' || '@' || '[current offset]') 
                           END as ModeChangedDateTime,
                           IsInitialized,
                           AllowedOfflinePeriod,
                           OFDUrl,
                           HardwareFootprint,
                           Address,
                           ShortAddress,
                           OFDType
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
