/*
 * Event arguments reporting that a work session was opened or closed. They carry an immutable
 * WorkSessionState set once in the constructor.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Смена открыта или закрыта
    /// </summary>
    public class WorkSessionStateChangedEventArgs : BaseStateChangedEventArgs, IHasWorkSessionState
    {
        public WorkSessionState WorkSession { get; private set; }

        public WorkSessionStateChangedEventArgs(WorkSessionState workSession)
        {
            WorkSession = workSession;
        }
    }
}
