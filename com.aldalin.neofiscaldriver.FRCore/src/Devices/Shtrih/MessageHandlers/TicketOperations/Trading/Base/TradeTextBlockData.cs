/*
 * Converts a trade item's text block to and from a string. The five marked fields go to positions
 * 0 to 4, and the free text is carried separately. Both directions delegate to
 * TextBlockDataHelper: decoding receives the marked items and the remaining text, and encoding
 * passes the field array and the text. The field order must stay the same in both methods.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base
{
    using System;

    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors;

    public class TradeTextBlockData
    {
        public string ExciseStamp { get; set; }

        public string PhysicalLabel { get; set; }

        public string ProductId { get; set; }

        public string Barcode { get; set; }

        public string MeasureUnitCode { get; set; }

        public string Text { get; set; }
    }

    public static class TradeTextBlockDataHelper
    {
        /// <summary>
        /// Maps the marked items by position; index 0 is ExciseStamp and index 4 is
        /// MeasureUnitCode. The leftover data becomes the normalized Text.
        /// </summary>
        public static TradeTextBlockData DecodeFromString(string source)
        {
            return
                TextBlockDataHelper.DecodeFromString(
                    source,
                    (markedData, remainData) =>
                    new TradeTextBlockData
                    {
                        ExciseStamp = markedData.FetchItem(0),
                        PhysicalLabel = markedData.FetchItem(1),
                        ProductId = markedData.FetchItem(2),
                        Barcode = markedData.FetchItem(3),
                        MeasureUnitCode = markedData.FetchItem(4),
                        Text = NormalizeToMessageHandlerText(remainData)
                    });
        }

        /// <summary>
        /// Replaces each platform newline with a space so the text stays on one line; for example,
        /// "a" + newline + "b" becomes "a b". Empty input gives String.Empty.
        /// </summary>
        private static string NormalizeToMessageHandlerText(string remainData)
        {
            return
                remainData.IsNotEmpty()
                    ? remainData.Replace(Environment.NewLine, " ")
                    : String.Empty;
        }

        /// <summary>
        /// An extension method; the array order must match the FetchItem indices used in
        /// DecodeFromString, or the fields will swap after a round trip.
        /// </summary>
        public static string EncodeToString(this TradeTextBlockData source)
        {
            return
                TextBlockDataHelper.EncodeToString(
                    source, 
                    x => new[]
                    {
                        x.ExciseStamp, x.PhysicalLabel, x.ProductId,
                        x.Barcode, x.MeasureUnitCode
                    }, x => x.Text);
        }
    }
}
