/*
 * Stand-in for the MessagingToolkit barcode library (MessagingToolkit.Barcode), holding only the
 * members that NeoFiscalDriver's code calls. The barcodes are made by ZXing.Net.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace MessagingToolkit.Barcode
{
    public enum BarcodeFormat
    {
        UNKNOWN,
        EAN_13,
        QR_CODE,
        CODE_39,
        CODE_93,
        CODE_128,
        DATA_MATRIX
    }

    public enum EncodeOptions
    {
        CHARACTER_SET,
        Margin
    }

    /// <summary>
    /// Draws a barcode of the given format as an image; IncludeLabel puts the text under the bars.
    /// </summary>
    public class BarcodeEncoder
    {
        private const int Width = 300;

        private const int Height = 100;

        public BarcodeEncoder()
        {
            EncodingOptions = new Dictionary<EncodeOptions, object>();
        }

        public bool IncludeLabel { get; set; }

        public Dictionary<EncodeOptions, object> EncodingOptions { get; private set; }

        public Image Encode(BarcodeFormat format, string content)
        {
            var options = new ZXing.Common.EncodingOptions { Width = Width, Height = Height, PureBarcode = !IncludeLabel };
            foreach (var hint in BitMatrix.ToHints(EncodingOptions)) options.Hints[hint.Key] = hint.Value;

            var writer = new BarcodeWriter { Format = BitMatrix.ToFormat(format), Options = options };
            return writer.Write(content);
        }
    }

    /// <summary>
    /// Two-dimensional grid of modules: Get(x, y) is true where a module is dark.
    /// </summary>
    public class BitMatrix
    {
        private readonly ZXing.Common.BitMatrix matrix;

        internal BitMatrix(ZXing.Common.BitMatrix matrix)
        {
            this.matrix = matrix;
        }

        public int Width { get { return matrix.Width; } }

        public int Height { get { return matrix.Height; } }

        public bool Get(int x, int y)
        {
            return matrix[x, y];
        }

        internal static ZXing.BarcodeFormat ToFormat(BarcodeFormat format)
        {
            switch (format)
            {
                case BarcodeFormat.EAN_13: return ZXing.BarcodeFormat.EAN_13;
                case BarcodeFormat.QR_CODE: return ZXing.BarcodeFormat.QR_CODE;
                case BarcodeFormat.CODE_39: return ZXing.BarcodeFormat.CODE_39;
                case BarcodeFormat.CODE_93: return ZXing.BarcodeFormat.CODE_93;
                case BarcodeFormat.CODE_128: return ZXing.BarcodeFormat.CODE_128;
                case BarcodeFormat.DATA_MATRIX: return ZXing.BarcodeFormat.DATA_MATRIX;
                default: throw new ArgumentException("Формат штрих-кода не поддерживается: " + format);
            }
        }

        internal static IDictionary<EncodeHintType, object> ToHints(IDictionary<EncodeOptions, object> options)
        {
            var hints = new Dictionary<EncodeHintType, object>();
            if (options == null) return hints;

            foreach (var option in options)
            {
                hints[option.Key == EncodeOptions.Margin ? EncodeHintType.MARGIN : EncodeHintType.CHARACTER_SET] = option.Value;
            }
            return hints;
        }
    }
}
