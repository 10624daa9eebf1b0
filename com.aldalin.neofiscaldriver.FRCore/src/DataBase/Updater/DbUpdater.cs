/*
 * Finds update classes for this connection type in its own assembly by reflection, sorts them by
 * attribute number and applies those above the highest number already recorded. Each update and
 * its record share one transaction on a single open connection, so an update that throws is rolled
 * back together with its record. Update with no argument applies all of them; Update(n) stops
 * after number n.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater
{
    /// <summary>
    /// Применяет к локальному хранилищу данных еще не примененные обновления по порядку номеров,
    /// каждое в своей транзакции; номер и описание примененного обновления записываются в таблицу DbUpdate.
    /// </summary>
    public class DbUpdater<TDbConnection> where TDbConnection : DbConnection
    {
        private AbstractDbDirectConnectionFactory<TDbConnection> ConnectionFactory { get; }

        public DbUpdater(AbstractDbDirectConnectionFactory<TDbConnection> connectionFactory)
        {
            ConnectionFactory = connectionFactory;
        }

        public void Update()
        {
            // int.MaxValue as the upper bound leaves no update excluded.
            Update(int.MaxValue);
        }

        public void Update(int lastNumber)
        {
            using (TDbConnection connection = ConnectionFactory.Create())
            {
                connection.Open();
                // Creates the bookkeeping table on a new store; Number is the primary key, so a
                // number can be recorded only once.
                connection.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS DbUpdate (Number INT NOT NULL PRIMARY KEY, Description NVARCHAR(1000) NOT NULL);");

                // An empty table gives 0 through IFNULL, so every update numbered 1 or more runs;
                // with 5 recorded, only 6 and above run.
                int version = Convert.ToInt32(connection.ExecuteScalar("SELECT IFNULL(MAX(Number), 0) FROM DbUpdate"));

                // Only numbers above the highest recorded run, so an update added with a lower
                // number is skipped.
                foreach (var update in UPDATES().Where(x => x.Key.Number > version && x.Key.Number <= lastNumber))
                {
                    Log.Info("Обновление локального хранилища данных {0}: {1}", update.Key.Number, update.Key.Description);

                    using (DbTransaction transaction = connection.BeginTransaction())
                    {
                        // If ApplyTo throws, Commit is skipped and disposing the transaction rolls
                        // the update back; the exception ends the loop, leaving later updates for
                        // the next run.
                        update.Value.ApplyTo(connection);
                        RECORD(connection, update.Key);

                        transaction.Commit();
                    }
                }
            }
        }

        private static IEnumerable<KeyValuePair<DbUpdateInfoAttribute, AbstractDbUpdate<TDbConnection>>> UPDATES()
        {
            // Matches only classes deriving from the update base for this exact connection type
            // and carrying the attribute; each call creates a fresh instance of every match
            // through its parameterless constructor.
            return typeof(DbUpdater<TDbConnection>).Assembly.GetTypes()
                                                   .Where(x => typeof(AbstractDbUpdate<TDbConnection>).IsAssignableFrom(x) && x.GetCustomAttribute<DbUpdateInfoAttribute>() != null)
                                                   .Select(x => new KeyValuePair<DbUpdateInfoAttribute, AbstractDbUpdate<TDbConnection>>(x.GetCustomAttribute<DbUpdateInfoAttribute>(), (AbstractDbUpdate<TDbConnection>)Activator.CreateInstance(x)))
                                                   .OrderBy(x => x.Key.Number)
                                                   .ToList();
        }

        private static void RECORD(TDbConnection connection, DbUpdateInfoAttribute updateInfo)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                // Values are bound as parameters, so the description is stored as written.
                command.CommandText = "INSERT INTO DbUpdate (Number, Description) VALUES (@number, @description)";
                ADD_PARAMETER(command, "@number", updateInfo.Number);
                ADD_PARAMETER(command, "@description", updateInfo.Description);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Uses the generic DbParameter so no provider type is named; the parameter type comes from
        /// the value.
        /// </summary>
        private static void ADD_PARAMETER(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
