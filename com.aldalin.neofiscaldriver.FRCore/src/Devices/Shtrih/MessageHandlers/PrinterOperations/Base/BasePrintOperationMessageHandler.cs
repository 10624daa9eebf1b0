/*
 * Base for print commands: every mode is allowed, and the reply carries the printer's result code
 * and the operator's number. SendCommandInternal wraps the subclass's SendCommand and turns
 * exceptions into result codes instead of letting them leave the handler.
 */
using System;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base
{
    /// <summary>
    /// Обработчик команды печати: команда передается принтеру, код его ответа возвращается кассе
    /// </summary>
    public abstract class BasePrintOperationMessageHandler<T> : PasswordRequiredMessageHandler<T> where T : Operator
    {
        /// <summary>
        /// Результат команды
        /// </summary>
        public FrCommandResult CommandResult { get; protected set; }

        protected BasePrintOperationMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // Every value of Mode is added, so the inherited mode check in
            // AbstractMessageHandler.Validate always passes.
            WorkModes.AddItems(Mode.Values);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // CommandResult must be set and User found before Process reaches this step. A nonzero
            // printer code still goes out through this success reply.
            return new CommonMessage(ReceivedMessage.Code, new[] { CommandResult.ResultCode, User.Number });
        }

        /// <summary>
        /// Отправить команду в устройство
        /// </summary>
        protected FrCommandResult SendCommandInternal()
        {
            try
            {
                return SendCommand();
            }
            catch (AbstractDriverException e)
            {
                Log.Error("При взаимодйствии с устройством возникла ошибка: \n" + e);

                // A driver exception that carries its own code returns that code; one without a
                // code gives ERR_FFH.
                return new FrCommandResult {ResultCode = e.ErrorCode() ?? Error.ERR_FFH.Code};
            }
            catch (Exception e)
            {
                Log.Error("При взаимодйствии с устройством возникла не обработанная ошибка: \n" + e);

                // Any other exception is logged and reported as ERR_FFH.
                return new FrCommandResult {ResultCode = Error.ERR_FFH.Code};
            }
        }

        /// <summary>
        /// Отправить команду в устройство
        /// </summary>
        protected abstract FrCommandResult SendCommand();
    }
}
