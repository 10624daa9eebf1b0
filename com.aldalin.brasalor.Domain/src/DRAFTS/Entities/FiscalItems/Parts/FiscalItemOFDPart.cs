/*
 * Separate data object holding the same OFD fields that AbstractFiscalItem carries inline, so that
 * data can be kept apart from an item. IOFDSynchronizable is also reached here through
 * IFiscalItemOFDPart.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD;
using com.aldalin.brasalor.Domain.Entities;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems.Parts {
    /// <summary>
    /// Данные фискального объекта для ОФД
    /// </summary>
    public class FiscalItemOFDPart : AbstractDataObject, IFiscalItemOFDPart, IOFDSynchronizable {
        public virtual string BillContent { get; set; }

        public virtual string OFDDocumentNumber { get; set; }

        public virtual byte[] QRCode { get; set; }

        public virtual bool IsSynchronizedWithOFD { get; set; }
    }
}
