/*
 * Delegate for state-change notifications; it receives a BaseStateChangedEventArgs and returns
 * nothing.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events
{
    public delegate void StateChangedEventHandler(BaseStateChangedEventArgs e);
}
