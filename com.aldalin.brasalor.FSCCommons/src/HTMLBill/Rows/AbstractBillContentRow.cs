/*
 * Row model produced by parsing. Text rows carry their text and display language, string rows add
 * a formatting kind, and barcode rows add a barcode format; separator and break rows carry no
 * data. The renderer manager picks a renderer by each row's exact runtime type.
 */
namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows {
    public abstract class AbstractBillContentRow {
    }

    public abstract class AbstractBillContentTextRow : AbstractBillContentRow {
        /// <summary>
        /// Settable so the normalizer can replace it with wrapped text containing &lt;br/&gt;.
        /// </summary>
        public string Text { get; set; }
        public string Language { get; set; }

        protected AbstractBillContentTextRow(string text, string language) {
            Text = text;
            Language = language;
        }
    }

    public class StringRow : AbstractBillContentTextRow {
        public BillMetadataType StringType { get; private set; }

        public StringRow(string text, string language, BillMetadataType billMetadataType) : base(text, language) {
            StringType = billMetadataType;
        }
    }

    public class QrCodeRow : AbstractBillContentTextRow {
        public QrCodeRow(string text, string language) : base(text, language) {
        }
    }

    public class BarCodeRow : AbstractBillContentTextRow {
        public MessagingToolkit.Barcode.BarcodeFormat BarCodeType { get; set; }

        public BarCodeRow(string text, string language,MessagingToolkit.Barcode.BarcodeFormat barcodeFormat) : base(text, language) {
            BarCodeType = barcodeFormat;
        }
    }

    public class LineRow : AbstractBillContentRow {
    }

    public class BrRow : AbstractBillContentRow {
    }
}
