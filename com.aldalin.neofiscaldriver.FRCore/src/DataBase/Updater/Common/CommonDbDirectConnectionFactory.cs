/*
 * Builds a new SQLite connection from the shared connection string after fitting the file path to
 * the running platform. It also makes sure the file's folder exists. The connection is returned
 * unopened, so the caller opens and disposes it.
 */
using System.Data.SQLite;
using System.IO;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common
{
    public class CommonDbDirectConnectionFactory : AbstractDbDirectConnectionFactory<SQLiteConnection>
    {
        public override SQLiteConnection Create()
        {
            var connectionStringBuilder = new SQLiteConnectionStringBuilder(DbSettings.CONNECTION_STRING);
            // The stored path uses backslashes, so on systems with '/' as separator
            // "Data\FiscalMemory.db" becomes "Data/FiscalMemory.db".
            connectionStringBuilder.DataSource = connectionStringBuilder.DataSource.Replace('\\', Path.DirectorySeparatorChar);
            // Resolves the path against the current directory and creates its folder if it is
            // missing, so opening the database does not fail for lack of a directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(connectionStringBuilder.DataSource)));
            return new SQLiteConnection(connectionStringBuilder.ConnectionString);
        }
    }
}
