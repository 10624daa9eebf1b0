/*
 * Converts close-ticket text blocks between a string and CloseTicketTextBlockData through the
 * shared TextBlockDataHelper. Decoding reads the four marked items by position and flattens the
 * remaining text to one line. Encoding hands back the same four fields in the same order, so the
 * two directions stay symmetric.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket
{
    public static class CloseTicketTextBlockDataHelper
    {
        public static CloseTicketTextBlockData DecodeFromString(string source)
        {
            // Indexes 0 to 3 must match the array order in EncodeToString, or fields would swap on
            // a round trip.
            return TextBlockDataHelper.DecodeFromString(source,
                (string[] markedData, string remainData) => new CloseTicketTextBlockData()
                {
                    CustomerEmail = markedData.FetchItem(0),
                    CustomerPhone = markedData.FetchItem(1),
                    CustomerBIN = markedData.FetchItem(2),
                    Tag = markedData.FetchItem(3),
                    Text = NormalizeToMessageHandlerText(remainData)
                });
        }

        /// <summary>
        /// Replaces each Environment.NewLine with a space, so "A" + NewLine + "B" becomes "A B";
        /// when IsNotEmpty is false the result is string.Empty.
        /// </summary>
        private static string NormalizeToMessageHandlerText(string remainData)
        {
            return remainData.IsNotEmpty() ? remainData.Replace(Environment.NewLine, " ") : string.Empty;
        }

        /// <summary>
        /// Text is passed as the unmarked remainder, which DecodeFromString then reads back as
        /// remainData.
        /// </summary>
        public static string EncodeToString(this CloseTicketTextBlockData source)
        {
            return TextBlockDataHelper.EncodeToString(source,
                x => new[] { x.CustomerEmail, x.CustomerPhone, x.CustomerBIN, x.Tag },
                x => x.Text);
        }
    }
}
