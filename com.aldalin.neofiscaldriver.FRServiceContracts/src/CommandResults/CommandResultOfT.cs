/*
 * Extends CommandResult with a typed ResultObject, which is serialized alongside Code and Message.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public sealed class CommandResult<T> : CommandResult
    {
        [DataMember]
        public T ResultObject { get; set; }
    }
}
