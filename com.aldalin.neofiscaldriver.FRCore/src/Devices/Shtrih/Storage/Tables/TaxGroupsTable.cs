/*
 * Table 6 with one TaxGroup row per TaxGroupKind value. Rows are added through AddRow rather than
 * with explicit keys, and the kind indexer maps a kind to its row through the kind's Number and
 * the base indexer.
 */
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class TaxGroupsTable : AbstractTable<TaxGroup>
    {
        /// <summary>
        /// Возвращает строку таблицы, соответствующую указанному типу налоговых групп
        /// </summary>
        public TaxGroup this[TaxGroupKind kind]
        {
            get { return base[kind.Number]; }
        }

        public override byte Number
        {
            get { return 6; }
        }

        public TaxGroupsTable()
            : base("Налоговые ставки")
        {
            // The row count follows TaxGroupKind.Values, so adding a kind adds a row. The kind
            // indexer looks rows up by kind.Number, so it depends on AddRow storing each row under
            // that number.
            TaxGroupKind.Values.Each(x => AddRow(new TaxGroup(this, x)));
        }
    }
}
