/*
 * Data contract holding the printable name of one receipt section, returned by
 * GetSectionParameters.
 */
using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class SectionParameters
    {
        /// <summary>
        /// Пользовательское наименование секции чека
        /// </summary>
        [DataMember]
        public string PrintableName { get; set; }
    }
}
