/*
 * Result of IFRService.Initialize, exposed as public serialized fields.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    [DataContract]
    public class InitializationResponse
    {
        #region Data members

        /// <summary>
        /// If left unset, this defaults to VALIDATION_ERROR, value 0, not OK.
        /// </summary>
        [DataMember]
        public InitializationStatus Status;

        [DataMember]
        public string Description;

        [DataMember]
        public InitializationData Data;
        
        #endregion
    }
}
