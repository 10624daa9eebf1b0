using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base
{
    /// <summary>
    /// Contract for a routine performed on a given AbstractMessageHandler.
    /// </summary>
    public interface ISubroutine
    {
        void Perform(AbstractMessageHandler message);
    }
}
