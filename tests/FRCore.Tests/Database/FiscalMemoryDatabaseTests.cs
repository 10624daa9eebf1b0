/*
 * Exercises the fiscal memory database: creation from nothing with every schema update and
 * encryption, upgrade of a database left at an older update level, and refusal of upgrades whose
 * stored data conflicts. It also tests the DbContext unit of work with delayed saves, rollback,
 * commit and raw SQL. Setup and teardown both call Dispose, which unloads DbContext and deletes
 * the Data directory, so each test begins with no database. Raw rows are written and read through
 * the direct connection factory, bypassing DbContext, to seed old schemas and to see what was
 * actually stored.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Operations;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using NHibernate.Linq;
using Xunit;

namespace FRCore.Tests.Database
{
    /// <summary>
    /// The fiscal memory (DbSettings.CONNECTION_STRING, relative to the working directory): each test starts without it.
    /// </summary>
    [Collection("FiscalMemory")]
    public class FiscalMemoryDatabaseTests : IDisposable
    {
        /// <summary>
        /// Has no Kind and no offset. It is written as a plain local time into old-schema rows and,
        /// after the upgrade, compared with today's local offset attached.
        /// </summary>
        private static readonly DateTime ModeChanged = new DateTime(2020, 3, 4, 15, 6, 7);

        public FiscalMemoryDatabaseTests()
        {
            // Clears any database left by an earlier test or run before the test body touches it.
            Dispose();
        }

        public void Dispose()
        {
            // Unloads DbContext first, so the database files are deleted only after it has let go
            // of them.
            DbContext.Deinitialize();
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
        }

        [Fact]
        public void FirstStartCreatesEncryptedDatabaseWithAllUpdates()
        {
            DbContext.Initialize();
            Assert.Equal(512, DbContext.Filter<MoneyRegister>().Count());
            // Counts distinct register numbers, not rows.
            Assert.Equal(512, DbContext.Filter<OperationalRegister>().Select(x => x.Number).Distinct().Count());
            DbContext.Deinitialize();

            // After a first start, the highest applied update number is 17.
            Assert.Equal(17, Convert.ToInt32(Scalar("SELECT MAX(Number) FROM DbUpdate")));

            byte[] header = File.ReadAllBytes(Path.Combine("Data", "FiscalMemory.db")).Take(15).ToArray();
            // An unencrypted SQLite file starts with the text "SQLite format 3". Comparing the
            // first 15 bytes shows the file is not stored in plain form.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(header));
            using (var connection = new SQLiteConnection("Data Source=Data/FiscalMemory.db; Password=another"))
            {
                connection.Open();
                // Opening with a different password still succeeds; the failure only appears at
                // the first read of the schema.
                Assert.Throws<SQLiteException>(() => new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void OlderDatabaseIsUpgradedOnStart()
        {
            // Builds a database only up to update 5, so the rows below use the older column layout
            // that later updates must convert: plain local times, Mode as text, and Request.
            new DbUpdater<SQLiteConnection>(new CommonDbDirectConnectionFactory()).Update(5);
            Execute(@"INSERT INTO KKMInfo (ClientAreaContext, CashDeskCode, TaxPayer, SerialNumber, RNM, BIN, Mode, ModeChangedDateTime, IsInitialized, AllowedOfflinePeriod, OFDUrl, HardwareFootprint, CurrencyCode)
                      VALUES ('ctx', '001', 'tp', 'sn', 'rnm', 'bin', 'OFFLINE', @p0, 1, 72, 'http://127.0.0.1/', 'hw', 'KZT')", ModeChanged);
            Execute("INSERT INTO ExecutionContext (Type, Request) VALUES ('Z_REPORT', '<signed/>')");
            Execute("INSERT INTO Counter (Type, Name, DateTimeValue) VALUES ('DateTimeCounter', 'LastOperationDateTime', @p0)", ModeChanged);
            Execute("INSERT INTO WorkSession (Number, OpeningDateTime, ClosureDateTime, FirstDocumentNumber) VALUES (1, @p0, @p0, 1)", ModeChanged);

            // Applies the remaining updates to the seeded rows.
            DbContext.Initialize();

            // the updates read stored local times with today's offset
            var modeChanged = new DateTimeOffset(ModeChanged, DateTimeOffset.Now.Offset);
            KKMInfo kkm = DbContext.Filter<KKMInfo>().Single();
            // Rows stored before OFDType existed come out as KTC.
            Assert.Equal("KTC", kkm.OFDType);
            Assert.Equal(Mode.OFFLINE, kkm.Mode);
            Assert.Equal(modeChanged, kkm.ModeChangedDateTime);
            Assert.Equal(modeChanged, DbContext.Filter<DateTimeCounter>().Single().Value);
            Assert.Equal(modeChanged, DbContext.Filter<WorkSession>().Single().ClosureDateTime);

            ExecutionContext context = DbContext.Filter<ExecutionContext>().Single();
            Assert.Equal(ExecutionContextType.ZReport, context.Type);
            Assert.Equal("<signed/>", context.SignedRequest);
            // The old Request value is moved to SignedRequest, and Request is left null.
            Assert.Null(context.Request);

            Assert.Equal(512, DbContext.Filter<MoneyRegister>().Count());
        }

        /// <summary>
        /// Each row gives the update level to build, a row that should block a later update, its
        /// offset from now in hours, the level the database must stay at, and a fragment of the
        /// refusal message. The first case leaves a work session without a closure time, the second
        /// leaves a sync item queued, and the third dates an operation 25 hours ahead. The second
        /// case shows updates 6 to 8 staying applied when the refusal comes at a later one.
        /// </summary>
        [Theory]
        [InlineData(9, "INSERT INTO WorkSession (Number, OpeningDateTime, FirstDocumentNumber) VALUES (1, @p0, 1)", -1, 9, "открытой смене")]
        [InlineData(5, "INSERT INTO SyncQueueItem (Type, SignedXml, CreationDateTime) VALUES ('RegisterOperationSyncQueueItem', '<signed/>', @p0)", -1, 8, "очереди на синхронизацию")]
        [InlineData(11, "INSERT INTO Operation (DateTime, DocumentNumber, NumberInWorkSession, Amount, Type) VALUES (@p0, 1, 1, 10, 'SELL')", 25, 11, "противоречат")]
        public void UpdateIsRefusedAndDatabaseKeptAsItWas(int version, string data, int hoursFromNow, int keptVersion, string reason)
        {
            new DbUpdater<SQLiteConnection>(new CommonDbDirectConnectionFactory()).Update(version);
            Execute(data, DateTime.Now.AddHours(hoursFromNow));

            // Initialize must throw exactly Exception, not a subtype, since Assert.Throws demands
            // the exact type.
            Exception refusal = Assert.Throws<Exception>(() => DbContext.Initialize());

            Assert.Contains(reason, refusal.Message);
            Assert.Equal(keptVersion, Convert.ToInt32(Scalar("SELECT MAX(Number) FROM DbUpdate")));
        }

        [Fact]
        public void DbContextSavesFiltersAndRollsBack()
        {
            // The +05:00 offset differs from the UTC time it is stored with, so the reload checks
            // that the offset survives.
            var when = new DateTimeOffset(2026, 1, 2, 15, 4, 5, TimeSpan.FromHours(5));
            DbContext.Initialize();

            MoneyRegister register = DbContext.Filter<MoneyRegister>().Single(x => x.Number == 5);
            register.Value = 12.5m;
            DbContext.DelayedSave(register);
            DbContext.Save(new DateTimeCounter { Name = "LastOperationDateTime", Value = when });
            // Discards both the delayed save and the immediate Save. The already loaded register
            // object is itself set back to 0.
            DbContext.RollbackAll();

            Assert.Equal(0m, register.Value);
            Assert.Empty(DbContext.Filter<DateTimeCounter>().ToList());

            register.Value = 12.5m;
            DbContext.DelayedSave(register);
            var operation = new Operation { DateTime = when, DocumentNumber = 1, NumberInWorkSession = 1, Amount = 12.5m, Type = "SELL" };
            operation.Payments.Add(new OperationPayment { Operation = operation, Type = "НАЛИЧНЫЕ", Sum = 12.5m });
            DbContext.ExecuteAsSingle(() => DbContext.Save(new DateTimeCounter { Name = "LastOperationDateTime", Value = when }));
            DbContext.Save(operation);
            // After this commit, the register change, the counter and the operation with its
            // payment are all read back after a reload.
            DbContext.Commit();

            DbContext.Deinitialize();
            // 15:04:05 at +05:00 is stored as the UTC time 10:04:05, followed by @ and the offset.
            Assert.Equal("2026-01-02 10:04:05.0000000@+05:00", Scalar("SELECT DateTimeValue FROM Counter"));
            DbContext.Initialize();

            Assert.Equal(12.5m, DbContext.Filter<MoneyRegister>().Single(x => x.Number == 5).Value);
            DateTimeOffset stored = DbContext.Filter<DateTimeCounter>().Single(x => x.Name == "LastOperationDateTime").Value;
            Assert.Equal(when, stored);
            Assert.Equal(when.Offset, stored.Offset);
            // FetchMany loads the payments eagerly together with the operation.
            Assert.Equal(12.5m, DbContext.Filter<Operation>().FetchMany(x => x.Payments).Single().Payments.Single().Sum);

            DbContext.DelayedSqlExecuteUpdate("DELETE FROM Operation");
            DbContext.CommitAll();
            // Deleting the operations by raw SQL leaves no payment rows either. SQLite returns
            // COUNT(*) as a long.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM OperationPayment"));
        }

        /// <summary>
        /// Each call opens and closes its own connection from the direct factory, independent of
        /// DbContext.
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            using (SQLiteConnection connection = new CommonDbDirectConnectionFactory().Create())
            {
                connection.Open();
                return Command(connection, sql, values).ExecuteScalar();
            }
        }

        private static void Execute(string sql, params object[] values)
        {
            using (SQLiteConnection connection = new CommonDbDirectConnectionFactory().Create())
            {
                connection.Open();
                Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        private static SQLiteCommand Command(SQLiteConnection connection, string sql, object[] values)
        {
            var command = new SQLiteCommand(sql, connection);
            // Values bind by position to @p0, @p1 and so on. A statement may use @p0 several
            // times, as the WorkSession insert does for both of its times.
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }
    }
}
