/*
 * Stores a DateTimeOffset as text of at most 40 characters. Format writes the UTC time with seven
 * fractional digits, then '@', the offset's sign and its hours and minutes. Parse splits at '@'
 * and rebuilds the same instant and offset. A NULL column reads as null, and null writes NULL.
 */
using System;
using System.Data.Common;
using System.Globalization;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Mappings.Types
{
    /// <summary>
    /// DATETIMEOFFSET в виде текста "yyyy-MM-dd HH:mm:ss.fffffff@+hh:mm": время UTC и смещение,
    /// в том же виде, в каком его пишут обновления структуры хранилища.
    /// </summary>
    public class DateTimeOffsetUserType : IUserType
    {
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss.fffffff";

        public SqlType[] SqlTypes => new[] { SqlTypeFactory.GetString(40) };

        public Type ReturnedType => typeof(DateTimeOffset);

        public bool IsMutable => false;

        public new bool Equals(object x, object y) => object.Equals(x, y);

        public int GetHashCode(object x) => x.GetHashCode();

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            int index = rs.GetOrdinal(names[0]);

            return rs.IsDBNull(index) ? null : (object)Parse(rs.GetString(index));
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            cmd.Parameters[index].Value = value == null ? (object)DBNull.Value : Format((DateTimeOffset)value);
        }

        public object DeepCopy(object value) => value;

        public object Replace(object original, object target, object owner) => original;

        public object Assemble(object cached, object owner) => cached;

        public object Disassemble(object value) => value;

        private static string Format(DateTimeOffset value)
        {
            TimeSpan offset = value.Offset;

            // The sign is added by hand because a TimeSpan custom format drops it. An offset of
            // -03:30 formats as '03:30', so the text ends '@-03:30'.
            return value.UtcDateTime.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture) + "@" +
                   (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
        }

        private static DateTimeOffset Parse(string value)
        {
            string[] parts = value.Split('@');

            // AssumeUniversal with AdjustToUniversal yields a Utc-kind value. The DateTimeOffset
            // built from it therefore has offset zero before ToOffset moves it to the stored
            // offset, without changing the instant.
            DateTime utcDateTime = DateTime.ParseExact(parts[0], DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            // Substring(1) skips the sign, which is applied when the result is built.
            TimeSpan offset = TimeSpan.ParseExact(parts[1].Substring(1), @"hh\:mm", CultureInfo.InvariantCulture);

            return new DateTimeOffset(utcDateTime).ToOffset(parts[1][0] == '-' ? offset.Negate() : offset);
        }
    }
}
