/*
 * Opens a cash drawer through the fiscal printer by sending command 0x6A with a time built from a
 * caller-supplied provider. Each command's result is checked. A missing result, or any status
 * other than Processed, fails an assertion whose message carries the device's status, code and
 * message.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ
{
    public class FPG1000FKZCashDrawerAdapter : IMoneyBoxDriver
    {
        protected FPG1000FKZProtocolImplementation ProtocolImplementation { get; private set; }
        protected Func<byte> PeriodProvider { get; private set; }

        public FPG1000FKZCashDrawerAdapter(FPG1000FKZProtocolImplementation protocolImplementation, Func<byte> periodProvider)
        {
            ProtocolImplementation = protocolImplementation;
            PeriodProvider = periodProvider;
        }

        public void OpenMoneyBox(byte moneyBoxNumber)
        {
            // The provider's byte is multiplied by 100 and sent as decimal text, so 5 becomes
            // "500". The largest value is 25500, which fits easily in an int.
            var time = PeriodProvider.Invoke() * 100;

            SendCommand(0x6A, time.ToString());
        }

        private void SendCommand(byte commandCode, params string[] parameters)
        {
            var commandResult = ProtocolImplementation.SendCommand(commandCode, false, parameters);
            HandleResponse(commandResult);
        }

        private static void HandleResponse(FPG1000FKZCommandResult commandResult)
        {
            // A null result stops here, before ErrorStatus is read.
            AssertionHelper.AssertIsNotNull(commandResult).Return("Не получен ответ от устройства");

            // A Failed reply, including its code and message taken from the first two reply
            // fields, is reported through this assertion.
            AssertionHelper.AssertTrue(commandResult.ErrorStatus == Statuses.FPG1000FKZErrorStatus.Processed).
                            Return("Получен НЕ положительный результат выполнения команды: ({0} {1}): {2}".
                                       FillWith(commandResult.ErrorStatus, commandResult.ErrorCode,
                                                commandResult.ErrorMessage));
        }

        public void Dispose()
        {
            if (ProtocolImplementation != null)
                ProtocolImplementation.Dispose();
        }
    }
}
