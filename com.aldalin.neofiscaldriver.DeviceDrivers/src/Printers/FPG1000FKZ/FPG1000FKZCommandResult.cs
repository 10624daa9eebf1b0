/*
 * Parses a fiscal printer reply. The data bytes are decoded to text, a leading "P" or "F" tab
 * marker sets the error status, and the remaining text is split on tabs into Parameters. For a
 * failed reply the first two fields are also kept as ErrorCode and ErrorMessage. The separate
 * status bytes always go to FPG1000FKZByteStatus.
 */
using System;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Statuses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ
{
    public class FPG1000FKZCommandResult : ASCII
    {
        public string[] Parameters { get; private set; }
        public FPG1000FKZErrorStatus ErrorStatus { get; private set; }
        public string ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public FPG1000FKZByteStatus Status { get; private set; }

        public FPG1000FKZCommandResult(Encoding defaultEncoding, byte[] data, byte[] status)
        {
            // If data is empty, Parameters, ErrorCode and ErrorMessage stay null and ErrorStatus
            // keeps its default; only Status is set.
            if (data.IsNotEmpty())
            {
                var source = defaultEncoding.GetString(data, 0, data.Length);

                if (TrimStart(ref source, "P\t", StringComparison.OrdinalIgnoreCase))
                {
                    ErrorStatus = FPG1000FKZErrorStatus.Processed;
                }
                else if (TrimStart(ref source, "F\t", StringComparison.OrdinalIgnoreCase))
                {
                    ErrorStatus = FPG1000FKZErrorStatus.Failed;
                }
                else
                {
                    // A reply with neither marker counts as processed.
                    ErrorStatus = FPG1000FKZErrorStatus.Processed;
                }

                // One trailing tab is removed so that Split yields no empty last field. For
                // example, "F\t00\tmsg\t" loses its marker and tab to become "00\tmsg", which
                // gives ErrorCode "00" and ErrorMessage "msg".
                TrimEnd(ref source, "\t", StringComparison.OrdinalIgnoreCase); // with response "48\tF\t00\t123\t456\t"

                var splittedResult = source.Split('\t');

                if (ErrorStatus == FPG1000FKZErrorStatus.Failed)
                {
                    if (splittedResult.Length > 0)
                        ErrorCode = splittedResult[0];

                    if (splittedResult.Length > 1)
                        ErrorMessage = splittedResult[1];
                }

                // For failed replies, Parameters still include the code and message fields.
                Parameters = splittedResult.ToArray();
            }

            Status = new FPG1000FKZByteStatus(status);
        }

        /// <summary>
        /// Strips the value only when it starts the string. IndexOf finds the first match, so a
        /// match found elsewhere returns false and leaves source unchanged.
        /// </summary>
        private static bool TrimStart(ref string source, string value, StringComparison stringComparison)
        {
            var indexOf = source.IndexOf(value, stringComparison);

            if (indexOf != 0)
                return false;

            source = source.Remove(indexOf, value.Length);

            return true;
        }

        /// <summary>
        /// Strips the value only when its last occurrence ends exactly at the end of the string,
        /// and at most one copy is removed.
        /// </summary>
        private static bool TrimEnd(ref string source, string value, StringComparison stringComparison)
        {
            var lastIndexOf = source.LastIndexOf(value, stringComparison);

            if (lastIndexOf < 0 || lastIndexOf != source.Length - value.Length)
                return false;

            source = source.Remove(lastIndexOf, value.Length);

            return true;
        }
    }
}
