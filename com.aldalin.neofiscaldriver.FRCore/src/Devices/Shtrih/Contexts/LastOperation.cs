/*
 * Holds a snapshot of the last closed fiscal document: its printable bill data, document numbers,
 * QR code, OFD synchronization flag and language.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
    /// <summary>
    /// Последний напечатанный фискальный документ (для повтора документа)
    /// </summary>
    public class LastOperation
    {
        public BillData BillData { get; set; }

        public string OFDDocumentNumber { get; set; }

        public string DocumentNumber { get; set; }

        public byte[] QRCode { get; set; }

        public bool IsSynchronizedWithOFD { get; set; }

        public string DocumentLanguage { get; set; }
    }
}
