using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket
{
    /// <summary>
    /// Налоговая группа, зафиксированная в операции: вид, ставка и наименование на момент операции, сумма налога (если задана кассой).
    /// Группы равны, если совпадают вид и ставка.
    /// </summary>
    public class TaxGroupData
    {
        public TaxGroupKind Kind { get; set; }

        public decimal Percent { get; set; }

        public string Name { get; set; }

        public decimal? Sum { get; set; }

        public TaxGroupData()
        {
        }

        public TaxGroupData(TaxGroup source)
            : this(source, null)
        {
        }

        public TaxGroupData(TaxGroup source, decimal? sum)
        {
            Kind = source.Kind;
            Percent = source.Percent;
            Name = source.Name;
            Sum = sum;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TaxGroupData;
            return other != null && Kind == other.Kind && Percent == other.Percent;
        }

        public override int GetHashCode()
        {
            return (Kind == null ? 0 : Kind.GetHashCode() * 397) ^ Percent.GetHashCode();
        }
    }
}
