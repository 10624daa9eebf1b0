/*
 * Models device table 9 as seventeen BillFormat rows. The constructor creates all of them up front
 * under keys 1 to 17, and each row receives the same number as its key.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class BillFormatsTable : AbstractTable<BillFormat>
    {
        public override byte Number
        {
            get { return 9; }
        }

        public BillFormatsTable()
            : base("Таблица формата чека")
        {
            for(byte i = 1; i <= 17; i++)
                Rows.Add(i, new BillFormat(this, i));
        }
    }
}
