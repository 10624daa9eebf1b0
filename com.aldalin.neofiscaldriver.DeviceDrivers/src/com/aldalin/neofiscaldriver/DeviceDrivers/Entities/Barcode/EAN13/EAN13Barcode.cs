/*
 * Builds an EAN-13 barcode model from digits. It computes the 13-character content and renders it
 * with MessagingToolkit's EAN13Encoder at the requested size with no margin. It takes row 0 of the
 * bit matrix with blank modules trimmed from both ends. It then cuts that row into module-wide
 * Line slices, grouped into digit and guard parts in barcode order. Each digit part carries its
 * content character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessagingToolkit.Barcode;
using MessagingToolkit.Barcode.OneD;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13.Parts;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Entities.Barcode.EAN13
{
    public class EAN13Barcode
    {
        public EAN13Barcode(string data, int width, int height)
        {
            Content = CalculateContent(data);

            OneDEncoder writer = new EAN13Encoder();

            var bitMatrix = writer.Encode(Content, MessagingToolkit.Barcode.BarcodeFormat.EAN_13, width, height, 
                new Dictionary<EncodeOptions, object>() { { EncodeOptions.Margin, 0 } });

            // Trimming the false bits at both ends makes element 0 the first bar of the start
            // guard, which SplitOnLines relies on to measure module width.
            var cutted = Enumerable.Range(0, bitMatrix.Width).Select(x => bitMatrix.Get(x, 0))
                .SkipWhile(y => !y).Reverse().SkipWhile(y => !y).Reverse().ToList();
            
            Parts = Parse(cutted, Content).ToArray();
        }

        /// <summary>
        /// Digits at indexes 0, 2, …, 10 count once and those at indexes 1, 3, …, 11 count three
        /// times, and the check digit brings the total up to a multiple of 10. For 400638133393 the
        /// sums are 20 + 69 = 89, giving 10 − 9 = 1 and content 4006381333931. Characters after the
        /// twelfth are ignored.
        /// </summary>
        public static string CalculateContent(string data)
        {
            try
            {
                string content12 = data.Substring(0, 12);

                int oddSum = 0;
                int evenSum = 0;

                for (int i = 0; i < content12.Length; i++)
                {
                    if (i % 2 == 0)
                        evenSum += Int32.Parse(content12.Substring(i, 1));
                    else
                        oddSum += Int32.Parse(content12.Substring(i, 1)) * 3;
                }

                int checkDigit = 10 - (oddSum + evenSum) % 10;

                if (checkDigit == 10) checkDigit = 0;

                // checkDigit is always 0 to 9 here, so its first character is the whole digit.
                return content12 + checkDigit.ToString()[0];
            }
            catch (Exception ex)
            {
                // Input shorter than 12 characters fails in Substring, and a non-digit fails in
                // Int32.Parse; both are wrapped here.
                throw new Exception("Error calculating check digit", ex);
            }
            

        }

        public string Content { get; private set; }
        public BasePart[] Parts { get; private set; }


        /// <summary>
        /// Consumes 102 module lines: 7 for the leading digit, 3 for the start guard, 6 × 7 for the
        /// left digits, 5 for the centre guard, 6 × 7 for the right digits and 3 for the end guard.
        /// The leading digit's 7 lines are the blank padding added by SplitOnLines, because that
        /// digit has no bars of its own. The content characters are consumed in order by the 13
        /// digit parts.
        /// </summary>
        static IEnumerable<BasePart> Parse(List<bool> source, string content)
        {
            var lines = SplitOnLines(source);
            Queue<char> charSource = new Queue<char>(content);

            //первая цифра
            var firstDigit = new DigitPart(charSource.Dequeue());
            for (int i = 0; i < 7; i++) firstDigit.Add(lines.Dequeue());
            yield return firstDigit;

            //первый защитный отступ
            var startGuard = new GuardPart();
            for (int i = 0; i < 3; i++) startGuard.Add(lines.Dequeue());
            yield return startGuard;

            //левая группа цифр
            for (int i = 0; i < 6; i++)
            {
                var digit = new DigitPart(charSource.Dequeue());
                for (int j = 0; j < 7; j++) digit.Add(lines.Dequeue());
                yield return digit;
            }

            //центральный защитный отступ
            var centerGuard = new GuardPart();
            for (int i = 0; i < 5; i++) centerGuard.Add(lines.Dequeue());
            yield return centerGuard;

            //правая группа цифр
            for (int i = 0; i < 6; i++)
            {
                var digit = new DigitPart(charSource.Dequeue());
                for (int j = 0; j < 7; j++) digit.Add(lines.Dequeue());
                yield return digit;
            }

            //второй защитный отступ
            var endGuard = new GuardPart();
            for (int i = 0; i < 3; i++) endGuard.Add(lines.Dequeue());
            yield return endGuard;
        }

        /// <summary>
        /// The index of the first false bit is the width of the start guard's first one-module bar,
        /// so w is pixels per module. Seven blank modules are prepended for the leading digit, and
        /// the row is then cut into w-bit lines. For example, a 190-bit row with w = 2 grows to 204
        /// bits, which gives 102 lines. This changes the caller's list.
        /// </summary>
        static Queue<Line> SplitOnLines(List<bool> source)
        {
            var w = source.IndexOf(false);

            source.InsertRange(0, new bool[w * 7]);

            int height = source.Count / w;
            Queue<Line> result = new Queue<Line>(height);
            for (int i = 0; i < height; i++)
            {
                var line = source.Skip(i * w).Take(w).ToArray();
                result.Enqueue(new Line(i, line));
            }

            return result;
        }
    }

    /// <summary>
    /// One module-wide vertical slice of the barcode. Index counts from 0 and includes the 7
    /// padding lines.
    /// </summary>
    public class Line
    {
        public Line(int index, bool[] bits)
        {
            Index = index;
            Bits = bits;
        }

        public int Index { get; private set; }
        public bool[] Bits { get; private set; }

        public int Width
        {
            get { return Bits.Length; }
        }
    }
}
