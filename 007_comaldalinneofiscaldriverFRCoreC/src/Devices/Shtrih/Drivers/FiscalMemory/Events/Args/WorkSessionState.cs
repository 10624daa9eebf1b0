namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Состояние смены в аргументах события изменения состояния
    /// </summary>
    public class WorkSessionState
    {
    }
}
