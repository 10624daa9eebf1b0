/*
 * Base for user rows that hold a password and a 21-character requisites field, with Number
 * narrowing the base row number to a byte.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base
{
    public abstract class AbstractUser : AbstractTableRow
    {
        public uint Password
        {
            set { GetUIntField(1).Value = value; }
            get { return GetUIntField(1).Value; }
        }

        public string Requisites
        {
            set { GetStringField(2).Value = value; }
            get { return GetStringField(2).Value; }
        }

        public byte Number
        {
            get{ return (byte)base.Number; }
        }

        protected AbstractUser(ITableStorage table, byte number)
            : base(table, number)
        {
            // The password is a 4-byte value within 0..99999999 that defaults to the row number,
            // so user 3 starts with password 3.
            AddUIntField(1, "Пароли кассиров", 4, 0, 99999999, number);
            AddStringField(2, "Реквизиты кассиров", 21, "");
        }
    }
}
