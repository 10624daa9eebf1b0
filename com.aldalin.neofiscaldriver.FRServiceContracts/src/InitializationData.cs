/*
 * Data contract of device and taxpayer registration details, all held as strings and returned
 * inside InitializationResponse.Data from IFRService.Initialize.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    [DataContract]
    public class InitializationData
    {
        #region Data members
        
        [DataMember]
        public string ClientAreaContext { get; set; }
        
        /// <summary>
        /// RNM and SerialNumber carry the same names as fields that CurrentState reports when the
        /// device state is read.
        /// </summary>
        [DataMember]
        public string RNM { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string TaxPayer { get; set; }

        [DataMember]
        public string BIN { get; set; }

        [DataMember]
        public string RNN { get; set; }

        [DataMember]
        public string Taxation { get; set; }

        [DataMember]
        public string Department { get; set; }

        [DataMember]
        public string CashDeskCode { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string ShortAddress { get; set; }

        [DataMember]
        public string OFDType { get; set; }

        #endregion
    }
}
