/*
 * A serializable holder for one field's raw bytes, identified by both a numeric field number and a
 * string code.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data
{
    [Serializable]
    public class TableField
    {
        public byte Number { get; set; }

        public byte[] Value { get; set; }

        public string Code { get; set; }
    }
}
