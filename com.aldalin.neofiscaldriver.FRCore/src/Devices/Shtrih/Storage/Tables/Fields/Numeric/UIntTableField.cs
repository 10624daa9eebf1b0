/*
 * A numeric field whose Value is seen as a uint. It shares the base class's byte conversion and
 * range storage.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric
{
    public class UIntTableField : BaseNumericTableField
    {
        public uint Value
        {
            // Convert.ToUInt32 throws OverflowException above 4294967295. Only a field of more
            // than four bytes can decode such a value.
            get { return Convert.ToUInt32(ValueContainer); }
            set { ValueContainer = value; }
        }

        public UIntTableField(AbstractTableRow row, byte number, string name,
            byte size, uint minValue, uint maxValue, uint defaultValue, string code)
            : base(row, number, name, size, minValue, maxValue, defaultValue, code)
        {
        }
    }
}
