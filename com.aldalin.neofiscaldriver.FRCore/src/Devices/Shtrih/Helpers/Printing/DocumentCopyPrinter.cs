/*
 * Prints a duplicate copy of a fiscal bill on the device printer from bill text, per-line font
 * metadata, document numbers and an optional QR code. Initialize stores a device context and an
 * online processor in static fields that every other method reads, so it has to run before any
 * Print call. A copy requested by document number is first fetched from the online service. On an
 * OnlineFiscalizationException it is rebuilt instead from the signed XML kept in the local sync
 * queue, while the other Print overloads take the data directly. Every path ends in PrintInternal,
 * which frames the bill with duplicate banners, fills placeholders line by line, prints QR codes
 * and marks, and cuts the paper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Placeholders;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS.Document;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;
using com.aldalin.brasalor.FSCCommons.Classes.Placeholders;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing
{
    public static class DocumentCopyPrinter
    {
        /// <summary>
        /// Shared by all calls and set only by Initialize, so calling Initialize again switches
        /// every later copy to the new device context.
        /// </summary>
        private static DeviceContext context;
        private static OnlineFiscalizationProcessor onlineFiscalizationProcessor;

        public static void Initialize(DeviceContext deviceContext)
        {
            context = deviceContext;
            // The processor is built from the context's fiscalization configuration and KKM
            // manager, and only PrintOnlineBill uses it.
            onlineFiscalizationProcessor = new OnlineFiscalizationProcessor(context.FiscalizationConfiguration, context.FiscalMemory.FiscalizationManager.KKMManager);

        }

        /// <summary>
        /// Печатает копию документа по переданнному номеру документа
        /// </summary>
        /// <param name="documentNumber">номер документа</param>
        public static void Print(string documentNumber)
        {
            // Only an OnlineFiscalizationException falls back to the locally stored copy. The
            // plain Exception that PrintOnlineBill raises for a response without a result, and any
            // other failure, reach the caller.
            try
            {
                PrintOnlineBill(documentNumber);
            }
            catch (OnlineFiscalizationException)
            {
                PrintOfflineBill(documentNumber);
            }
        }

        /// <summary>
        /// Печатает копию документа переданного в качестве аргумента
        /// </summary>
        /// <param name="lastOperation">документ, котрый требуется напечатать</param>
        public static void Print(LastOperation lastOperation)
        {
            // The synchronization marker is empty for a document already synchronized with the OFD
            // and the offline marker otherwise; PrintInternal localizes it into the IS_SYNC
            // placeholder. A missing document language falls back to the device default.
            PrintInternal(lastOperation.BillData.Content, lastOperation.BillData.MetaData, lastOperation.OFDDocumentNumber, lastOperation.DocumentNumber, lastOperation.QRCode, lastOperation.IsSynchronizedWithOFD ? "" : "(автономный)", lastOperation.DocumentLanguage ?? context.DocumentLanguage);
        }

        public static void Print(AbstractOperationRequest request, FiscalizationResult<ExtendedBill> response)
        {
            // Same mapping as the LastOperation overload, except that bill text and metadata come
            // from the request, while numbers, QR code, sync flag and language come from the
            // fiscalization result.
            PrintInternal(request.BillContent, request.BillMetaData, response.Result.OFDDocumentNumber, response.Result.DocumentNumber, response.Result.QRCode, response.Result.IsSynchronizedWithOFD ? "" : "(автономный)", response.Result.DocumentLanguage ?? context.DocumentLanguage);
        }

        /// <summary>
        /// Печатает ответ с сервера
        /// </summary>
        /// <param name="documentNumber">номер документа</param>
        private static void PrintOnlineBill(string documentNumber)
        {
            // The request carries the current cashier, the document number and the cash desk code
            // from fiscal memory. PrepareRequest turns it into the string form that
            // GetDocumentCopy takes.
            var result = onlineFiscalizationProcessor.GetDocumentCopy(PrepareRequest(new ExtendedDocumentCopyRequest
            {
                ContextCashier = context.GetCurrentContextCashier(),
                DocumentNumber = documentNumber,
                KKMCashDeskCode = context.FiscalMemory.Info.CashDeskCode
            }));

            // A response without a result becomes an Exception whose message is formatted as
            // (code) message.
            if (result.HasResult)
            {
                PrintInternal(result.Result.BillContent, result.Result.BillMetaData, result.Result.OFDDocumentNumber, result.Result.DocumentNumber, result.Result.QRCode, result.Result.IsSynchronizedWithOFD ? "" : "(автономный)", result.Result.DocumentLanguage ?? context.DocumentLanguage);
            }
            else
                throw new Exception("({0}) {1}".FillWith(result.Code, result.Message));
        }

        /// <summary>
        /// Печатает оффлайн чек
        /// </summary>
        /// <param name="documentNumber">номер документа</param>
        private static void PrintOfflineBill(string documentNumber)
        {
            // Looks up the first queued operation registration whose document number equals this
            // one exactly.
            var registeredLastOperation = DbContext.ExecuteAsSingle(() => DbContext.Filter<RegisterOperationSyncQueueItem>().FirstOrDefault(q => q.DocumentNumber == documentNumber));

            if (registeredLastOperation == null)
                throw new Exception("ККМ находится в режиме оффлайн. По переданному номеру документа не удалось найти операцию.");

			var signedXmlDocument = new XmlDocument();
			// With no resolver set, loading the stored XML does not fetch external entities or
			// DTDs it references.
			signedXmlDocument.XmlResolver = null;
			signedXmlDocument.LoadXml(registeredLastOperation.SignedXml);

            // The device default language is kept unless the signed XML has a DocumentLanguage
            // element, in which case the text of the first one is used.
            var language = context.DocumentLanguage;

            var documentLanguageNode = signedXmlDocument.GetElementsByTagName("DocumentLanguage");

            if (documentLanguageNode.Count > 0)
            {
                language = signedXmlDocument.GetElementsByTagName("DocumentLanguage")[0].InnerText;
            }

            // Content and metadata come from the first BillContent and BillMetaData elements. With
            // no OFD number or QR code passed, the copy is always marked offline, and the OFD_DN
            // placeholder shows the local document number instead.
            PrintInternal(
                signedXmlDocument.GetElementsByTagName("BillContent")[0].InnerText,
                signedXmlDocument.GetElementsByTagName("BillMetaData")[0].InnerText,
                null,
                documentNumber, 
                null,
                "(автономный)",
                language);
		}

        /// <summary>
        /// ofdDocumentNumber and qrCode may be null, as on the offline path; synchronized is the
        /// raw marker text, localized only when it is inserted.
        /// </summary>
        private static void PrintInternal(string billContent, string billMetadata, string ofdDocumentNumber, string documentNumber, byte[] qrCode, string synchronized, string documentLanguage)
        {
            NORMALIZE_BILL_CONTENT_AND_METADATA(ref billContent, ref billMetadata);

            // Content and metadata are split on line feeds into parallel arrays. Without metadata,
            // an array of nulls of the same length is used, so every content line still has a
            // metadata entry.
            var contentLines = billContent.Split('\n');
            var metaData = billMetadata != null ? billMetadata.Split('\n') : new string[contentLines.Length];

            // Line i of the content is printed in the font given by line i of the metadata, so the
            // counts must match; content of five lines with metadata of four aborts before
            // anything is printed.
            if (contentLines.Length != metaData.Length)
            {
                throw new Exception("Длина чека не совпадает с длиной мета данных");
            }

            // Banners are added after the length check and to both arrays at once, keeping them
            // aligned.
            MARK_AS_DUPLICATE(ref contentLines, ref metaData, documentLanguage);

            IEnumerator contentEnumerator = contentLines.GetEnumerator();
            IEnumerator jsonEnumerator = metaData.GetEnumerator();
            
            // State for a QR mark that spans several lines: the flag is set on the opening line,
            // and each line's text is joined without separators until a line ends with ']'.
            bool isMarkContent = false;
            var barcode = string.Empty;

            while (contentEnumerator.MoveNext() && jsonEnumerator.MoveNext())
            {
                var it = (string)contentEnumerator.Current;
                var itJson = (string)jsonEnumerator.Current;

                // The font width is used only when a QR code is printed as wrapped text.
                PrinterFont font = itJson.ParseMetadata();
                byte lineWidth = context.Printer.FontLineLength(font);

                if (it.Contains(BillContentPlaceholders.OFD_DN.Placeholder))
                {
                    // When the OFD document number is empty, the local document number followed by
                    // the localized offline marker is printed in its place.
                    it = it.ReplacePlaceholder(BillContentPlaceholders.OFD_DN.Placeholder, ofdDocumentNumber.IfEmpty(documentNumber + "(автономный)".Localize(documentLanguage)), ' ');
                }

                if (it.Contains(BillContentPlaceholders.DN.Placeholder))
                {
                    it = it.ReplacePlaceholder(BillContentPlaceholders.DN.Placeholder, documentNumber, ' ');
                }

                // A QR_CODE line prints either the code image alone or, in string mode, the whole
                // line with the code's UTF-8 text inserted, wrapped to the font width and printed
                // piece by piece. Without QR data the line is skipped entirely.
                if (it.Contains(BillContentPlaceholders.QR_CODE.Placeholder))
                {
                    if (qrCode.IsNotEmpty())
                    {
                        if (context.PrintQRCodeAsString)
                        {
                            string stringQRCode = Encoding.UTF8.GetString(qrCode);
                            string strContent = it.ReplacePlaceholder(BillContentPlaceholders.QR_CODE.Placeholder, stringQRCode, ' ');
                            string resultingString = strContent.WrapSmartTo((int) lineWidth, "\n");

                            string[] resultingStrings = resultingString.Split('\n');
                            
                            foreach (var s in resultingStrings)
                            {
                                context.Printer.PrintFontString(font, s);
                            }
                        }
                        else
                        {
                            // PrintQRCode forces image mode, because string mode is handled above.
                            PrintQRCode(qrCode);
                        }
                    }
                }
                else if (it.TrimStart().StartsWith(BillContentPlaceholders.LINE.Placeholder))
                {
                    new GraphicLinePlaceholderPrinter(context).Print();
                }
                else
                {
                    // A line opening with '[' and the QR_CODE_MARK code followed by ':' starts a
                    // mark. Lines inside a mark are only collected and are never printed as text.
                    if (it.TrimStart().StartsWith("[{0}:".FillWith(BillContentPlaceholders.QR_CODE_MARK.Code)))
                    {
                        isMarkContent = true;
                    }

                    if (isMarkContent)
                    {
                        barcode += it;

                        // Once a line ends with ']', the collected text is decoded and printed as
                        // a mark, the state is reset, and continue skips the text printing below.
                        // If Found rejects the extracted data, nothing is printed for the mark.
                        if (it.TrimEnd().EndsWith("]"))
                        {
                            var rawBarcode = ExtractQRCodeData(barcode);

                            if (rawBarcode.Found())
                            {
                                new QRCodeMarkPlaceholderPrinter(context, rawBarcode).Print();
                            }

                            isMarkContent = false;
                            barcode = string.Empty;
                            continue;
                        }
                    }

                    // The sync marker is localized in the document language before it replaces
                    // IS_SYNC.
                    if (it.Contains(BillContentPlaceholders.IS_SYNC.Placeholder))
                    {
                        it = it.ReplacePlaceholder(BillContentPlaceholders.IS_SYNC.Placeholder, synchronized.Localize(documentLanguage), ' ');
                    }

                    // Lines of an unfinished mark are not printed, and if the bill ends before a
                    // closing ']', the collected mark is dropped.
                    if (!isMarkContent)
                    {
                        context.Printer.PrintFontString(font, it);
                    }
                }
            }

            // A single cut is made after the last line, which is the trailing banner.
            context.Printer.PerformSafeKnifeCut();
        }

        /// <summary>
        /// Takes everything after the first ':' and drops the last character, expected to be the
        /// closing ']'. For [code:abc] the tail is :abc], five characters long, which gives the
        /// UTF-8 bytes of abc. Null is returned when there is no colon, or when the tail has two
        /// characters or fewer, as in [code:].
        /// </summary>
        private static byte[] ExtractQRCodeData(string qrCodeDescriptionString)
        {
            var trimmedQrCodeDecriptionString = qrCodeDescriptionString.Trim();

            var fdStart = trimmedQrCodeDecriptionString.IndexOf(':');

            if (fdStart == -1) return null;

            var tail = trimmedQrCodeDecriptionString.Substring(fdStart);

            if (tail.Length <= 2) return null;

            // отрезаем двоеточие и ребро [0..0]
            var barcodeValue = tail.Substring(1, tail.Length - 2);

            return Encoding.UTF8.GetBytes(barcodeValue);
        }

        /// <summary>
        /// Image mode is forced, and the ECC level, scale and fill factor come from the context's
        /// QR code configuration.
        /// </summary>
        private static void PrintQRCode(byte[] sourceData)
        {
            new QRCodePrinter(context)
                .SetPrintMode(false)
                .SetPrinter(context.Printer)
                .SetECCLevel(context.QRCodeConfiguration.ECCLevel)
                .SetScale(context.QRCodeConfiguration.Scale)
                .SetGraphicAreaFillFactor(context.QRCodeConfiguration.GraphicAreaFillFactor)
                .Print(sourceData);
        }

        private static String PrepareRequest(IOperationRequest request)
        {
            return OperationRequestHelper.PrepareRequest(request);
        }

        /// <summary>
        /// Converts CRLF to LF and removes one trailing line feed, so that Split in PrintInternal
        /// yields no empty last entry. Empty metadata becomes null, and then only the content is
        /// trimmed. Otherwise both are trimmed, but only when both end with a line feed. a\nb\n
        /// with m1\nm2\n becomes two lines each, while a\nb\n with m1\nm2 stays three against two
        /// and fails the length check.
        /// </summary>
        static void NORMALIZE_BILL_CONTENT_AND_METADATA(ref string billContent, ref string billMetadata)
        {
            billContent = billContent.Replace("\r\n", "\n");

            if (billMetadata.IsEmpty())
            {
                billMetadata = null;

                if (billContent.EndsWith("\n"))
                {
                    billContent = billContent.Substring(0, billContent.Length - 1);
                }
            }
            else
            {
                billMetadata = billMetadata.Replace("\r\n", "\n");

                if (billContent.EndsWith("\n") && billMetadata.EndsWith("\n"))
                {
                    billContent = billContent.Substring(0, billContent.Length - 1);
                    billMetadata = billMetadata.Substring(0, billMetadata.Length - 1);
                }
            }
        }

        /// <summary>
        /// Adds a three-line banner before and after the bill: an asterisk line, the localized
        /// [ДУБЛИКАТ] caption centered, and another asterisk line, all sized to the normal font
        /// width. For a width of 32, each separator is 32 asterisks. Each banner line gets NORMAL
        /// font metadata, so content and metadata both grow by six entries and stay equal in
        /// length.
        /// </summary>
        static void MARK_AS_DUPLICATE(ref string[] content, ref string[] metadata, string documentLanguage)
        {
            byte lineWidth = context.Printer.NormalFontLineLength();

            var separatorLine = new string('*', lineWidth);
            var captionLine = "[ДУБЛИКАТ]".Localize(documentLanguage).AlignCenter(lineWidth);

            var duplicateContentLines = new[] { separatorLine, captionLine, separatorLine };

            var duplicateMetadata = PrinterFont.NORMAL.ToMetadata();
            var duplicateMetadataLines = new[] { duplicateMetadata, duplicateMetadata, duplicateMetadata };

            content = duplicateContentLines.Concat(content).Concat(duplicateContentLines).ToArray();
            metadata = duplicateMetadataLines.Concat(metadata).Concat(duplicateMetadataLines).ToArray();
        } 

    }
}
