using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Commons.Helpers.Enums
{
    public static class EnumHelper
    {
        /// <summary>The member named by the text (case ignored).</summary>
        public static TEnum Parse<TEnum>(this string value) where TEnum : struct
        {
            return (TEnum)Enum.Parse(typeof(TEnum), value.Trim(), true);
        }

        public static IEnumerable<TEnum> GetValues<TEnum>() where TEnum : struct
        {
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
        }

        /// <summary>Whether the value (a member or a number) is one of TEnum's members.</summary>
        public static bool IsDefined<TEnum>(object value) where TEnum : struct
        {
            return value != null && Enum.IsDefined(typeof(TEnum), value);
        }
    }
}
