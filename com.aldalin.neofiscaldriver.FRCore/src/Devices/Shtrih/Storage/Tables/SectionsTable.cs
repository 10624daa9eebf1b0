/*
 * Table 7, filled in the constructor with sixteen Section rows keyed 1 to 16. No indexer is added
 * here, so rows are reached through Rows or the base class.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class SectionsTable : AbstractTable<Section>
    {
        public override byte Number
        {
            get { return 7; }
        }

        public SectionsTable()
            : base("Наименование отделов")
        {
            for(byte i = 1; i <= 16; i++)
                Rows.Add(i, new Section(this, i));
        }
    }
}
