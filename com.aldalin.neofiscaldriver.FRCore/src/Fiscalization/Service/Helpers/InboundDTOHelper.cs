/*
 * Converts between DateTimeOffset values and XML Schema date-time strings using XmlConvert.
 * Parsing goes through ToNullableDateTimeOffset, and the non-nullable variant wraps it. A single
 * static ParametersContainer is created with its switch set to false in the static constructor.
 * When that switch is true, every parsed value is shifted to the machine's local offset.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers
{
    public static class InboundDTOHelper
    {
        public class ParametersContainer
        {
            public Boolean EMULATE_DATETIME_PARSING_BEHAVIOUR
            {
                get;
                set;
            }
        }

        public static ParametersContainer Parameters { get; }

        static InboundDTOHelper()
        {
            Parameters = new ParametersContainer()
            {
                EMULATE_DATETIME_PARSING_BEHAVIOUR = false
            };
        }

        public static String ToString(DateTimeOffset value)
        {
            return System.Xml.XmlConvert.ToString(value);
        }

        public static String ToString(DateTimeOffset? value)
        {
            return 
                value
                    .HasValue ?
                        ToString(value.Value) :
                            null;
        }

        public static DateTimeOffset ToDateTimeOffset(String value)
        {
            // A null string gives default(DateTimeOffset) instead of null, so callers cannot tell
            // a missing value from that default.
            return ToNullableDateTimeOffset(value).GetValueOrDefault();
        }

        public static DateTimeOffset? ToNullableDateTimeOffset(String value)
        {
            if (value == null)
            {
                return null;
            }

            var obtainedDateTime =
                System.Xml.XmlConvert.ToDateTimeOffset(
                    value);

            // ToLocalTime keeps the same instant but rewrites the offset to the local one. For
            // example, 10:00+00:00 becomes 13:00+03:00 on a machine at +03:00.
            if (Parameters.EMULATE_DATETIME_PARSING_BEHAVIOUR)
            {
                obtainedDateTime =
                    obtainedDateTime.ToLocalTime();
            }

            return obtainedDateTime;
        }
    }
}
