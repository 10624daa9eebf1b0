/*
 * Drives one command cycle for the device. Process picks a handler for the incoming message and
 * returns its reply, and Accepted then marks the execution as completed in the fiscal memory's
 * execution context. While that context still holds an unfinished command, FetchNotProcessed
 * yields a placeholder message and Process replays the pending command. A successful reply may
 * change the shared context's Mode, and StateChanged subscribers are told of each change.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Factories;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    public class DeviceManager
    {
        /// <summary>
        /// Built from the same context, so the handlers it creates share the manager's state.
        /// </summary>
        private readonly MessageHandlerFactory messageHandlerFactory;

        public DeviceContext Context { get; private set; }

        public DeviceManager(DeviceContext context)
        {
            Context = context;
            messageHandlerFactory = new MessageHandlerFactory(context);
        }

        public CommonMessage FetchNotProcessed()
        {
            // The placeholder has code 0x00 and a single zero byte. Null means nothing is pending.
            return Context.FiscalMemory.ExecutionContextManager.HasNotProcessed ? new CommonMessage(0x00, new byte[1]) : null;
        }

        public bool Received(CommonMessage receivedMessage)
        {
            try
            {
                return true;
            }
            catch(Exception ex)
            {
                Log.Error("При попытке зафиксировать факт начала команды возникла ошибка: {0}", ex);
                return false;
            }
        }

        public CommonMessage Process(CommonMessage receivedMessage)
        {
            // The pending check runs on every call, so an unfinished command always takes priority
            // over the message passed in.
            return Context.FiscalMemory.ExecutionContextManager.HasNotProcessed ? ProcessAsNotProcessed(receivedMessage) : ProcessAsUsual(receivedMessage);
        }

        public bool Accepted(CommonMessage receivedMessage)
        {
            try
            {
                // If marking completion throws, the error is logged and false is returned, so the
                // caller sees that the cycle did not close.
                Context.FiscalMemory.ExecutionContextManager.ExecutionCompleted();
                return true;
            }
            catch(Exception ex)
            {
                Log.Error("При попытке зафиксировать факт завершения команды возникла ошибка: {0}", ex);
                return false;
            }
        }

        private void ApplyNextMode(Mode mode)
        {
            // A null next mode means the handler leaves the mode unchanged, and no event fires
            // when the mode is already current.
            if(mode == null) return;

            if(Context.Mode == mode) return;

            Mode oldMode = Context.Mode;
            Context.Mode = mode;

            OnStateChanged(new ModeChangedEventArgs(oldMode, mode));
        }

        private CommonMessage ProcessAsUsual(CommonMessage receivedMessage)
        {
            // Any exception inside is logged and turned into an ERR_39H reply for the same
            // message, so on this path callers get a reply rather than an exception.
            using(ExecutionLogger log = ExecutionLogger.Start("Обработка команды: {0:X2}".FillWith(receivedMessage.Code), ""))
            {
                try
                {
                    Context.Timer.Start();

                    StateManager.RenewState();

                    // The handler is stored on the shared context and stays there after this call
                    // returns.
                    Context.Handler = messageHandlerFactory.Create(receivedMessage);

                    CommonMessage replyMessage = Context.Handler.Process();
                    // Only an ERR_00H reply advances the mode. Any other error keeps the current
                    // mode but is still logged and returned.
                    if(replyMessage.Error == Error.ERR_00H)
                    {
                        ApplyNextMode(Context.Handler.NextMode);
                    }

                    log.AppendMessage("HANDLER: [{0:X2}] {1}", Context.Handler.Code, Context.Handler.Name)
                        .AppendMessage("  INPUT: {0}", receivedMessage)
                        .AppendMessage(" OUTPUT: {0}", replyMessage);

                    return replyMessage;
                }
                catch(Exception ex)
                {
                    Log.Error("При обработке сообщения возникла не обработанная ошибка: \n" + ex);
                    return new CommonMessage(receivedMessage, Error.ERR_39H);
                }
                finally
                {
                    // The timer is reset whether the handler succeeded, failed or threw.
                    Context.Timer.Reset();
                }
            }
        }

        private CommonMessage ProcessAsNotProcessed(CommonMessage receivedMessage)
        {
            using(ExecutionLogger logger = ExecutionLogger.Start("Обработка незавершенной команды", ""))
            {
                // Built directly rather than by the factory, and on this path the timer is neither
                // started nor reset.
                var handler = new NotProcessedMessageHandler(Context, receivedMessage);
                CommonMessage replyMessage = handler.Process();
                logger.AppendMessage("HANDLER: [{0:X2}] {1}", handler.Code, handler.Name)
                    .AppendMessage(" OUTPUT: {0}", replyMessage);

                if(replyMessage.Error == Error.ERR_00H)
                {
                    ApplyNextMode(handler.NextMode);
                }
                else
                {
                    // Unlike the usual path, a failure here is not turned into an error reply, and
                    // the exception propagates out of Process.
                    throw new Exception("Не получен положительный ответ при попытке выполнить незавершенную команду");
                }

                return replyMessage;
            }
        }

        #region State Machine
        public delegate void StateChangedEventHandler(object sender, ModeChangedEventArgs e);

        public event StateChangedEventHandler StateChanged;

        public class ModeChangedEventArgs : EventArgs
        {
            public Mode OldMode { get; private set; }

            public Mode NewMode { get; private set; }

            public ModeChangedEventArgs(Mode oldMode, Mode newMode)
            {
                OldMode = oldMode;
                NewMode = newMode;
            }
        }

        private void OnStateChanged(ModeChangedEventArgs e)
        {
            // Copying the delegate first avoids a null call if the last subscriber detaches
            // between the check and the call.
            StateChangedEventHandler handler = StateChanged;
            if(handler != null) handler(this, e);
        }

        #endregion
    }
}
