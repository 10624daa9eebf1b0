/*
 * Table 2 with thirty user rows, all typed as AbstractUser. Keys 1 to 28 hold Operator rows, 29
 * holds the Administrator and 30 the SystemAdministrator. The ushort indexer only returns rows, so
 * callers cannot replace a user through it.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class UsersTable : AbstractTable<AbstractUser>
    {
        public AbstractUser this[ushort number]
        {
            get { return Rows[number]; }
        }

        public override byte Number
        {
            get { return 2; }
        }

        public UsersTable()
            : base("Пароли кассиров и администраторов")
        {
            for(byte i = 1; i <= 30; i++)
            {
                // The row type is chosen by number: for example, i = 28 gives an Operator, i = 29
                // the Administrator and i = 30 the SystemAdministrator. Since the loop stops at
                // 30, every key from 1 to 30 gets exactly one row.
                if(i <= 28)
                    Rows.Add(i, new Operator(this, i));
                else if(i == 29)
                    Rows.Add(i, new Administrator(this, i));
                else if(i == 30)
                    Rows.Add(i, new SystemAdministrator(this, i));
            }
        }
    }
}
