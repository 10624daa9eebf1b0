/*
 * SystemAdministrator derives from Administrator, and through it from Operator, adding no fields;
 * it only passes the table and row number on.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users
{
    /// <summary>
    /// Тип пользователей - системный администратор
    /// </summary>
    public class SystemAdministrator : Administrator
    {
        public SystemAdministrator(ITableStorage table, byte number)
            : base(table, number)
        {
        }
    }
}
