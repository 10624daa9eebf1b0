/*
 * Base for report commands that need the administrator's password. It only adds the success reply,
 * which carries the zero error code and the handler's User number. Every report subclass answers
 * this way unless it overrides ReturnSuccessMessage.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports.Base
{
    /// <summary>
    /// Обработчик команды снятия отчета (пароль администратора)
    /// </summary>
    public abstract class AbstractReportMessageHandler : PasswordRequiredMessageHandler<Administrator>
    {
        protected AbstractReportMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, User.Number);
        }
    }
}
