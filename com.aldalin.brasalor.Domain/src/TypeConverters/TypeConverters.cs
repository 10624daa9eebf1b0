/*
 * Two converters turn a sequence of code strings into a list of the matching fixed instances, one
 * for third-party data types and one for user roles. Entity properties point to them through
 * TypeConverter attributes.
 */
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem;
using com.aldalin.brasalor.Domain.Entities.Users;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace com.aldalin.brasalor.Domain.TypeConverters
{
    public class TPSInterfaceDataTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Accepts any source type assignable to IEnumerable&lt;string&gt;, such as string[] or
        /// List&lt;string&gt;; a lone string is IEnumerable&lt;char&gt;, so it goes to the base
        /// converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IEnumerable<string>).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var codes = value as IEnumerable<string>;
            // Codes map through GetByCode in order, so {"SELL_AND_RETURN", "X"} yields a two-item
            // list whose second entry is null.
            if (codes != null)
            {
                return codes.Select(TPSInterfaceDataType.GetByCode).ToList();
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    public class UserRolesTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IEnumerable<string>).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Unknown role codes become null entries rather than being dropped, so positions match
            // the input.
            var codes = value as IEnumerable<string>;
            if (codes != null)
            {
                return codes.Select(UserRole.GetByCode).ToList();
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
