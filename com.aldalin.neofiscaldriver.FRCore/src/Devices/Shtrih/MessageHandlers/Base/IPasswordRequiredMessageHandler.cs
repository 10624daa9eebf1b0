using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base
{
    /// <summary>
    /// Contract for message handlers that expose an AbstractUser through User; the type name ties
    /// them to messages requiring a password.
    /// </summary>
    public interface IPasswordRequiredMessageHandler
    {
        AbstractUser User { get; }
    }
}
