/*
 * Base WCF data contract result that carries a numeric Code and a Message text.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class CommandResult
    {
        [DataMember]
        public int Code { get; set; }
        [DataMember]
        public string Message { get; set; }
    }
}
