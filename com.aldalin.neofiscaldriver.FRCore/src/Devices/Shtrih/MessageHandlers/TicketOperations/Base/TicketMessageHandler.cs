/*
 * Base class for cashier ticket operations that need the operator's password. Before the input
 * data is read, it runs the base checks and then the sub-mode checks. It then rejects the command
 * if the device mode is not in MODS_OPEN_TICKET, except for open-ticket and trade handlers. During
 * validation it rejects a ticket whose total is negative. Subclasses can change the sub-mode rules
 * by overriding PerformSubModesValidation.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base
{
    using System;

    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

    /// <summary>
    /// Обработчик с общей инициализацией по операциям касира
    /// по открытию, продаже, аннулированию и другому
    /// </summary>
    public abstract class TicketMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст устройства</param>
        /// <param name="receivedMessage">Коммон сообщение</param>
        protected TicketMessageHandler(
            DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        /// <summary>
        /// Выполняется до извлечения входных данных
        /// </summary>
        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();

            // Sub-modes are checked before the device mode, so if both checks fail, the sub-mode
            // error is requested first.
            PerformSubModesValidation();
 
            // Open-ticket and trade handlers are exempt from this check; the modes they accept
            // come from the WorkModes they add in their constructors.
            if (Context.Mode.NotIn(Mode.MODS_OPEN_TICKET)
                && this.IsNotInstanceOf(typeof(OpenTicketMessageHandler))
                && this.IsNotInstanceOf(typeof(Trading.Base.BaseTradeMessageHandler)))
            {
                Return(Error.ERR_73H);
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace or extend the sub-mode rules while keeping the mode
        /// check in BeforeFetchData.
        /// </summary>
        protected virtual void PerformSubModesValidation()
        {
            // Sub-modes 1 and 2 give the same error, ERR_6BH, while sub-mode 3 gives ERR_58H.
            if (Context.SubMode == SubMode.SUBMODE_1)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_2)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_3)
                Return(Error.ERR_58H);
        }

        /// <summary>
        /// Выполняет внутреннюю валидацию обработчика и 
        /// предназначен для переопределения в потомках
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            // Only a strictly negative total is rejected; a zero total passes. For example, a
            // total of -0.01 leads to ERR_5FH.
            if (Context.Ticket.TotalAmount < Decimal.Zero)
            {
                Return(Error.ERR_5FH);
            }
        }
    }
}
