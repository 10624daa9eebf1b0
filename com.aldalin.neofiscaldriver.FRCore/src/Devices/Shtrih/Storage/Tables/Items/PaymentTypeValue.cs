/*
 * Pairs a PaymentType row with a decimal amount, so a payment kind and its sum travel together.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Items
{
    public class PaymentTypeValue
    {
        public PaymentType Type { get; set; }
        public decimal Value { get; set; }
    }
}
