using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;
using FRCore.Tests.Shtrih;
using OFDServer;
using Xunit;
using Mode = com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums.Mode;

namespace FRCore.Tests.Fiscalization
{
    // Fiscalization as the POS drives it: Shtrih commands through the fiscal service against the OFD stand-in, which is
    // made to fail (193, 900, silent, 371) and to answer again.
    [Collection("FiscalMemory")]
    public class FiscalizationThroughServiceTests
    {
        /// <summary>
        /// Passed as the fixture's allowedTimeout; the rounding test passes 10000 instead.
        /// </summary>
        private const int TIMEOUT = 2000;

        [Theory]
        [InlineData("193")]
        [InlineData("900")]
        [InlineData("silent")]
        [InlineData("unreachable")]
        public void CashInCompletesOfflineWhenTheOFDFailsOrIsSilentOrUnreachable(string answer)
        {
            using (var fixture = new ServiceFixture(allowedTimeout: TIMEOUT))
            {
                if (answer == "unreachable")
                    fixture.AbortOfd();
                else
                    fixture.Ofd.Answer = answer;

                // N(10000, 5) is 100.00 in hundredths as five little-endian bytes: 0x10, 0x27, 0,
                // 0, 0.
                Assert.Equal(new byte[] { 0x50, 0x00, 30, 1, 0 }, fixture.Send(0x50, N(10000, 5)));

                Assert.Equal(Mode.OFFLINE, new KKMManager().Mode);
                Assert.Equal("1", DbContext.Filter<RegisterOperationSyncQueueItem>().Single().DocumentNumber);
                Assert.Equal(0, fixture.Ofd.Kkms.Single().DocumentNumber);
            }
        }

        [Theory]
        [InlineData("KTC")]
        [InlineData("TTC")]
        [InlineData("KOFD")]
        [InlineData("WOFD")]
        [InlineData("AOFD")]
        public void ReceiptXAndZReportsAreBuiltOfflineForEachOFDType(string ofdType)
        {
            using (var fixture = new ServiceFixture(ofdType: ofdType, allowedTimeout: TIMEOUT))
            {
                fixture.Ofd.Answer = "900";
                Offline(fixture);

                // 0x40 and 0x41 both succeed offline; the queue then holds three items, the two
                // operations from Offline and the session close.
                Assert.Equal(new byte[] { 0x40, 0x00, 30 }, fixture.Send(0x40));
                Assert.Equal(new byte[] { 0x41, 0x00, 30 }, fixture.Send(0x41));

                var counters = new CountersManager();
                // DocumentNumber 2 counts the cash-in and the receipt; the sell total holds only
                // the receipt's 2 × 50.00.
                Assert.Equal(new[] { 1, 2 }, new[] { counters.ZReportNumber.Value, counters.DocumentNumber.Value });
                Assert.Equal(100m, counters.EndWorkSessionSellTotalAmount.Value);
                // Ordering by Id makes Last the most recently queued item, which must be the
                // session close.
                Assert.IsType<CloseCurrentWorkSessionSyncQueueItem>(DbContext.Filter<SyncQueueItem>().OrderBy(x => x.Id).ToList().Last());
                Assert.Equal(3, Queued());
            }
        }

        [Fact]
        public void QueueIsSentWhenTheOFDAnswersAgainAndTheKKMGoesBackOnline()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: TIMEOUT))
            {
                fixture.Ofd.Answer = "900";
                Offline(fixture);
                Assert.Equal(new byte[] { 0x41, 0x00, 30 }, fixture.Send(0x41));

                fixture.Ofd.Answer = OFDService.OK;
                // The mode returns to ONLINE only after the background sending succeeds, so the
                // test polls for up to 45 seconds.
                Assert.True(SpinWait.SpinUntil(() => new KKMManager().Mode == Mode.ONLINE, TimeSpan.FromSeconds(45)));

                Kkm books = fixture.Ofd.Kkms.Single();
                Assert.Equal(2, books.DocumentNumber);
                Assert.Equal(100m, books.Closed.Single().View.ZReport.EndWorkSessionAccumulations.SellAmount);
                Assert.Empty(DbContext.Filter<SyncQueueItem>().ToList());

                Assert.Equal(new byte[] { 0x50, 0x00, 30, 3, 0 }, fixture.Send(0x50, N(500, 5)));
                Assert.Equal(3, fixture.Ofd.Kkms.Single().DocumentNumber);
            }
        }

        [Fact]
        public void ServerBlockCodeCompletesTheOperationOfflineAndRefusesTheNextUntilTheOFDAnswersAgain()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: TIMEOUT))
            {
                // With 371 the current cash-in still completes offline, but the KKM ends in
                // SERVER_BLOCKED.
                fixture.Ofd.Answer = "371";

                Assert.Equal(new byte[] { 0x50, 0x00, 30, 1, 0 }, fixture.Send(0x50, N(10000, 5)));
                Assert.Equal(Mode.SERVER_BLOCKED, new KKMManager().Mode);

                // the refusal (271) of a blocked KKM reaches the POS as an unhandled error, as every failed fiscalization does
                Assert.Equal(new byte[] { 0x50, Error.ERR_39H.Code }, fixture.Send(0x50, N(10000, 5)));
                // The refused cash-in adds nothing to the queue: only the first one is there.
                Assert.Equal(1, Queued());

                // the OFD's next answer to the settings synchronization lifts the block
                fixture.Ofd.Answer = OFDService.OK;
                Assert.True(SpinWait.SpinUntil(() => new KKMManager().Mode != Mode.SERVER_BLOCKED, TimeSpan.FromSeconds(20)));
                // Byte 1 of a reply is the error code; 0x00 means the 5.00 cash-in is accepted
                // once the block is lifted.
                Assert.Equal(0x00, fixture.Send(0x50, N(500, 5))[1]);
            }
        }

        [Fact]
        public void OFDSettingsAreAppliedAndAnOfflinePeriodRunOutBlocksTheKKM()
        {
            using (var fixture = new ServiceFixture(allowedTimeout: TIMEOUT))
            {
                fixture.Ofd.Options.OFDUrl = "http://127.0.0.1/consumer-2";
                fixture.Ofd.Options.AllowedOfflinePeriod = 1;
                Assert.True(SpinWait.SpinUntil(() => new KKMManager().AllowedOfflinePeriod == 1, TimeSpan.FromSeconds(20)));
                Assert.Equal("http://127.0.0.1/consumer-2", new KKMManager().OFDUrl);

                Assert.True(SpinWait.SpinUntil(() => fixture.Ofd.Kkms.Single().ContextData.Count > 0, TimeSpan.FromSeconds(10)));
                var contextData = fixture.Ofd.Kkms.Single().ContextData.Single();
                // The context data the KKM sends must name as Build the file version of the
                // assembly that holds FiscalizationManager.
                Assert.Equal(typeof(FiscalizationManager).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version, SignedRequest.Text(contextData, "Build"));
                Assert.False(string.IsNullOrEmpty(SignedRequest.Text(contextData, "StartupDirectory")));

                // a queued operation older than the allowed offline period: the next offline operation is refused and blocks the KKM
                fixture.Ofd.Answer = "900";
                // Written straight into the queue, dated two hours back, inside ExecuteAsSingle as
                // Queued reads it.
                DbContext.ExecuteAsSingle(() => DbContext.Save(new RegisterOperationSyncQueueItem { SignedXml = "<IncomeOperationRequest/>", CreationDateTime = DateTimeOffset.Now.AddHours(-2), DocumentNumber = "1" }));
                Assert.Equal(new byte[] { 0x50, Error.ERR_39H.Code }, fixture.Send(0x50, N(10000, 5)));
                Assert.Equal(Mode.USER_BLOCKED, new KKMManager().Mode);
                // The refused cash-in is not queued, so only the inserted item remains, and a
                // second attempt is refused as well.
                Assert.Equal(1, Queued());
                Assert.Equal(new byte[] { 0x50, Error.ERR_39H.Code }, fixture.Send(0x50, N(10000, 5)));
            }
        }

        [Fact]
        public void ItemAmountsAreRoundedAsConfiguredBeforeTheyAreRegistered()
        {
            // Rounding UP applies to POSITIONS only, so the receipt total follows the rounded
            // item.
            var rounding = new RoundingConfiguration { RoundingTargets = new[] { RoundingTarget.POSITIONS }, RoundingMethod = RoundingMethod.UP };
            using (var fixture = new ServiceFixture(allowedTimeout: 10000, rounding: rounding))
            {
                // 1.5 × 3.33 = 4.995, rounded up to 5
                Assert.Equal(new byte[] { 0x80, 0x00, 30 }, fixture.Send(0x80, B(N(1500, 5), N(333, 5), new byte[] { 1, 1, 0, 0, 0 }, Text("ITEM"))));
                Assert.Equal(0x00, fixture.Send(0x85, B(N(500, 5), N(0, 5), N(0, 5), N(0, 5), N(0, 2), new byte[] { 0, 0, 0, 0 }, Text("")))[1]);

                Assert.Equal(Mode.ONLINE, new KKMManager().Mode);
                Assert.Equal(5m, fixture.Ofd.Kkms.Single().Documents["1"].Amount);
            }
        }

        /// <summary>The queue's length, read under the fiscal memory's lock (the synchronization managers share its session).</summary>
        private static int Queued()
        {
            return DbContext.ExecuteAsSingle(() => DbContext.Filter<SyncQueueItem>().Count());
        }

        /// <summary>Cash-in 100.00, then a receipt: 2 × 50.00 in section 1, tax group 1, paid 100.00 in cash.</summary>
        private static void Offline(ServiceFixture fixture)
        {
            Assert.Equal(new byte[] { 0x50, 0x00, 30, 1, 0 }, fixture.Send(0x50, N(10000, 5)));
            // 0x80 sells N(2000, 5) = 2.000 in thousandths at N(5000, 5) = 50.00 in hundredths.
            Assert.Equal(new byte[] { 0x80, 0x00, 30 }, fixture.Send(0x80, B(N(2000, 5), N(5000, 5), new byte[] { 1, 1, 0, 0, 0 }, Text("ITEM"))));
            // 0x85 closes with 100.00 cash and zero in the other payment fields.
            Assert.Equal(0x00, fixture.Send(0x85, B(N(10000, 5), N(0, 5), N(0, 5), N(0, 5), N(0, 2), new byte[] { 0, 0, 0, 0 }, Text("")))[1]);
            Assert.Equal(Mode.OFFLINE, new KKMManager().Mode);
        }

        private static byte[] B(params byte[][] parts) => parts.SelectMany(x => x).ToArray();

        /// <summary>
        /// Keeps the low length bytes of value, least significant first; higher bits are dropped,
        /// so N(10000, 1) gives only 0x10.
        /// </summary>
        private static byte[] N(long value, int length) => Enumerable.Range(0, length).Select(i => (byte)(value >> (8 * i))).ToArray();

        /// <summary>
        /// PadRight never shortens, so text over 40 characters stays longer; ASCII turns any
        /// non-ASCII character into '?'.
        /// </summary>
        private static byte[] Text(string text) => System.Text.Encoding.ASCII.GetBytes(text.PadRight(40, '\0'));
    }
}
