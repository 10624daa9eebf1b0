/*
 * Keeps one NHibernate session over a local SQLite store for the process, built by Initialize
 * after the schema updater has run and released by Deinitialize. Save and Commit share the
 * session's active transaction, starting one when none is active; the delayed methods only queue
 * work for CommitAll. ExecuteAsSingle wraps caller code so its result is committed through
 * CommitAll or undone through RollbackAll. Initialize must run first, since the other methods use
 * Session without a null check.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Mappings;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Driver;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase
{
    /// <summary>
    /// Единственная сессия NHibernate к локальному хранилищу данных (фискальной памяти).
    /// Save пишет сразу в текущую транзакцию, Commit фиксирует ее; DelayedSave и DelayedSqlExecuteUpdate
    /// откладываются до CommitAll; RollbackAll отменяет транзакцию и отложенное и возвращает загруженным
    /// сущностям сохраненные значения. Все вызовы выполняются под одной блокировкой.
    /// </summary>
    public static class DbContext
    {
        /// <summary>
        /// The lock is reentrant for the same thread, so ExecuteAsSingle can call CommitAll or
        /// RollbackAll, and its action can call Save, while already holding it.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Queued work in call order; emptied by CommitAll, RollbackAll and Deinitialize.
        /// </summary>
        private static readonly List<Action<ISession>> DelayedActions = new List<Action<ISession>>();

        private static ISessionFactory SessionFactory { get; set; }

        private static ISession Session { get; set; }

        /// <summary>
        /// Создает или обновляет хранилище и открывает сессию
        /// </summary>
        public static void Initialize()
        {
            lock (SyncRoot)
            {
                // A second call is a no-op while a session is open; after Deinitialize it builds a
                // new one.
                if (Session != null) return;

                var connectionFactory = new CommonDbDirectConnectionFactory();
                // Schema updates run over a direct connection before NHibernate is configured, so
                // the mappings meet the updated tables.
                new DbUpdater<SQLiteConnection>(connectionFactory).Update();

                var configuration = new NHibernate.Cfg.Configuration().DataBaseIntegration(x =>
                {
                    x.Dialect<SQLiteDialect>();
                    x.Driver<SQLite20Driver>();
                    // The connection string comes from a connection made by the same factory, so
                    // NHibernate opens the store the updater just changed.
                    x.ConnectionString = connectionFactory.Create().ConnectionString;
                    // OnClose holds the connection until the session closes, matching the
                    // long-lived session.
                    x.ConnectionReleaseMode = ConnectionReleaseMode.OnClose;
                });
                configuration.AddMapping(EntityMappings.Compile());

                SessionFactory = configuration.BuildSessionFactory();
                Session = SessionFactory.OpenSession();
                // Changes reach the database only when a transaction commits.
                Session.FlushMode = FlushMode.Commit;
            }
        }

        public static void Deinitialize()
        {
            lock (SyncRoot)
            {
                DelayedActions.Clear();

                // The session is disposed before the factory that created it.
                Session?.Dispose();
                Session = null;

                SessionFactory?.Dispose();
                SessionFactory = null;
            }
        }

        public static IQueryable<T> Filter<T>()
        {
            lock (SyncRoot)
            {
                // The query is built under the lock but runs later when enumerated, outside it.
                return Session.Query<T>();
            }
        }

        public static T Save<T>(T entity)
        {
            lock (SyncRoot)
            {
                // Joins the active transaction or starts one; nothing is written until a commit.
                BEGIN_TRANSACTION();
                Session.SaveOrUpdate(entity);
                return entity;
            }
        }

        public static void DelayedSave(object entity)
        {
            lock (SyncRoot)
            {
                // The entity is captured by reference, so its state at CommitAll is what gets
                // saved.
                DelayedActions.Add(session => session.SaveOrUpdate(entity));
            }
        }

        public static void DelayedSqlExecuteUpdate(string sql)
        {
            lock (SyncRoot)
            {
                // The SQL runs at CommitAll inside the same transaction as queued saves.
                DelayedActions.Add(session => session.CreateSQLQuery(sql).ExecuteUpdate());
            }
        }

        public static void Commit()
        {
            lock (SyncRoot)
            {
                // Commits pending Save calls, or begins and commits an empty transaction when none
                // is active; delayed actions stay queued.
                BEGIN_TRANSACTION().Commit();
            }
        }

        public static void CommitAll()
        {
            lock (SyncRoot)
            {
                ITransaction transaction = BEGIN_TRANSACTION();

                // Queued actions run in the order added, in one transaction with any earlier Save
                // calls.
                DelayedActions.ForEach(x => x.Invoke(Session));
                // If an action throws, the queue is not cleared and nothing is committed;
                // ExecuteAsSingle then rolls back and clears it.
                DelayedActions.Clear();

                transaction.Commit();
            }
        }

        public static void RollbackAll()
        {
            lock (SyncRoot)
            {
                DelayedActions.Clear();

                ITransaction transaction = Session.GetCurrentTransaction();
                if (transaction != null && transaction.IsActive)
                {
                    transaction.Rollback();
                }

                // Refresh reloads each tracked entity from the database, discarding in-memory
                // edits; ToList copies the values first because Refresh and Evict change the
                // collection.
                foreach (object entity in Session.GetSessionImplementation().PersistenceContext.EntitiesByKey.Values.ToList())
                {
                    try
                    {
                        Session.Refresh(entity);
                    }
                    catch (UnresolvableObjectException)
                    {
                        // сохранена в отмененной транзакции
                        Session.Evict(entity);
                    }
                }
            }
        }

        public static void ExecuteAsSingle(Action action)
        {
            // Runs the action through the generic overload with a null result.
            ExecuteAsSingle<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Выполняет действие под блокировкой как одну транзакцию: фиксирует все при успехе, отменяет все при ошибке
        /// </summary>
        public static T ExecuteAsSingle<T>(Func<T> action)
        {
            lock (SyncRoot)
            {
                try
                {
                    // A nested ExecuteAsSingle commits on its own, so a later failure in the outer
                    // action cannot undo it.
                    T result = action();
                    CommitAll();
                    return result;
                }
                catch
                {
                    // On any exception, including one from CommitAll, the queue is dropped, the
                    // transaction rolled back and tracked entities reloaded before the rethrow.
                    RollbackAll();
                    throw;
                }
            }
        }

        private static ITransaction BEGIN_TRANSACTION()
        {
            // A transaction that is committed or rolled back is replaced by a new one.
            ITransaction transaction = Session.GetCurrentTransaction();
            return transaction != null && transaction.IsActive ? transaction : Session.BeginTransaction();
        }
    }
}
