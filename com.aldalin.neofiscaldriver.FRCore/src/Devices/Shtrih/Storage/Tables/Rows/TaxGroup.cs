/*
 * Models one tax group row whose row number comes from a TaxGroupKind, holding a rate and a
 * 40-character name. The rate is stored as an unsigned integer in hundredths of a percent, and
 * Percent converts it in both directions. Kind A starts with a 12.00% rate named for VAT; every
 * other kind starts with zero and an empty name. A change to field 1 or 2 passes base validation
 * first and then a check chosen by field number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class TaxGroup : AbstractTableRow
    {
        public TaxGroupKind Kind { get; }

        public string ShortName
        {
            get { return Kind.ShortName; }
        }

        public decimal Percent
        {
            // Scales by 100 and truncates, so 12.345 is stored as 1234 and reads back as 12.34; a
            // rate of -0.01 or lower makes the decimal-to-uint cast throw OverflowException.
            set { GetUIntField(1).Value = (uint)(value * 100); }
            get { return (GetUIntField(1).Value / 100m); }
        }

        public string Name
        {
            get
            {
                return GetStringField(2).Value;
            }
            set
            {
                GetStringField(2).Value = value;
            }
        }

        public TaxGroup(ITableStorage table, TaxGroupKind kind)
            : base(table, kind.Number)
        {
            Kind = kind;

            if (Kind == TaxGroupKind.A)
            {
                AddFieldDefaults(12.00m, "НДС");
            }
            else
            {
                AddFieldDefaults(0.00m, "");
            }
        }

        private void AddFieldDefaults(decimal percent, string name)
        {
            AddPercentField(percent);
            AddNameField(name);
        }

        private void AddPercentField(decimal defaultValue)
        {
            // Stored in two bytes within 0..9999, so the rate spans 0.00% to 99.99%; the default
            // of 12.00 is passed as 1200.
            AddUIntField(1, "Величина налога", 2, 0, 9999, ToUInt(defaultValue * 100));
        }

        private void AddNameField(string defaultValue)
        {
            AddStringField(2, "Название налога", 40, defaultValue);
        }

        protected internal override void ValidateFieldChange(AbstractTableField source)
        {
            base.ValidateFieldChange(source);

            // The casts rely on field 1 being the uint rate and field 2 the string name, as
            // registered above; any other field number gets only the base check.
            switch (source.Number)
            {
                case 1:
                    ValidatePercentFieldChange((UIntTableField)source);
                    break;
                case 2:
                    ValidateNameFieldChange((StringTableField)source);
                    break;
            }
        }

        private void ValidatePercentFieldChange(UIntTableField source)
        {
        }

        private void ValidateNameFieldChange(StringTableField source)
        {
        }
    }
}
