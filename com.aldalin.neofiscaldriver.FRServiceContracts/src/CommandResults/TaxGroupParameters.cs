using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class TaxGroupParameters
    {
        /// <summary>
        /// Ставка налога в %
        /// </summary>
        [DataMember]
        public decimal Percent { get; set; }

        /// <summary>
        /// Пользовательское наименование группы налогов
        /// </summary>
        [DataMember]
        public string PrintableName { get; set; }
    }
}
