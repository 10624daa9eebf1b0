/*
 * Handles command 0x8d, which opens a fiscal ticket; it is accepted in modes 2, 4, 7 and 9. Before
 * reading data, it refuses when the system clock is earlier than the last recorded action time,
 * and opens Context.Ticket if it is not open yet. FetchData reads one byte that selects the
 * document kind. After validation succeeds, that kind picks one of the MODE_8_x modes as the next
 * mode, and the handler queues itself in the bill printer buffer. The success reply holds the
 * command code, the zero error code and the user number. The IBillIncludable flag records whether
 * the handler has been placed in a bill.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations
{
    using System.Linq;

    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
    using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;

    /// <summary>
    /// Обработчик по открытию фискального чека
    /// </summary>
    [Command(0x8d, "Открыть чек")]
    public class OpenTicketMessageHandler : TicketMessageHandler, IBillIncludable
    {
        /// <summary>
        /// Вид документа
        /// </summary>
        public OperationType OperationType { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст устройства</param>
        /// <param name="receivedMessage">Принятое коммон сообщение</param>
        public OpenTicketMessageHandler(
            DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // These modes are added on top of whatever the base constructors put into WorkModes.
            WorkModes
                .AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_4)
                .AddItem(Mode.MODE_7)
                .AddItem(Mode.MODE_9);
        }

        /// <summary>
        /// Выполняется до извлечения входных данных
        /// </summary>
        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();

            var lastActionCounter = Context.FiscalMemory.FiscalizationManager.CountersManager.LastActionDateTime;

            // Fires when the current time is earlier than the stored last-action time, for example
            // after the clock has been set back; the reply is then ERR_13H.
            if (System.DateTimeOffset.Now < lastActionCounter.Value)
            {
                Return(Error.ERR_13H);
            }

            // The ticket is opened here, before the operation type byte is read and before
            // Validate runs; the check stops Open from being called on a ticket that is already
            // open.
            if (Context.Ticket.IsOpen == false)
            {
                Context.Ticket.Open();
            }
        }

        /// <summary>
        /// Выполняет извлечение данных из входных параметров
        /// </summary>
        protected override void FetchData()
        {
            base.FetchData();

            // The byte is read after whatever base.FetchData has taken from ParametersReader, so
            // its position depends on the base reads.
            var operationTypeNumber =
                this.ParametersReader
                    .ReadByte();

            // Single throws InvalidOperationException if no OperationType value, or more than one,
            // has this number.
            this.OperationType =
                OperationType.Values.Single(x => x.Number == operationTypeNumber);
        }

        /// <summary>
        /// Выполняется после успешной валидации
        /// </summary>
        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            // The chosen mode must match the mode each trade handler accepts: SELL leads to
            // MODE_8_0, BUY to MODE_8_1, RETURN_SELL to MODE_8_2 and RETURN_BUY to MODE_8_3. Any
            // other type leaves NextMode unchanged.
            if (this.OperationType == OperationType.SELL)
                NextMode = Mode.MODE_8_0;
            else if (this.OperationType == OperationType.BUY)
                NextMode = Mode.MODE_8_1;
            else if (this.OperationType == OperationType.RETURN_SELL)
                this.NextMode = Mode.MODE_8_2;
            else if (this.OperationType == OperationType.RETURN_BUY)
                this.NextMode = Mode.MODE_8_3;

            // The handler itself is buffered; AlreadyIncludedInBill and MarkAsIncludedInBill let
            // the helper track it there.
            Context.BillPrinterHelper.AddToBuffer(this);
        }

        /// <summary>
        /// Обрабатывает и возвращает сообщение в случае успешного прохождения обработчика и пакета данных
        /// </summary>
        /// <returns>Сообщение</returns>
        protected override CommonMessage ReturnSuccessMessage()
        {
            var code = this.ReceivedMessage.Code;
            // The reply is two bytes: the ERR_00H code first, then the number of the current user.
            var bytes = new[] { Error.ERR_00H.Code, User.Number };

            return
                new CommonMessage(code, bytes);
        }

        /// <summary>
        /// Маркер включения в счет
        /// </summary>
        public bool AlreadyIncludedInBill { get; protected set; }

        /// <summary>
        /// Выполняет явный маркер
        /// </summary>
        public void MarkAsIncludedInBill()
        {
            // The flag is only ever set to true here; the setter is protected, so outside code
            // cannot clear it.
            this.AlreadyIncludedInBill = true;
        }
    }
}
