using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base
{
    /// <summary>
    /// Обработчик команды ФР: извлечение данных, проверка режима и данных, сабрутины, ответ.
    /// Ошибка проверки (<see cref="ValidationException"/>) становится ответом с кодом ошибки.
    /// </summary>
    public abstract class AbstractMessageHandler
    {
        #region Свойства

        /// <summary>
        /// Контекст устройства
        /// </summary>
        public DeviceContext Context { get; private set; }

        /// <summary>
        /// Полученное сообщение
        /// </summary>
        public CommonMessage ReceivedMessage { get; private set; }

        /// <summary>
        /// Код команды (обработчик, не привязанный к команде, задает свой, например -1)
        /// </summary>
        public int Code
        {
            get
            {
                if (code.HasValue) return code.Value;

                var attribute = CommandAttribute;
                return attribute != null ? attribute.Code : ReceivedMessage.Code;
            }
            protected set { code = value; }
        }

        private int? code;

        /// <summary>
        /// Наименование команды
        /// </summary>
        public string Name
        {
            get
            {
                if (name != null) return name;

                var attribute = CommandAttribute;
                return attribute != null ? attribute.Name : GetType().Name;
            }
            protected set { name = value; }
        }

        private string name;

        /// <summary>
        /// Режим, в который переходит устройство после успешного выполнения команды
        /// </summary>
        public Mode NextMode { get; protected set; }

        /// <summary>
        /// Режимы, в которых команда допустима
        /// </summary>
        protected HashSet<Mode> WorkModes { get; private set; }

        /// <summary>
        /// Чтение параметров полученного сообщения
        /// </summary>
        protected ByteArrayReader ParametersReader { get; private set; }

        /// <summary>
        /// Запись параметров ответа
        /// </summary>
        protected ByteArrayWriter ParametersWriter { get; private set; }

        private CommandAttribute CommandAttribute
        {
            get
            {
                return GetType().GetCustomAttributes(typeof(CommandAttribute), false).OfType<CommandAttribute>().SingleOrDefault();
            }
        }

        #endregion

        #region Конструктор

        protected AbstractMessageHandler(DeviceContext context, CommonMessage receivedMessage)
        {
            Context = context;
            ReceivedMessage = receivedMessage;
            WorkModes = new HashSet<Mode>();
            ParametersReader = new ByteArrayReader(context.Encoding, receivedMessage.Parameters);
            ParametersWriter = new ByteArrayWriter(context.Encoding);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Обработка сообщения
        /// </summary>
        public CommonMessage Process()
        {
            try
            {
                BeforeFetchData();
                FetchData();
                Validate();

                if (Context.Ticket.IsOpen)
                    Context.Ticket.Add(this);

                foreach (var subroutine in SubroutineManager.Subroutines)
                    subroutine.Perform(this);

                ValidationSuccessful();

                return ReturnSuccessMessage();
            }
            catch (ValidationException exception)
            {
                Log.Debug("Команда {0:X2} отклонена: ({1:X2}) {2}", ReceivedMessage.Code, exception.Error.Code, exception.Message);

                if (Context.Ticket.IsOpen)
                    Context.Ticket.Remove(this);

                return new CommonMessage(ReceivedMessage, exception.Error);
            }
            finally
            {
                Context.EndPrintingSession();
            }
        }

        /// <summary>
        /// Выполняется до извлечения данных
        /// </summary>
        protected virtual void BeforeFetchData()
        {
        }

        /// <summary>
        /// Извлечение данных из параметров сообщения
        /// </summary>
        protected virtual void FetchData()
        {
        }

        /// <summary>
        /// Проверка допустимости команды
        /// </summary>
        protected virtual void Validate()
        {
            if (!WorkModes.Contains(Context.Mode))
                Return(Error.ERR_73H);
        }

        /// <summary>
        /// Выполняется после успешной проверки
        /// </summary>
        protected virtual void ValidationSuccessful()
        {
        }

        /// <summary>
        /// Ответ при успешном выполнении
        /// </summary>
        protected virtual CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H);
        }

        /// <summary>
        /// Прерывает обработку ответом с ошибкой
        /// </summary>
        protected void Return(Error error)
        {
            throw new ValidationException(error);
        }

        /// <summary>
        /// Прерывает обработку ответом с ошибкой
        /// </summary>
        protected void Return(Error error, string message)
        {
            throw new ValidationException(error, message);
        }

        #endregion
    }
}
