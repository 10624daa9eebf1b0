/*
 * Chooses the row kind for one assembled line of receipt text by checking markers in a fixed
 * order: separator line, break, QR placeholder or receipt link, promo QR mark, then barcode
 * metadata. Anything else becomes a string row styled by its metadata. The first match wins, so a
 * line containing [LINE] becomes a separator even if it carries other text.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public static class RowFactory {
        public static AbstractBillContentRow CreateRow(string text, string metadata, FiscalItemBillDetails fiscalItemContext) {
            if (text.Contains( BillContentPlaceholders.LINE.Placeholder )) {
                return new LineRow();
            }

            if (text.Contains( BillContentPlaceholders.BR.Placeholder )) {
                return new BrRow();
            }

            bool isOldServerUrlCheck = BillContentPlaceholders.IsOldCheck( text );
            if (text.Contains( BillContentPlaceholders.QR_CODE.Placeholder ) || isOldServerUrlCheck) {
                // The QR row shows the receipt's own QR data decoded as UTF-8, not the row text.
                return new QrCodeRow( fiscalItemContext.QRCode != null ? System.Text.Encoding.UTF8.GetString(fiscalItemContext.QRCode) : string.Empty, fiscalItemContext.DocumentLanguage);
            }

            // Only the opening bracket and code are matched, case-insensitively, so whatever
            // follows the code is accepted.
            string promoCode = "[" + BillContentPlaceholders.QR_CODE_MARK.Code;
            if (text.StartsWith( promoCode, StringComparison.OrdinalIgnoreCase )) {
                return new QrCodeRow("Промо QR-Код".Localize(fiscalItemContext.DocumentLanguage), fiscalItemContext.DocumentLanguage);
            }

            if (metadata.StartsWith( BillMetadataType.BARCODE.Code, StringComparison.OrdinalIgnoreCase )) {
                return new BarCodeRow( text, fiscalItemContext.DocumentLanguage, BillContentParseHelper.ParseBarcodeFormat( metadata ) );
            }

            return new StringRow( text, fiscalItemContext.DocumentLanguage ,BillContentParseHelper.ParseBillMetadata( metadata ) );
        }
    }
}
