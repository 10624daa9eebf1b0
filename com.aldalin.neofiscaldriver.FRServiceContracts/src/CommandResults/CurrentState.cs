using System.Runtime.Serialization;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults
{
    [DataContract]
    public class CurrentState
    {
        [DataMember]
        public string AppicationDescription { get; set; }

        /// <summary>
        /// Готовность принтера
        /// </summary>
        [DataMember]
        public bool IsPrinterReady { get; set; }

        /// <summary>
        /// Крышка открыта
        /// </summary>
        [DataMember]
        public bool IsCoverOpen { get; set; }

        /// <summary>
        /// Рулон на исходе
        /// </summary>
        [DataMember]
        public bool IsPaperNearEnd { get; set; }

        /// <summary>
        /// Рулон закончился
        /// </summary>
        [DataMember]
        public bool IsPaperOut { get; set; }

        /// <summary>
        /// Денежный ящик готов и закрыт
        /// </summary>
        [DataMember]
        public bool IsDrawerReady { get; set; }

        /// <summary>
        /// Денежный ящик сигнализирует о том, что он открыт
        /// </summary>
        [DataMember]
        public bool IsDrawerOpen { get; set; }

        /// <summary>
        /// Адрес текущего режима работы ФР
        /// </summary>
        [DataMember]
        public Mode Mode { get; set; }

        /// <summary>
        /// Адрес текущего подрежима работы ФР
        /// </summary>
        [DataMember]
        public SubMode SubMode { get; set; }

        /// <summary>
        /// Наименование налогоплательщика
        /// </summary>
        [DataMember]
        public string TaxPayerName { get; set; }

        /// <summary>
        /// текущий ИНН плательщика
        /// </summary>
        [DataMember]
        public string TaxPayerBIN { get; set; }

        /// <summary>
        /// Заводской номер
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Регистрационный номер ККТ
        /// </summary>
        [DataMember]
        public string RNM { get; set; }

        /// <summary>
        /// Номер последней открытой смены
        /// </summary>
        [DataMember]
        public int WorkSessionNumber { get; set; }

        /// <summary>
        /// Флаг открытой смены
        /// </summary>
        [DataMember]
        public bool WorkSessionIsOpen { get; set; }

        /// <summary>
        /// Флаг истечения срока действия смены
        /// </summary>
        [DataMember]
        public bool WorkSessionIsExpired { get; set; }

        /// <summary>
        /// Флаг закрытия смены
        /// </summary>
        [DataMember]
        public bool WorkSessionIsClosed { get; set; }

        /// <summary>
        /// Текущий номер чека
        /// </summary>
        [DataMember]
        public int DocumentNumber { get; set; }
    }
}
