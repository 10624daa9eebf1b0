/*
 * A serializable snapshot of one table: its byte number and a list of TableRow entries. Rows
 * starts as an empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data
{
    [Serializable]
    public class Table
    {
        public byte Number { get; set; }

        public List<TableRow> Rows { get; set; }

        public Table()
        {
            Rows = new List<TableRow>();
        }
    }
}
