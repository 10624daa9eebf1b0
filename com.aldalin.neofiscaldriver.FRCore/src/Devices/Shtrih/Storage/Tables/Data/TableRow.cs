/*
 * A serializable row snapshot: a ushort row number and its fields. The Fields list starts empty,
 * so callers can append without creating it.
 */
using System;
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data
{
    [Serializable]
    public class TableRow
    {
        public ushort Number { get; set; }

        public List<TableField> Fields { get; set; }

        public TableRow()
        {
            Fields = new List<TableField>();
        }
    }
}
