/*
 * Refuses to run during an open work session, rebuilds MoneyRegister with Id, Number and a
 * DECIMAL(18,4) Value, then adds registers 256 to 511 at zero. PreApply checks WorkSession, Apply
 * copies the rows through temp_table and keeps their Ids, and PostApply inserts the new rows in
 * one statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(10, "Изменение структуры таблицы MoneyRegister")]
    public class UPDATE_0010_AlterMoneyRegisterTable : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // The expression is 1 for a row that has an opening time and no closure time, and 0
            // once both are set, so only an unclosed session becomes true and throws.
            bool isActiveWorkSession = Convert.ToBoolean(this.Connection.ExecuteScalar(
                "SELECT OpeningDateTime IS NOT NULL AND ClosureDateTime IS NULL FROM WorkSession"));

            if (isActiveWorkSession)
            {
                throw new Exception("Не возможно произвести обновление структуры локального хранилища данных в открытой смене - закройте смену и повторите операцию");
            }
        }

        protected override void Apply()
        {
            // Only Id, Number and Value are copied, so any other old column is dropped with
            // temp_table. Copying Id explicitly keeps the existing numbers, and AUTOINCREMENT then
            // numbers later rows above the largest copied Id.
            this.Connection.ExecuteNonQuery(
                @"
                    CREATE TABLE temp_table AS SELECT * FROM MoneyRegister;

                    DROP TABLE MoneyRegister;

                    CREATE TABLE MoneyRegister (
                        Id       INTEGER         NOT NULL 
                                                 PRIMARY KEY AUTOINCREMENT,
                        Number   SMALLINT        NOT NULL,
                        Value    DECIMAL(18,4)   NOT NULL
                    );

                    INSERT INTO 
                        MoneyRegister (Id, Number, Value)
                    SELECT 
                        Id, Number, Value
                    FROM 
                        temp_table;

                    DROP TABLE temp_table;
                ");
        }

        protected override void PostApply()
        {
            List<MoneyRegister> registers = new List<MoneyRegister>();

            // The ushort counter covers 256 through 511, so 256 registers are made.
            for (ushort number = 256; number < 512; number++)
            {
                registers.Add(new MoneyRegister
                {
                    Number = number,
                    Value = decimal.Zero
                });
            }

            // Id is left out so SQLite assigns it. Each register is formatted as a (Number, Value)
            // pair, and the pairs are joined with a comma and newline into one VALUES list. Number
            // has no unique constraint, so rows that already carry these numbers do not stop the
            // insert.
            this.Connection.ExecuteNonQuery(@"
                    INSERT INTO 
                        MoneyRegister (Number, Value)
                    VALUES 
                " + registers
                        .Select(x => "({0}, {1})".FillWith(x.Number, x.Value))
                        .ToString(x => x, ", " + Environment.NewLine)
            );
        }
    }
}
