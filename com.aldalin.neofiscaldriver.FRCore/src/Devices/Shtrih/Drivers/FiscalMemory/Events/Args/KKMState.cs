/*
 * An immutable wrapper around a KKM mode for state-change event arguments. ToString delegates to
 * the mode's own ToString.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Состояние ККМ в аргументах события изменения состояния
    /// </summary>
    public class KKMState
    {
        public Mode Mode { get; private set; }

        public KKMState(Mode mode)
        {
            Mode = mode;
        }

        public override string ToString()
        {
            return Mode.ToString();
        }
    }
}
