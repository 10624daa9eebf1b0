/*
 * Binds the generic update base to SQLiteConnection, so each concrete schema update can derive
 * from one non-generic class.
 */
using System.Data.SQLite;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common
{
    public class CommonDbUpdate : AbstractDbUpdate<SQLiteConnection>
    {
    }
}
