/*
 * Holds the relative path of the SQLite fiscal memory file and the connection string used to open
 * it.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase
{
    public static class DbSettings
    {
        public const string FILE_PATH = "Data\\FiscalMemory.db";
        public const string CONNECTION_STRING = "Data Source=Data\\FiscalMemory.db; Version=3; Password=YOUR_DB_PASSWORD; Journal Mode=WAL; Default Isolation Level=ReadCommitted";
    }
}
