/*
 * A numeric field whose Value is seen as a byte. It is stored in the shared ValueContainer and
 * encoded through the base class's Size-byte conversion.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric
{
    public class ByteTableField : BaseNumericTableField
    {
        public byte Value
        {
            // Convert.ToByte throws OverflowException when the container holds more than 255. That
            // can happen if a field wider than one byte decoded a value such as 300.
            get { return Convert.ToByte(ValueContainer); }
            set { ValueContainer = value; }
        }

        public ByteTableField(AbstractTableRow row, byte number, string name, byte size,
            uint minValue, uint maxValue, byte defaultValue, string code)
            : base(row, number, name, size, minValue, maxValue, defaultValue, code)
        {
        }
    }
}
