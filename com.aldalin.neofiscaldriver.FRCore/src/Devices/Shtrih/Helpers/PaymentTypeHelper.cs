/*
 * Maps payment objects to rows of the device's payment types table and back. Cash is fixed at
 * number 1 and 0 means undefined. Card and mobile numbers are the first and second entries of the
 * device context's configured number array, which is read again on every lookup. CreateInstance
 * turns a row's number into a new payment object, and ProvidePaymentType finds the matching row
 * for a payment.
 */
using System;
using System.Linq;

using com.aldalin.brasalor.Commons.Validation.Assertions;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers
{
    public sealed class PaymentTypeHelper
    {
        public DeviceContext DeviceContext { get; private set; }

        public PaymentTypeHelper(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;
        }

        /// <summary>
        /// At least two entries are required because the card and mobile numbers read indices 0 and
        /// 1. With fewer entries, the missing numbers fall back to 0.
        /// </summary>
        public static void AssertComplete(int[] paymentTypeNumbers)
        {
            AssertionHelper.AssertThat(paymentTypeNumbers.Length)
                            .IsGreaterOrEqualThan(2).Return("УКАЗАННОЕ СОПОСТАВЛЕНИЕ НОМЕРОВ ТИПОВ ОПЛАТ С ТИПАМИ ОПЛАТ ПРОГРАММНОГО ФИСКАЛИЗАТОРА ЯВЛЯЕТСЯ НЕ ПОЛНЫМ");
        }

        private ushort UNDEFINED_PAYMENT_NUMBER
        {
            get { return 0; }
        }

        private ushort CASH_PAYMENT_NUMBER
        {
            get { return 1; }
        }

        private ushort CARD_PAYMENT_NUMBER
        {
            get { return (ushort) PAYMENT_TYPE_NUMBER(0); }
        }

        private ushort MOBILE_PAYMENT_NUMBER
        {
            get { return (ushort) PAYMENT_TYPE_NUMBER(1); }
        }

        public BasePayment CreateInstance(PaymentType source)
        {
            // Undefined is tested first, so if a card or mobile number falls back to 0, a row
            // numbered 0 still yields null rather than that payment. With configured numbers {2,
            // 4}, rows 2 and 4 give card and mobile, and row 3 gives null.
            if (source.Number == UNDEFINED_PAYMENT_NUMBER)
            {
                return null;
            }
            if (source.Number == CASH_PAYMENT_NUMBER)
            {
                return new CashPayment();
            }
            if (source.Number == CARD_PAYMENT_NUMBER)
            {
                return new CardPayment();
            }
            if (source.Number == MOBILE_PAYMENT_NUMBER)
            {
                return new MobilePayment();
            }
            return null;
        }

        public PaymentType ProvidePaymentType<T>() where T : BasePayment, new()
        {
            // Throws NotSupportedException when T is not one of the three handled payment classes
            // or when the table has no row with its number.
            return ProvidePaymentType(Activator.CreateInstance<T>()) ?? throw new NotSupportedException();
        }

        public PaymentType ProvidePaymentType(BasePayment source)
        {
            switch (source)
            {
                case CashPayment _:
                    return PAYMENT_TYPES_TABLE(CASH_PAYMENT_NUMBER);

                case CardPayment _:
                    return PAYMENT_TYPES_TABLE(CARD_PAYMENT_NUMBER);

                case MobilePayment _:
                    return PAYMENT_TYPES_TABLE(MOBILE_PAYMENT_NUMBER);
            }
            return null;
        }

        private PaymentType PAYMENT_TYPES_TABLE(int number)
        {
            return DeviceContext.TablesManager.PaymentTypesTable.FirstOrDefault(x => x.Number == number);
        }

        private int PAYMENT_TYPE_NUMBER(int index)
        {
            var paymentTypeNumbers = DeviceContext.PaymentTypeNumbers;
            return paymentTypeNumbers.Length > index
                ? paymentTypeNumbers[index] : UNDEFINED_PAYMENT_NUMBER;
        }
    }
}
