/*
 * Generic base for factories that build a new connection of a chosen DbConnection type.
 */
using System.Data.Common;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base
{
    public abstract class AbstractDbDirectConnectionFactory<TDbConnection> where TDbConnection:DbConnection
    {
        public abstract TDbConnection Create();
    }
}
