/*
 * Operator is a user row that adds nothing to AbstractUser; Administrator and SystemAdministrator
 * derive from it, so a type check for Operator also matches them.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users
{
    /// <summary>
    /// Тип пользователей - оператор
    /// </summary>
    public class Operator : AbstractUser
    {
        public Operator(ITableStorage table, byte number)
            : base(table, number)
        {
        }
    }
}
