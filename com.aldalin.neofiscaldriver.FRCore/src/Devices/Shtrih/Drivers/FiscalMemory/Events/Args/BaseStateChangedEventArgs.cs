using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Аргументы события изменения состояния фискальной памяти (IHasKKMState / IHasWorkSessionState)
    /// </summary>
    public abstract class BaseStateChangedEventArgs : EventArgs
    {
    }
}
