/*
 * Rebuilds the SQLite table KKMInfo through a copy: its rows go into temp_table, the table is
 * dropped and recreated with 17 columns, the rows are copied back and temp_table is dropped. Any
 * old column that the final SELECT does not name is lost together with temp_table.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(8, "Удаление столбца CurrencyCode из таблицы KKMInfo")]
    public class UPDATE_0008_KKMInfoDropCurrencyCodeColumn : CommonDbUpdate
    {
        /// <summary>
        /// Sends all statements as one string, so they run in the written order; the copy into
        /// temp_table has to come before DROP TABLE or the rows would be gone.
        /// </summary>
        protected override void Apply()
        { 
            // The INSERT has no column list, so the SELECT must name all 17 columns in exactly the
            // CREATE TABLE order, and a mismatch puts values into the wrong columns. The DEFAULT
            // clauses play no part here because every column is supplied, so an old NULL in any
            // NOT NULL column makes the insert fail. temp_table must be dropped at the end because
            // the other updates create a table with that same name, and CREATE TABLE fails while
            // one exists.
            this.Connection.ExecuteNonQuery(
                @"
                    CREATE TABLE temp_table AS SELECT * FROM KKMInfo;

                    DROP TABLE KKMInfo;

                    CREATE TABLE KKMInfo (
                        Id                      INTEGER         NOT NULL
                                                                PRIMARY KEY AUTOINCREMENT,
                        ClientAreaContext       NVARCHAR (50)   NOT NULL,
                        CashDeskCode            NVARCHAR (50)   NOT NULL,
                        TaxPayer                NVARCHAR (255)  NOT NULL,
                        SerialNumber            NVARCHAR (255)  NOT NULL,
                        SerialNumberType        NVARCHAR (20)   NOT NULL DEFAULT 'STRING',
                        RNM                     NVARCHAR(255)   NOT NULL, 
                        BIN                     NVARCHAR(255)   NOT NULL, 
                        Mode                    NVARCHAR(255)   NOT NULL, 
                        ModeChangedDateTime     DATETIME        NOT NULL, 
                        IsInitialized           BOOL            NOT NULL, 
                        AllowedOfflinePeriod    INT             NOT NULL, 
                        OFDUrl                  NVARCHAR(2000)  NOT NULL, 
                        HardwareFootprint       NVARCHAR(255)   NOT NULL, 
                        Address                 NVARCHAR(255)   NOT NULL DEFAULT '', 
                        ShortAddress            NVARCHAR(255)   NOT NULL DEFAULT '', 
                        OFDType                 NVARCHAR(20)    NOT NULL DEFAULT 'KTC'
                    );

                    INSERT INTO KKMInfo
                        SELECT Id,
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
                        FROM temp_table;

                    DROP TABLE temp_table;
                ");
        }
    }
}
