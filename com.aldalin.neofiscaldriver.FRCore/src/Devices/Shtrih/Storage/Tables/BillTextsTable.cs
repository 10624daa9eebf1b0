/*
 * Exposes device table 4 as nine BillText rows keyed 1 to 9, built in the constructor. A byte
 * indexer reads or replaces rows directly in Rows.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class BillTextsTable : AbstractTable<BillText>
    {
        /// <summary>
        /// The setter swaps the whole row object stored under that key; it does not copy values
        /// into the existing row.
        /// </summary>
        public BillText this[byte number]
        {
            get { return Rows[number]; }
            set { Rows[number] = value; }
        }

        public override byte Number
        {
            get { return 4; }
        }

        public BillTextsTable()
            : base("Текст в чеке")
        {
            for(byte i = 1; i <= 9; i++)
                Rows.Add(i, new BillText(this, i));
        }
    }
}
