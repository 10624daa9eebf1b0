using System;
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data
{
    /// <summary>
    /// Сохраняемое содержимое таблиц ФР для типа эмулятора
    /// </summary>
    [Serializable]
    public class TablesData
    {
        public string EmulatorType { get; set; }

        public List<Table> Tables { get; set; }

        public TablesData()
        {
            Tables = new List<Table>();
        }
    }
}
