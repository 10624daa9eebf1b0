/*
 * Contract for the OFD-facing data of a fiscal item: receipt content, OFD document number and QR
 * code, plus the inherited sync flag. AbstractFiscalItem and FiscalItemOFDPart both implement it.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems.Parts {
    /// <summary>
    /// Часть фискального объекта, относящаяся к ОФД
    /// </summary>
    public interface IFiscalItemOFDPart : IOFDSynchronizable {
        string BillContent { get; set; }

        string OFDDocumentNumber { get; set; }

        byte[] QRCode { get; set; }
    }
}
