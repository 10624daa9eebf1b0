using System.Runtime.Serialization;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class FontParameters
    {
        /// <summary>
        /// Ширина зоны печати
        /// </summary>
        [DataMember]
        public ushort PrintAreaWidth { get; set; }

        /// <summary>
        /// Ширина символа в точках
        /// </summary>
        [DataMember]
        public byte CharacterWidth { get; set; }

        /// <summary>
        /// Высота символа в точках
        /// </summary>
        [DataMember]
        public byte CharacterHeight { get; set; }

        /// <summary>
        /// Количество шрифтов
        /// </summary>
        [DataMember]
        public byte FontsCount { get; set; }
    }
}
