/*
 * Template for one schema update: ApplyTo stores the connection, then runs PreApply, Apply and
 * PostApply in that order, each empty unless overridden.
 */
using System.Data.Common;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base
{
    public abstract class AbstractDbUpdate<TDbConnection> where TDbConnection : DbConnection
    {
        protected TDbConnection Connection { get; private set; }

        public void ApplyTo(TDbConnection connection)
        {
            // Set before the hooks run because they reach the database only through Connection.
            Connection = connection;

            PreApply();
            Apply();
            PostApply();
        }

        /// <summary>
        /// Проверки перед обновлением: исключение отменяет обновление
        /// </summary>
        protected virtual void PreApply()
        {
        }

        protected virtual void Apply()
        {
        }

        protected virtual void PostApply()
        {
        }
    }
}
