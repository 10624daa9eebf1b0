/*
 * Holds an immutable work-session number and open flag, carried by state-change events.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Состояние смены в аргументах события изменения состояния
    /// </summary>
    public class WorkSessionState
    {
        public int Number { get; private set; }

        public bool IsOpen { get; private set; }

        public WorkSessionState(int number, bool isOpen)
        {
            Number = number;
            IsOpen = isOpen;
        }

        public override string ToString()
        {
            // For example, number 5 gives "№5 открыта" when open and "№5 закрыта" when closed.
            return "№" + Number + (IsOpen ? " открыта" : " закрыта");
        }
    }
}
