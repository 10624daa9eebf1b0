using System.Data.SQLite;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common
{
    public class CommonDbDirectConnectionFactory : AbstractDbDirectConnectionFactory<SQLiteConnection>
    {
        public override SQLiteConnection Create()
        {
            var connectionStringBuilder = new SQLiteConnectionStringBuilder(DbSettings.CONNECTION_STRING);
            return new SQLiteConnection(connectionStringBuilder.ConnectionString);
        }
    }
}
