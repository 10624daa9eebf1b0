/*
 * Data contract holding the printable name of one payment type, returned by
 * GetPaymentTypeParameters.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class PaymentTypeParameters
    {
        /// <summary>
        /// Пользовательское наименование типа оплаты
        /// </summary>
        [DataMember]
        public string PrintableName { get; set; }
    }
}
