/*
 * Table 3 with twenty TransferTime rows keyed 1 to 20. All of them are created in the constructor,
 * before anything reads the table.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class TransferTimesTable : AbstractTable<TransferTime>
    {
        public override byte Number
        {
            get { return 3; }
        }

        public TransferTimesTable()
            : base("Таблица перевода времени")
        {
            for(byte i = 1; i <= 20; i++)
                Rows.Add(i, new TransferTime(this, i));
        }
    }
}
