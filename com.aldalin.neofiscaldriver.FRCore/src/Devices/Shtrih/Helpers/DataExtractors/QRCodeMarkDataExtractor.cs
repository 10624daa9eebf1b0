/*
 * Builds the byte payload for a QR mark from device configuration, fiscal counters and an
 * operation request. ExtractData returns null when the mark is disabled. Otherwise it registers a
 * getter for each data-part code it can supply and calls the getters in the configured part order.
 * It then serializes and concatenates their values and Base64-encodes the bytes. Finally it joins
 * the recipient code, the message version and that text with '|' and returns the result as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors
{
    public class QRCodeMarkDataExtractor
    {
        private readonly DeviceContext deviceContext;

        public QRCodeMarkDataExtractor(DeviceContext deviceContext)
        {
            this.deviceContext = deviceContext;
        }

        public byte[] ExtractData(AbstractComplexOperationRequest request)
        {
			if (!deviceContext.QRCodeMarkConfiguration.Enabled)
			{
				return null;
			}

            AssertionHelper
                .AssertIsNotEmpty(deviceContext.QRCodeMarkConfiguration.DataParts)
                .Return("QRCodeMarkConfiguration.DataParts не может быть пустым");

            var dataExtractors = ProvideDataExtractors(deviceContext, request);
            var extractedValues = ExecuteDataExtractors(deviceContext, dataExtractors);

            return ConstructResult(deviceContext.QRCodeMarkConfiguration.RecepientCode, deviceContext.QRCodeMarkConfiguration.MessageVersion, Convert.ToBase64String(extractedValues));
        }

        /// <summary>
        /// A getter is registered only when its source exists. With no KKMManager, CountersManager
        /// or request, the matching codes are absent, and a configured part that names one makes
        /// the lookup in ExecuteDataExtractors throw KeyNotFoundException. Values are read only
        /// when a getter runs.
        /// </summary>
        private static Dictionary<String, Func<Object>> ProvideDataExtractors(DeviceContext deviceContext, AbstractComplexOperationRequest request)
        {
            var dataExtractors = new Dictionary<String, Func<Object>>();
            
            var fiscalizationManager = deviceContext.FiscalMemory.FiscalizationManager;

            if (fiscalizationManager.KKMManager != null)
            {
                dataExtractors[QRCodeMarkDataPart.BIN.Code] = () => fiscalizationManager.KKMManager.BIN;
                dataExtractors[QRCodeMarkDataPart.RNM.Code] = () => fiscalizationManager.KKMManager.RNM;
            }

            if (fiscalizationManager.CountersManager != null)
            {
                // The counter value plus one is used, so a counter at 41 yields 42.
                dataExtractors[QRCodeMarkDataPart.DOCUMENT_NUMBER.Code] = () => fiscalizationManager.CountersManager.DocumentNumber.Value + 1;
            }

            if (request != null)
            {
                dataExtractors[QRCodeMarkDataPart.OPERATION_DATE_TIME.Code] = () => request.OperationDateTime;
                dataExtractors[QRCodeMarkDataPart.AMOUNT.Code] = () => request.Amount;
                dataExtractors[QRCodeMarkDataPart.TOTAL_ITEMS_QUANTITY.Code] = () => request.Items.Sum(x => x.Quantity);
                dataExtractors[QRCodeMarkDataPart.TOTAL_ITEMS_COUNT.Code] = () => request.Items.Count;
                dataExtractors[QRCodeMarkDataPart.CLIENT_SYSTEM_GUID.Code] = () => request.ClientSystemGUID;
            }

            return dataExtractors;
        }

        private static byte[] ExecuteDataExtractors(DeviceContext deviceContext, Dictionary<String, Func<Object>> dataExtractors)
        {
            var result = new List<Byte>();

            // The configured order fixes the byte order in the payload, and a part listed twice is
            // serialized twice.
            foreach (var markDataRequestPart in deviceContext.QRCodeMarkConfiguration.DataParts)
            {
                result.AddRange(Serialize4QR_B(dataExtractors[markDataRequestPart.Code]()));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Picks the encoding by runtime type: strings become UTF-8 plus a zero terminator, and
        /// Int32 and Int64 values go through BitConverter in the machine's byte order. Any other
        /// type, null included, throws NotSupportedException.
        /// </summary>
        private static byte[] Serialize4QR_B(Object source)
        {
            if (source is String)
            {
                var value = ((String) source);
                var bytes = Encoding.UTF8.GetBytes(value);
                return bytes.Concat(new byte[] { 0x00 }).ToArray();
            }
            else if (source is Int32)
            {
                var value = (Int32)source;
                return BitConverter.GetBytes(value);
            }
            else if (source is Decimal)
            {
                var value = (Decimal)source;
                // Decimals become hundredths truncated toward zero, so 12.345 gives 1234; a value
                // outside the Int64 range throws OverflowException.
                var intValue = (Int64)(value * 100);
                return BitConverter.GetBytes(intValue);
            }
            else if (source is DateTimeOffset)
            {
                var dateValue = ((DateTimeOffset) source);

                var datePoint = dateValue.ToUniversalTime();
                var unixZeroPoint = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

                // Whole seconds since the Unix epoch in UTC; any fraction of a second is dropped.
                var intValue = (Int64)datePoint.Subtract(unixZeroPoint).TotalSeconds;
                return BitConverter.GetBytes(intValue);
            }
            else if (source is Guid)
            {
                var value = ((Guid)source);
                var sourceBytes = value.ToByteArray();
                var convertFactors = new Byte[] { 0x03, 0x02, 0x01, 0x00, 0x05, 0x04, 0x07, 0x06, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
                // ToByteArray stores the first three GUID fields little-endian; this reordering
                // reverses those fields so the bytes follow the GUID's textual order.
                return convertFactors.Select(x => sourceBytes[x]).ToArray();
            }

            throw new NotSupportedException();
        }

        private static Byte[] ConstructResult(params Object[] items)
        {
            // Each item is followed by '|' and trailing pipes are then trimmed, so ("R", 2,
            // "AAEC") gives "R|2|AAEC". A null item becomes empty, and empty trailing items lose
            // their separators too.
            var value = items.Aggregate(String.Empty, (current, x) => current + x + "|").TrimEnd(new Char[] { '|' });
            return Encoding.UTF8.GetBytes(value);
        }

    }
}
