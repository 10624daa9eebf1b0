/*
 * Splits the receipt text and its metadata into lines and builds one row per logical line. Lines
 * are joined while a bracket placeholder is still open, so a placeholder split across lines
 * becomes one row. Each finished row has its number placeholders filled and the offline mark
 * applied before RowFactory picks its row type. Reading stops after the first row holding a
 * receipt link.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.FSCCommons.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public static class BillContentParser {
        public static BillContentParsedData Parse(FiscalItemBillDetails fiscalItemContext) {
            var parsedResult = new BillContentParsedData {Data = new List<AbstractBillContentRow>()};

            string[] billContentRows = Split( fiscalItemContext.BillContent );
            string[] billMetaDataRows = Split( fiscalItemContext.BillMetaData );
            
            string strBuf = "";
            for (int s = 0; s < billContentRows.Length; s++) {
                // Lines are concatenated without a separator, so a placeholder split across lines
                // is rejoined exactly.
                strBuf += billContentRows[ s ];

                //Проверяем что чек не был разделен на строки чека
                if (IsPlaceholderNotClosed( strBuf ) && s < billContentRows.Length - 1)
                    continue;

                string rowMetaData = GetRowMetadata( billMetaDataRows, s );

                bool isOFDQrCodeString = IsOFDQrCodeString( strBuf );
                if (isOFDQrCodeString) {
                    // With offline registration the QR row is dropped entirely. Otherwise the
                    // whole row is reduced to the bare QR placeholder, discarding any text around
                    // it.
                    if (fiscalItemContext.IsRegisteredInOFDOffline) {
                        strBuf = "";
                        continue;
                    }

                    strBuf = BillContentPlaceholders.QR_CODE.Placeholder;
                }

                strBuf = ReplaceOFD_DNPlaceholders( strBuf, fiscalItemContext, fiscalItemContext.DocumentLanguage );
                strBuf = BillContentPlaceholders.ReplaceOFDDocumentNumberToOfflineMode( strBuf, fiscalItemContext );

                parsedResult.Data.Add( CreateRow( strBuf, fiscalItemContext, rowMetaData ) );

                // Stops after the link row, which has already been added, so lines after it are
                // not read.
                bool isOldServerUrlCheck = BillContentPlaceholders.IsOldCheck( strBuf );
                if (isOldServerUrlCheck) {
                    break;
                }

                strBuf = "";
            }

            return parsedResult;
        }

        private static AbstractBillContentRow CreateRow(string text, FiscalItemBillDetails fiscalItem, string billMetadata) {
            return RowFactory.CreateRow( text, billMetadata, fiscalItem );
        }

        private static string ReplaceOFD_DNPlaceholders(string text, FiscalItemBillDetails fiscalItem, string documentLanguage)
        {
            // With no OFD number, the document number plus the localized offline mark is used
            // instead. The sync mark is empty only when the document is synchronized with the OFD.
            text = BillContentPlaceholderHelper.AssignOfdDocumentNumber(text, fiscalItem.OFDDocumentNumber.IfEmpty(fiscalItem.DocumentNumber + "(автономный)".Localize(documentLanguage)) );
            text = BillContentPlaceholderHelper.AssignDocumentNumber( text, fiscalItem.DocumentNumber );
            text = BillContentPlaceholderHelper.AssignIsSyncMark(text, fiscalItem.IsSynchronizedWithOFD ? string.Empty : "(автономный)".Localize(documentLanguage));
            return text;
        }

        private static bool IsOFDQrCodeString(string rowText) {
            return rowText.Contains( BillContentPlaceholders.QR_CODE.Placeholder );
        }

        private static bool IsPlaceholderNotClosed(string rowText)
        {
            // More opening than closing brackets means the row continues on the next line.
            var open = rowText.Split( "[" ).Length - 1;
            var close = rowText.Split( "]" ).Length - 1;

            return open > close;
        }

        private static string GetRowMetadata(string[] billMetaDataRows, int i) {
            // Missing, empty or out-of-range metadata falls back to the NORMAL code.
            return ( !billMetaDataRows.IsEmpty() && billMetaDataRows.Length > i ? billMetaDataRows[ i ] : null ).IfEmpty( BillMetadataType.NORMAL.Code );
        }

        private static string[] Split(string sourse) {
            // CRLF is normalised to LF before splitting, and empty input yields no lines.
            return sourse.IsNotEmpty() ? sourse.Replace("\r\n", "\n").Split( '\n' ) : new string[0];
        }
    }
}
