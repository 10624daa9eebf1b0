/*
 * Holds a measure unit's code, name and Kazakh name as settable strings.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits
{
    public class ISESFMeasureUnit
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string KazakhName { get; set; }
    }
}
