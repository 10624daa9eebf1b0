/*
 * Handles command 0x83, a return-of-buy line within an open ticket. It reuses
 * BaseTradeMessageHandler and fixes the operation type to RETURN_BUY. The command is accepted in
 * MODE_8_3 and leaves the device in that mode after success.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading
{
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

    /// <summary>
    /// Обработчик по протоколированию операции возврата покупки
    /// </summary>
    [Command(0x83, "Возврат покупки")]
    public class ReturnBuyMessageHandler : BaseTradeMessageHandler
    {
        /// <summary>
        /// Вид операции
        /// </summary>
        public override OperationType OperationType
        {
            // A constant, so every instance reports RETURN_BUY no matter what data it receives.
            get { return OperationType.RETURN_BUY; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст устройства</param>
        /// <param name="receivedMessage">Принятое сообщение</param>
        public ReturnBuyMessageHandler(
            DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // MODE_8_3 is the mode OpenTicketMessageHandler sets for a RETURN_BUY ticket, so this
            // command fits only tickets opened for that kind.
            WorkModes.Add(Mode.MODE_8_3);
        }

        /// <summary>
        /// Выполняется после успешной валидации
        /// </summary>
        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            // Assigned after base.ValidationSuccessful, so it replaces any next mode the base has
            // chosen and keeps the ticket in this mode.
            NextMode = Mode.MODE_8_3;
        }
    }
}
