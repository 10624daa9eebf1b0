/*
 * Table 10 with one Service row. Its string indexer finds a field in row 1 by code and reads or
 * writes it as a byte.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class ServiceTable : AbstractTable<Service>
    {
        public byte this[string code]
        {
            // Casting to ByteTableField means a code that names a non-byte field fails with
            // InvalidCastException.
            get { return ((ByteTableField)Rows[1][code]).Value; }
            set { ((ByteTableField)Rows[1][code]).Value = value; }
        }

        public override byte Number
        {
            get { return 10; }
        }

        public ServiceTable()
            : base("Служебная")
        {
            for(byte i = 1; i <= 1; i++)
                Rows.Add(i, new Service(this, i));
        }
    }
}
