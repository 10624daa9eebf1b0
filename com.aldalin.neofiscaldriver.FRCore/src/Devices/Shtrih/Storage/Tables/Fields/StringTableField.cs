/*
 * A text field stored with STRK1048Encoding. Device bytes are decoded to a string and assigned
 * through Value. On the way out, the string is normalized, encoded and cut to Size bytes. Both
 * directions pass through the StringExtensions helpers, so text from callers and text from the
 * device are shaped the same way.
 */
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;
using StringExtensions = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions.StringExtensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields
{
    public class StringTableField : AbstractTableField
    {
        protected Encoding Encoding { get; set; }

        public string Value
        {
            get { return StringExtensions.NormalizeToText((string)ValueContainer); }
            // NormalizeToBytes receives Size, so the stored string is normalized against the field
            // width at assignment time, before any encoding.
            set { ValueContainer = StringExtensions.NormalizeToBytes(value, Size); }
        }

        public StringTableField(AbstractTableRow row, byte number, string name,
            byte size, string defaultValue, string code)
            : base(row, number, name, size, defaultValue, code)
        {
            // The encoding is set per instance, and its setter is protected, so a subclass can
            // replace it after this constructor runs.
            Encoding = new STRK1048Encoding();
        }

        protected override void WriteValueInternal(byte[] value)
        {
            // This goes through the Value setter, so decoded device text gets the same Size
            // normalization as text set by callers.
            Value = Encoding.GetString(value);
        }

        protected override byte[] ReadValueInternal()
        {
            // Take(Size) only truncates. The result never exceeds Size bytes, even if the encoder
            // emits more than one byte per character.
            return StringExtensions.NormalizeToBytes(Value, Size).GetBytes(Encoding).Take(Size).ToArray();
        }
    }
}
