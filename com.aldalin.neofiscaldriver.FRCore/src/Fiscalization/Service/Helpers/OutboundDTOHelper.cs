/*
 * Converts values to and from the strings exchanged with the fiscal service. Numbers and booleans
 * are written in the invariant culture, dates in one fixed pattern, and enums through ToString.
 * Parsing goes through the Commons string extensions, and ToDecimal also enforces a limit of two
 * decimal places. The nullable variants turn null into null instead of parsing it.
 */
using System;
using System.Globalization;
using com.aldalin.brasalor.Commons.Exceptions;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers {
	public static class OutboundDTOHelper {
		public static string ToString(DateTimeOffset value) {
			return value.ToStringInvariant(FSCSERVICE_INBOUND_DATE_TIME_FORMAT);
		}
		public static string ToString(Boolean value) {
			// The invariant culture gives "True" or "False".
			return (value.ToString(CultureInfo.InvariantCulture));
		}
		public static string ToString(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}
		public static string ToString(long value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}
		public static string ToString(decimal value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}
		public static string ToString(TaxType value) {
			// An enum's ToString gives its member name, or the bare number for a value that has no
			// defined member.
			return value.ToString();
		}
		public static string ToString(long? value) {
			return (value.HasValue) ? ToString(value.Value) : null;
		}
		public static string ToString(TaxationType? value) {
			return (value.HasValue) ? value.GetValueOrDefault().ToString() : null;
		}
		public static DateTimeOffset ToDateTimeOffset(string value) {
			return value.ParseDateTimeOffset(FSCSERVICE_INBOUND_DATE_TIME_FORMAT);
		}
		public static int ToInt32(string value) {
			return value.ParseInt();
		}
		public static long ToInt64(string value) {
			return value.ParseLong();
		}
		public static decimal ToDecimal(string value) {
			decimal result = value.ParseDecimalExtended();
			// The parsed value must equal its ToRounded form at MAX_SCALE_OF_DECIMAL. If that
			// rounds to two places, 1.234 leaves a difference of 0.004 and throws, while 1.230
			// leaves 0 and passes.
			if ((result - result.ToRounded(MAX_SCALE_OF_DECIMAL)) != 0) {
				throw new DecimalFormatException(value);
			}
			return result;
		}
		public static TaxType ToTaxType(string value) {
			return (value.ParseEnum<TaxType>());
		}
		public static bool? ToNullableBoolean(string value) {
			// Only input that IsNotEmpty accepts is parsed; anything else returns null. The Int64
			// and TaxationType variants below test only for null.
			if (value.IsNotEmpty()) {
				return value.ParseBooleanExtended();
			}else {
				return ((bool?)null);
			}
		}
		public static long? ToNullableInt64(string value) {
			if (value == null) {
				return ((long?)null);
			}else {
				return ToInt64(value);
			}
		}
		public static TaxationType? ToNullableTaxationType(string value) {
			if (value == null) {
				return ((TaxationType?)null);
			}else {
				return value.ParseEnum<TaxationType>();
			}
		}
		/// <summary>
		/// Writing and reading share this pattern, so dates round-trip. 'GMT' is literal text, and
		/// zzz is the offset as a sign, hours and minutes.
		/// </summary>
		private const string FSCSERVICE_INBOUND_DATE_TIME_FORMAT = "dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz";
		private const int MAX_SCALE_OF_DECIMAL = 2;
	}
}
