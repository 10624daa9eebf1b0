/*
 * Sends a money box command to the device after the password-checked message passes validation,
 * and turns every outcome into a one-byte result code. ValidationSuccessful calls
 * SendCommandInternal, which wraps the subclass's SendCommand and stores the result in
 * CommandResult. ReturnSuccessMessage reads that field, so it relies on ValidationSuccessful
 * having run first.
 */
using System;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyBoxOperations.Base
{
    public abstract class BaseMoneyBoxOperationMessageHandler<T> : PasswordRequiredMessageHandler<T> where T : Operator
    {
        #region Свойства

        /// <summary>
        /// Результат команды
        /// </summary>
        protected FrCommandResult CommandResult { get; set; }

        #endregion

        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        protected BaseMoneyBoxOperationMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // Adds each value of Mode.Values to WorkModes, unlike handlers that allow only a few
            // listed modes.
            WorkModes.AddItems(Mode.Values);
        }

        ///<summary>
        /// Действия, выполняемые при успешной валидации данных
        ///</summary>
        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            CommandResult = SendCommandInternal();
        }

        /// <summary>
        /// Метод, создающий успешный ответ о выполнении команды
        /// </summary>
        protected override CommonMessage ReturnSuccessMessage()
        {
            // Reply bytes: the stored result code, then the operator number. The result code can
            // be an error code from a caught exception even on this path.
            return new CommonMessage(ReceivedMessage.Code, new[] { CommandResult.ResultCode, User.Number });
        }

        /// <summary>
        /// Отправить комнаду в устройство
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

                // Keeps the device's own error code. When ErrorCode() gives null, the generic
                // ERR_FFH is used.
                return new FrCommandResult {ResultCode = e.ErrorCode() ?? Error.ERR_FFH.Code};
            }
            catch (Exception e)
            {
                Log.Error("При взаимодйствии с устройством возникла не обработанная ошибка: \n" + e);

                // Any other exception also becomes ERR_FFH, so no exception leaves
                // SendCommandInternal.
                return new FrCommandResult {ResultCode = Error.ERR_FFH.Code};
            }
        }

        /// <summary>
        /// Отправить комнаду в устройство
        /// </summary>
        protected abstract FrCommandResult SendCommand();

        #endregion
    }
}
