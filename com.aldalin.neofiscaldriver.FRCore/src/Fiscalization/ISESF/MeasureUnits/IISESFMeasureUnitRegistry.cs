/*
 * Read-only lookup of ISESFMeasureUnit values by string code through an indexer.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits
{
    public interface IISESFMeasureUnitRegistry
    {
        ISESFMeasureUnit this[string code] { get; }
    }
}
