/*
 * A closed set of fiscal memory errors, each a static instance with a Russian description. The
 * constructor is private, so no other values exist and errors can be compared by reference.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums
{
    /// <summary>
    ///     Ошибка фискальной памяти
    /// </summary>
    public sealed class FiscalMemoryError
    {
        public static readonly FiscalMemoryError Undefined = new FiscalMemoryError("Ошибка фискальной памяти");

        public static readonly FiscalMemoryError OperationDateIsEarlierThenTheLastOperation = new FiscalMemoryError("Дата операции меньше даты последней операции");

        public static readonly FiscalMemoryError NonCashPaymentsSumIsGreaterThanBillAmount = new FiscalMemoryError("Сумма безналичных оплат больше суммы чека");

        /// <summary>
        ///     Описание ошибки
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Private, so new errors can only be added as static fields of this class.
        /// </summary>
        private FiscalMemoryError(string description)
        {
            Description = description;
        }
    }
}
