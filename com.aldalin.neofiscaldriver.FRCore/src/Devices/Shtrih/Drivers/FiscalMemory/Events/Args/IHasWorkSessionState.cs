/*
 * Exposes a WorkSessionState value for argument types that carry one.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    public interface IHasWorkSessionState
    {
        WorkSessionState WorkSession { get; }
    }
}
