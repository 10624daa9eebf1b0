/*
 * Follows the same three steps for OperationalRegister. PreApply throws while a work session is
 * open, Apply recreates the table with Id, Number and an INT Value and copies the rows back
 * through temp_table, and PostApply inserts registers 256 through 511 with value 0.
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
    [DbUpdateInfo(11, "Изменение структуры таблицы OperationalRegister")]
    public class UPDATE_0011_AlterOperationalRegisterTable : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // Yields 1, and so true, for a row with OpeningDateTime set and ClosureDateTime NULL;
            // a closed session yields 0 and passes.
            bool isActiveWorkSession = Convert.ToBoolean(this.Connection.ExecuteScalar(
                "SELECT OpeningDateTime IS NOT NULL AND ClosureDateTime IS NULL FROM WorkSession"));

            if (isActiveWorkSession)
            {
                throw new Exception("Не возможно произвести обновление структуры локального хранилища данных в открытой смене - закройте смену и повторите операцию");
            }
        }

        protected override void Apply()
        {
            // The explicit column lists copy only Id, Number and Value, in matching order. Other
            // old columns vanish with temp_table, and copied Ids keep their values, so later
            // inserts are numbered above them.
            this.Connection.ExecuteNonQuery(
                @"
                    CREATE TABLE temp_table AS SELECT * FROM OperationalRegister;

                    DROP TABLE OperationalRegister;

                    CREATE TABLE OperationalRegister (
                        Id       INTEGER    NOT NULL 
                                            PRIMARY KEY AUTOINCREMENT,
                        Number   SMALLINT   NOT NULL,
                        Value    INT        NOT NULL
                    );

                    INSERT INTO 
                        OperationalRegister (Id, Number, Value)
                    SELECT 
                        Id, Number, Value
                    FROM 
                        temp_table;

                    DROP TABLE temp_table;
                ");
        }

        protected override void PostApply()
        {
            List<OperationalRegister> registers = new List<OperationalRegister>();

            // The loop stops before 512, which gives 256 registers; ushort holds 511 without
            // overflow.
            for (ushort number = 256; number < 512; number++)
            {
                registers.Add(new OperationalRegister
                {
                    Number = number,
                    Value = 0 
                });
            }

            // Builds one INSERT with 256 value pairs joined by a comma and newline, each pairing a
            // Number with 0. Id is left to AUTOINCREMENT, and nothing checks for rows with these
            // numbers already present.
            this.Connection.ExecuteNonQuery(@"
                    INSERT INTO 
                        OperationalRegister (Number, Value)
                    VALUES 
                " + registers
                        .Select(x => "({0}, {1})".FillWith(x.Number, x.Value))
                        .ToString(x => x, ", " + Environment.NewLine)
            );
        }
    }
}
