/*
 * Parses receipt metadata strings. One method picks the row's metadata type and falls back to
 * `NORMAL`. The other extracts a barcode type name after the `BARCODE` prefix and maps it to a
 * barcode library format, giving `UNKNOWN` when nothing matches.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using MessagingToolkit.Barcode;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill;

namespace com.aldalin.brasalor.FSCCommons.Classes.Helpers
{
    public static class BillContentParseHelper
    {
        public static BillMetadataType ParseBillMetadata(string billMetadata)
        {
            // Empty metadata and unregistered codes both give `NORMAL`, so unknown metadata
            // renders as an ordinary row.
            if (billMetadata.IsEmpty()) return BillMetadataType.NORMAL;

            BillMetadataType billMetadataType = BillMetadataType.GetByCode(billMetadata);

            return billMetadataType ?? BillMetadataType.NORMAL;
        }

        public static BarcodeFormat ParseBarcodeFormat(string barcodeType)
        {
            // Drops the `BARCODE` code plus one separator character. With a 7-character code,
            // `XXXXXXX:name` leaves `name`. Input shorter than that throws
            // `ArgumentOutOfRangeException`, and null throws `NullReferenceException`.
            barcodeType = barcodeType.Substring(BillMetadataType.BARCODE.Code.Length + 1);

            // Comparisons are ordinal and case-insensitive, so `ean13` and `EAN13` match the same
            // code.
            if (barcodeType.Equals(BarcodeType.EAN13.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.EAN_13;

            if (barcodeType.Equals(BarcodeType.QRCODE.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.QR_CODE;

            if (barcodeType.Equals(BarcodeType.CODE39.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.CODE_39;

            if (barcodeType.Equals(BarcodeType.CODE93.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.CODE_93;

            if (barcodeType.Equals(BarcodeType.CODE128.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.CODE_128;

            if (barcodeType.Equals(BarcodeType.DATAMATRIX.Code, StringComparison.OrdinalIgnoreCase)) return BarcodeFormat.DATA_MATRIX;

            // `UNKNOWN` makes `RenderBarCode` output the placeholder instead of an image.
            return BarcodeFormat.UNKNOWN;
        }
    }
}
