/*
 * Stand-in for the one-dimensional encoders of the MessagingToolkit barcode library
 * (MessagingToolkit.Barcode.OneD): the EAN-13 module pattern, made by ZXing.Net.
 */
using System.Collections.Generic;

namespace MessagingToolkit.Barcode.OneD
{
    public abstract class OneDEncoder
    {
        public abstract BitMatrix Encode(string contents, BarcodeFormat format, int width, int height, Dictionary<EncodeOptions, object> hints);
    }

    public class EAN13Encoder : OneDEncoder
    {
        public override BitMatrix Encode(string contents, BarcodeFormat format, int width, int height, Dictionary<EncodeOptions, object> hints)
        {
            return new BitMatrix(new ZXing.OneD.EAN13Writer().encode(contents, BitMatrix.ToFormat(format), width, height, BitMatrix.ToHints(hints)));
        }
    }
}
