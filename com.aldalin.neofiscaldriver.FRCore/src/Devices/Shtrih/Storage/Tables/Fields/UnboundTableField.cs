/*
 * A field with number 0 and size 0 that keeps a default value and a code but has no byte form.
 * Both conversion hooks throw NotSupportedException, so any attempt to read or write it as device
 * bytes fails.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields
{
    public class UnboundTableField : AbstractTableField
    {
        public UnboundTableField(AbstractTableRow row, string name, object defaultValue, string code)
            : base(row, 0, name, 0, defaultValue, code)
        {
        }

        protected override void WriteValueInternal(byte[] value)
        {
            throw new NotSupportedException();
        }

        protected override byte[] ReadValueInternal()
        {
            throw new NotSupportedException();
        }
    }
}
