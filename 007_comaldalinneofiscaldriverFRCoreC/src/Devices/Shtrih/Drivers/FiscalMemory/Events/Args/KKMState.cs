namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Состояние ККМ в аргументах события изменения состояния
    /// </summary>
    public class KKMState
    {
    }
}
