/*
 * Table 8 with a single FontSetting row. The byte indexer treats its argument as a field number
 * within row 1 and reads or writes that field as a byte.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class FontSettingsTable : AbstractTable<FontSetting>
    {
        public byte this[byte number]
        {
            // The explicit cast throws InvalidCastException if the field under that number is not
            // a ByteTableField.
            get { return ((ByteTableField)Rows[1][number]).Value; }
            set { ((ByteTableField)Rows[1][number]).Value = value; }
        }

        public override byte Number
        {
            get { return 8; }
        }

        public FontSettingsTable()
            : base("Настройка шрифтов")
        {
            for(byte i = 1; i <= 1; i++)
                Rows.Add(i, new FontSetting(this, i));
        }
    }
}
