/*
 * Registers a cash placement whose kind comes from the subclass's MoneyPlacementType, then prints
 * a service bill and replies with the document number. BeforeFetchData rejects the command by
 * clock and submode. FetchData reads the amount and Validate rejects a zero amount.
 * ValidationSuccessful writes the placement to fiscal memory, sets the next mode and prints.
 * ReturnSuccessMessage reads the document number from the same MoneyPlacement.Result, so it
 * depends on the Register call made before it.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.MoneyPlacements.Base
{
    public abstract class MoneyPlacementMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        #region Свойства

        /// <summary>
        /// Вид операции с денежными средствами
        /// </summary>
        public abstract MoneyPlacementType MoneyPlacementType { get; }

        /// <summary>
        /// Размер вносимой или изымаемой суммы
        /// </summary>
        public decimal Amount { get; private set; }

        #endregion

        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст драйвера</param>
        /// <param name="receivedMessage">Полученное сообщение</param>
        protected MoneyPlacementMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            // Accepted work modes are 2, 4, 7 and 9.
            WorkModes.AddItem(Mode.MODE_2)
                .AddItem(Mode.MODE_4)
                .AddItem(Mode.MODE_7)
                .AddItem(Mode.MODE_9);
        }

        /// <summary>
        /// Перед извлечением данных из сообщения
        /// </summary>
        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();

            var dateTimeCounter = Context.FiscalMemory.FiscalizationManager.CountersManager.LastActionDateTime;

            // Rejects the command with ERR_13H when the current time is earlier than the last
            // action time stored in the counters.
            if (DateTimeOffset.Now < dateTimeCounter.Value)
                Return(Error.ERR_13H);

            // Submodes 1 and 2 both give ERR_6BH, and submode 3 gives ERR_58H.
            if (Context.SubMode == SubMode.SUBMODE_1)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_2)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_3)
                Return(Error.ERR_58H);
        }

        /// <summary>
        /// Извлечение данных из сообщения
        /// </summary>
        protected override void FetchData()
        {
            base.FetchData();
            // Reads a 5-byte unsigned value and scales it to two decimal places, so raw 12345
            // becomes 123.45. The cast to decimal comes before the division so the fraction is
            // kept rather than truncated.
            Amount = ((decimal)ParametersReader.ReadUInt64(5)) / 100;
        }

        /// <summary>
        /// Валидация извлеченных данных
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            // A zero amount is refused with ERR_8EH.
            if (Amount == 0)
                Return(Error.ERR_8EH);

            if (Amount < 0)
                Return(Error.ERR_5FH);
        }

        /// <summary>
        /// Действия, выполняемые при успешной валидации данных
        /// </summary>
        protected override void ValidationSuccessful()
        {
            // Registration comes first because the service bill and the reply both read
            // MoneyPlacement.Result.
            Context.FiscalMemory.MoneyPlacement.Register(new Drivers.FiscalMemory.Data.MoneyPlacementMessageData()
                {
                    Type = MoneyPlacementType,
                    Amount = Amount,
                });

            // The mode after the operation depends on the work session: MODE_2 while it is open,
            // otherwise MODE_3.
            NextMode = Context.FiscalMemory.WorkSession.IsOpen ? Mode.MODE_2 : Mode.MODE_3;

            Context.LastOperation = null;

            // Prints the service bill from the registration result just produced.
            Context.BillPrinterHelper.PrintServiceBill(Context.FiscalMemory.MoneyPlacement.Result);
        }

        /// <summary>
        /// Метод, создающий успешный ответ о выполнении
        /// команды
        /// </summary>
        protected override CommonMessage ReturnSuccessMessage()
        {
            // Reply: ERR_00H, the operator number, then the document number in 2 bytes. A null
            // parse result of DocumentNumber is written as 0.
            ParametersWriter.WriteByte(Error.ERR_00H.Code)
                            .WriteByte(User.Number)
                            .WriteUInteger((ulong)Context.FiscalMemory.MoneyPlacement
                                                          .Result
                                                          .Result
                                                          .DocumentNumber
                                                          .SafelyParseInt().GetValueOrDefault(), 2);

            return new CommonMessage(ReceivedMessage.Code, ParametersWriter.ToArray());
        }

        #endregion
    }
}
