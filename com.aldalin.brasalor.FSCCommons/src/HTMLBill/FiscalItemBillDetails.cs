/*
 * Carries everything one receipt needs for rendering: the text, its line-by-line metadata, QR
 * data, document numbers, OFD status flags and the display language. All values are fixed at
 * construction except DocumentLanguage, which the converter clears when that language is not
 * supported.
 */
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public class FiscalItemBillDetails {
        public string BillContent { get; private set; }
        public string BillMetaData { get; private set; }
        /// <summary>
        /// Raw bytes that RowFactory decodes as UTF-8 for the QR row; null yields an empty QR text.
        /// </summary>
        public byte[] QRCode { get; private set; }
        public string OFDDocumentNumber { get; private set; }
        public string DocumentNumber { get; private set; }
        public bool IsSynchronizedWithOFD { get; private set; }
        public bool IsRegisteredInOFDOffline { get; private set; }
        public OFDType OFDType { get; private set; }

        public string DocumentLanguage { get; set; }

        public FiscalItemBillDetails(string billContent, string billMetaData, byte[] qrCode, string ofdDocumentNumber, string documentNumber, bool isSynchronizedWithOfd, bool isRegisteredInOFDOffline, OFDType ofdType, string documentLanguage) {
            BillContent = billContent;
            BillMetaData = billMetaData;
            QRCode = qrCode;
            OFDDocumentNumber = ofdDocumentNumber;
            DocumentNumber = documentNumber;
            IsSynchronizedWithOFD = isSynchronizedWithOfd;
            IsRegisteredInOFDOffline = isRegisteredInOFDOffline;
            OFDType = ofdType;
            DocumentLanguage = documentLanguage;
        }
    }
}
