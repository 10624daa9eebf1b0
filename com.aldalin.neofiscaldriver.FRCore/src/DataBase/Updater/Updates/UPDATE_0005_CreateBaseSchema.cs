/*
 * Update number 5 creates the tables of a new local store in one script: device info, execution
 * context, money and operational registers, counters, operations with their payments, the sync
 * queue and work sessions. Before running, it refuses to go on when KKMInfo already has an Id
 * column, that is, when the tables exist although DbUpdate has no record of them. DbUpdater runs
 * it inside a transaction and records number 5 afterwards, so once it succeeds it does not run
 * again against the same store.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    /// <summary>
    /// Структура нового локального хранилища данных в том виде, который ожидают обновления 6 и далее
    /// </summary>
    [DbUpdateInfo(5, "Создание базовой структуры локального хранилища данных")]
    public class UPDATE_0005_CreateBaseSchema : CommonDbUpdate
    {
        /// <summary>
        /// PreApply runs before Apply inside the updater's transaction; throwing here stops
        /// DbUpdater before any table is created and before number 5 is recorded.
        /// </summary>
        protected override void PreApply()
        {
            // The CREATE TABLE statements below have no IF NOT EXISTS and would fail on an
            // existing table; this check fails first, with a message that names the cause.
            if (Connection.IsColumnExists("KKMInfo", "Id"))
            {
                throw new Exception("Таблица KKMInfo уже существует, но номер примененного обновления не известен");
            }
        }

        /// <summary>
        /// The whole script goes through one ExecuteNonQuery call; an error part way through is
        /// undone by the enclosing transaction.
        /// </summary>
        protected override void Apply()
        {
            // Defaults let inserts omit SerialNumberType, Address and ShortAddress, while
            // CurrencyCode and the ExecutionContext columns may be null. OperationPayment rows go
            // with their Operation through ON DELETE CASCADE, which SQLite enforces only when
            // foreign keys are enabled on the connection. Counter is indexed on Type and Name
            // together. Each recursive CTE starts at 0 and adds one while Number is below 255,
            // giving 256 rows, 0 through 255, with Value 0 in each register table.
            Connection.ExecuteNonQuery(@"
                    CREATE TABLE KKMInfo (
                        Id                      INTEGER         NOT NULL
                                                                PRIMARY KEY AUTOINCREMENT,
                        ClientAreaContext       NVARCHAR (50)   NOT NULL,
                        CashDeskCode            NVARCHAR (50)   NOT NULL,
                        TaxPayer                NVARCHAR (255)  NOT NULL,
                        SerialNumber            NVARCHAR (255)  NOT NULL,
                        SerialNumberType        NVARCHAR (20)   NOT NULL DEFAULT 'STRING',
                        RNM                     NVARCHAR (255)  NOT NULL,
                        BIN                     NVARCHAR (255)  NOT NULL,
                        Mode                    NVARCHAR (255)  NOT NULL,
                        ModeChangedDateTime     DATETIME        NOT NULL,
                        IsInitialized           BOOL            NOT NULL,
                        AllowedOfflinePeriod    INT             NOT NULL,
                        OFDUrl                  NVARCHAR (2000) NOT NULL,
                        HardwareFootprint       NVARCHAR (255)  NOT NULL,
                        Address                 NVARCHAR (255)  NOT NULL DEFAULT '',
                        ShortAddress            NVARCHAR (255)  NOT NULL DEFAULT '',
                        CurrencyCode            NVARCHAR (3)
                    );

                    CREATE TABLE ExecutionContext (
                        Id          INTEGER         NOT NULL
                                                    PRIMARY KEY AUTOINCREMENT,
                        Type        NVARCHAR (50),
                        Data        TEXT,
                        Request     TEXT,
                        Response    TEXT
                    );

                    CREATE TABLE MoneyRegister (
                        Id       INTEGER         NOT NULL
                                                 PRIMARY KEY AUTOINCREMENT,
                        Number   SMALLINT        NOT NULL,
                        Value    DECIMAL (18, 2) NOT NULL
                    );

                    CREATE TABLE OperationalRegister (
                        Id       INTEGER    NOT NULL
                                            PRIMARY KEY AUTOINCREMENT,
                        Number   SMALLINT   NOT NULL,
                        Value    SMALLINT   NOT NULL
                    );

                    CREATE TABLE Counter (
                        Id              INTEGER         NOT NULL
                                                        PRIMARY KEY AUTOINCREMENT,
                        Type            NVARCHAR (50)   NOT NULL,
                        Name            NVARCHAR (50)   NOT NULL,
                        IntegerValue    INT,
                        DecimalValue    DECIMAL (18, 2),
                        DateTimeValue   DATETIME
                    );

                    CREATE INDEX IX_Counter_Type_Name ON Counter (Type, Name);

                    CREATE TABLE Operation (
                        Id                  INTEGER         NOT NULL
                                                            PRIMARY KEY AUTOINCREMENT,
                        DateTime            DATETIME        NOT NULL,
                        DocumentNumber      INT             NOT NULL,
                        NumberInWorkSession INT             NOT NULL,
                        OFDDocumentNumber   NVARCHAR (255),
                        Amount              DECIMAL (18, 4) NOT NULL,
                        Type                NVARCHAR (255)  NOT NULL
                    );

                    CREATE TABLE OperationPayment (
                        Id          INTEGER         NOT NULL
                                                    PRIMARY KEY AUTOINCREMENT,
                        OperationId INTEGER         NOT NULL
                                                    REFERENCES Operation (Id) ON DELETE CASCADE,
                        Type        NVARCHAR (255)  NOT NULL,
                        Sum         DECIMAL (18, 4) NOT NULL
                    );

                    CREATE TABLE SyncQueueItem (
                        Id               INTEGER        NOT NULL
                                                        PRIMARY KEY AUTOINCREMENT,
                        Type             NVARCHAR (50)  NOT NULL,
                        SignedXml        TEXT           NOT NULL,
                        CreationDateTime DATETIME       NOT NULL,
                        DocumentNumber   NVARCHAR (255)
                    );

                    CREATE TABLE WorkSession (
                        Id                  INTEGER     NOT NULL
                                                        PRIMARY KEY AUTOINCREMENT,
                        Number              INT         NOT NULL,
                        OpeningDateTime     DATETIME,
                        ClosureDateTime     DATETIME,
                        FirstDocumentNumber INT         NOT NULL
                    );

                    -- регистры 0..255: регистры 256..511 добавляют обновления 10 и 11
                    WITH RECURSIVE Numbers (Number) AS (SELECT 0 UNION ALL SELECT Number + 1 FROM Numbers WHERE Number < 255)
                    INSERT INTO MoneyRegister (Number, Value) SELECT Number, 0 FROM Numbers;

                    WITH RECURSIVE Numbers (Number) AS (SELECT 0 UNION ALL SELECT Number + 1 FROM Numbers WHERE Number < 255)
                    INSERT INTO OperationalRegister (Number, Value) SELECT Number, 0 FROM Numbers;
                ");
        }
    }
}
