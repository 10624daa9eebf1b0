using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
    /// <summary>
    /// Налоговая группа (строка таблицы налогов) с величиной и названием налога на момент операции
    /// </summary>
    public class TaxGroupData
    {
        public TaxGroupKind Kind { get; set; }

        public decimal Percent { get; set; }

        public string Name { get; set; }

        public TaxGroupData()
        {
        }

        public TaxGroupData(TaxGroup source)
        {
            Kind = source.Kind;
            Percent = source.Percent;
            Name = source.Name;
        }

        // одна и та же группа, взятая из таблицы для разных позиций, - один ключ группировки
        public override bool Equals(object obj)
        {
            return obj is TaxGroupData other && other.Kind == Kind && other.Percent == Percent;
        }

        public override int GetHashCode()
        {
            return (Kind?.GetHashCode() ?? 0) ^ Percent.GetHashCode();
        }
    }
}
