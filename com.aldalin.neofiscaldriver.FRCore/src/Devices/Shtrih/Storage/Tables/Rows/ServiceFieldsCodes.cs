/*
 * Collects string codes for service fields: the distances to the knife and to the comb and the
 * lower and upper voltage thresholds, each value equal to its name.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class ServiceFieldsCodes
    {
        public const string DistanceToKnife = "DistanceToKnife";
        public const string DistanceToComb = "DistanceToComb";
        public const string LowerVoltageThreshold = "LowerVoltageThreshold";
        public const string UpperVoltageThreshold = "UpperVoltageThreshold";
    }
}
