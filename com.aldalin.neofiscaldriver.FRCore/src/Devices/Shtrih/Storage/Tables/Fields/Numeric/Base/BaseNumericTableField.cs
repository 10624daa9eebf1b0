/*
 * A base class for unsigned integer table fields. It keeps the allowed range and converts between
 * a field's raw bytes and ValueContainer, using a width of Size bytes in both directions.
 * Subclasses only add a typed Value over the shared container.
 */
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric.Base
{
    public abstract class BaseNumericTableField : AbstractTableField
    {
        public uint MaxValue { get; private set; }

        public uint MinValue { get; private set; }

        protected BaseNumericTableField(AbstractTableRow row, byte number, string name, byte size,
            uint minValue, uint maxValue, object defaultValue, string code)
            : base(row, number, name, size, defaultValue, code)
        {
            // The constructor only stores these limits. Nothing in this class checks a written or
            // decoded value against them.
            MinValue = minValue;
            MaxValue = maxValue;
        }

        protected override void WriteValueInternal(byte[] value)
        {
            // The container holds the wide decoded number here, not a byte or uint. Typed getters
            // in subclasses convert it on each read.
            ValueContainer = new ByteArrayReader(value).ReadUInt64(Size);
        }

        protected override byte[] ReadValueInternal()
        {
            // Convert.ToUInt64 accepts whichever numeric type the container holds: a byte or uint
            // from a subclass setter, or the decoded value from a device read. The writer then
            // emits it in Size bytes.
            return new ByteArrayWriter().WriteUInteger(System.Convert.ToUInt64(ValueContainer), Size).ToArray();
        }
    }
}
