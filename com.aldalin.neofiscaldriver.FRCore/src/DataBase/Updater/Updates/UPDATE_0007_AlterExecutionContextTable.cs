/*
 * Schema update 7 rebuilds ExecutionContext with a new SignedRequest column, and refuses to run if
 * that column already exists. Apply copies every row into temp_table, drops and recreates
 * ExecutionContext with the new layout, copies the rows back and then removes temp_table.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    /// <summary>
    /// Добавление информации о запросе 
    /// </summary>
    [DbUpdateInfo(7, "Изменение структуры таблицы ExecutionContext")]
    public class UPDATE_0007_AlterExecutionContextTable : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // A SignedRequest column marks a table that was already rebuilt, and running the copy
            // again would overwrite SignedRequest with the current Request text.
            if (Connection.IsColumnExists("ExecutionContext", "SignedRequest"))
            {
                throw new Exception("Столбец SignedRequest в таблице ExecutionContext уже существует");
            }
        }

        protected override void Apply()
        {
            // Old Request values land in SignedRequest and the new Request column stays NULL. Id
            // is copied explicitly so row keys survive: an old row with Id 5 and Request 'abc'
            // becomes Id 5, SignedRequest 'abc', Request NULL.
            Connection.ExecuteNonQuery(@"
                    CREATE TABLE temp_table AS SELECT * FROM ExecutionContext;

                    DROP TABLE ExecutionContext;

                    CREATE TABLE ExecutionContext (
                        Id            INTEGER       NOT NULL
                                                    PRIMARY KEY AUTOINCREMENT,
                        Type          NVARCHAR (50),
                        Data          TEXT,
                        SignedRequest TEXT,
                        Request       TEXT,
                        Response      TEXT
                    );

                    INSERT INTO ExecutionContext (
                                 Id,
                                 Type,
                                 Data,
                                 SignedRequest,
                                 Response
                             )
                             SELECT Id,
                                    Type,
                                    Data,
                                    Request,
                                    Response
                               FROM temp_table;

                    DROP TABLE temp_table;
                ");
        }
    }
}
