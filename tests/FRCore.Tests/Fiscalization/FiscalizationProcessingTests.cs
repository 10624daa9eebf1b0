/*
 * Runs the fiscalization managers and processors against an OFDService hosted in-process on a free
 * loopback port, over a freshly created fiscal memory. Most tests first register a KKM at that
 * server. They then cover offline queue synchronization, blocking by a server answer code, failure
 * of online calls once the host is gone, initialization that seeds counters from the server's
 * history, and offline bill creation. ofd.Answer sets the result code the server replies with, and
 * ofd.Kkms exposes what it has recorded, so tests steer and inspect the server directly. The
 * constructor and Dispose both reset the Data directory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.HardwareFootprint.Sources;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.SyncQueueItems;
using OFDServer;
using Xunit;

namespace FRCore.Tests.Fiscalization
{
    // The fiscalization's own managers and processors against the OFD stand-in on 127.0.0.1, over a new fiscal memory.
    [Collection("FiscalMemory")]
    public class FiscalizationProcessingTests : IDisposable
    {
        /// <summary>
        /// Local time 10:00 at +06:00. The offline QR time and the wire format below both take this
        /// local value.
        /// </summary>
        private static readonly DateTimeOffset T0 = new DateTimeOffset(2026, 12, 18, 10, 0, 0, TimeSpan.FromHours(6));

        private readonly OFDService ofd;
        private readonly ServiceHost host;
        private readonly FiscalizationConfiguration configuration;
        /// <summary>
        /// One KKMManager per test, shared by the helpers and by every manager built in the test.
        /// </summary>
        private readonly KKMManager kkm = new KKMManager();

        public FiscalizationProcessingTests()
        {
            // Unloads and deletes any fiscal memory before creating a new one, so counters and
            // queue start empty.
            DbContext.Deinitialize();
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
            DbContext.Initialize();

            // Binding to port 0 lets the system pick a free port. The listener is released at once
            // so the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ofd = new OFDService(new Options { Url = "http://127.0.0.1:" + port + "/FiscalizationService", OFDUrl = "http://127.0.0.1/consumer", SilentTimeout = TimeSpan.FromSeconds(3) });
            host = Program.Host(ofd);
            host.Open();
            // Clients built from this configuration reach the hosted service directly, with no
            // proxy.
            configuration = new FiscalizationConfiguration { FSCServiceUrl = new Uri(ofd.Options.Url), ProxyType = ProxyType.NONE };
        }

        public void Dispose()
        {
            // Abort ends the host without waiting on open channels. Some tests have already
            // aborted it.
            host.Abort();
            DbContext.Deinitialize();
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
        }

        [Fact]
        public void OfflineQueueIsSentInOrderOnceTheOFDAnswersAndTheKKMGoesBackOnline()
        {
            Register();
            string closing = OperationRequestHelper.PrepareRequest(new WorkSessionClosingRequest { KKMCashDeskCode = kkm.CashDeskCode, ClosingDateTime = T0.AddMinutes(2) });
            // The prepared closing request carries the protocol descriptor attribute.
            Assert.Contains("protocol-descriptor=\"RED_FOX\"", closing);
            // The mode change and the three queue items are saved in one unit, in the order they
            // are expected to reach the server.
            DbContext.ExecuteAsSingle(() =>
            {
                kkm.SetMode(Mode.OFFLINE);
                DbContext.Save(new RegisterOperationSyncQueueItem { SignedXml = Sale(T0, 100m), CreationDateTime = T0, DocumentNumber = "1" });
                DbContext.Save(new RegisterOperationSyncQueueItem { SignedXml = Sale(T0.AddMinutes(1), 50m), CreationDateTime = T0, DocumentNumber = "2" });
                DbContext.Save(new CloseCurrentWorkSessionSyncQueueItem { SignedXml = closing, CreationDateTime = T0 });
            });

            // While the server answers 900, the queue stays whole and the KKM stays offline.
            ofd.Answer = "900";
            using (var synchronization = new OperationsSynchronizationManager(configuration, kkm))
            {
                synchronization.Start(TimeSpan.Zero, TimeSpan.FromMilliseconds(200), TimeSpan.Zero);
                Thread.Sleep(1000);
                Assert.Equal(Mode.OFFLINE, kkm.Mode);
                Assert.Equal(3, DbContext.Filter<SyncQueueItem>().Count());

                ofd.Answer = "000";
                // Once the server answers 000, the queue drains and the KKM returns online within
                // 20 seconds.
                Assert.True(SpinWait.SpinUntil(() => kkm.Mode == Mode.ONLINE, TimeSpan.FromSeconds(20)));
            }

            Kkm books = ofd.Kkms.Single();
            // The server saw both sales (document number 2) and the closing, and its Z report sums
            // them: 100 + 50 = 150.
            Assert.Equal(2, books.DocumentNumber);
            Assert.Equal(T0.AddMinutes(2), books.Closed.Single().ClosureDateTime);
            Assert.Equal(150m, books.Closed.Single().View.ZReport.EndWorkSessionAccumulations.SellAmount);
            Assert.Empty(DbContext.Filter<SyncQueueItem>().ToList());
        }

        [Fact]
        public void ServerBlockCodeBlocksTheKKMAndOperationsAreRefused()
        {
            Register();
            DbContext.ExecuteAsSingle(() =>
            {
                kkm.SetMode(Mode.OFFLINE);
                DbContext.Save(new RegisterOperationSyncQueueItem { SignedXml = Sale(T0, 100m), CreationDateTime = T0, DocumentNumber = "1" });
            });

            // Answer 371 switches the KKM to SERVER_BLOCKED, and the sale stays queued.
            ofd.Answer = "371";
            using (var synchronization = new OperationsSynchronizationManager(configuration, kkm))
            {
                synchronization.Start(TimeSpan.Zero, TimeSpan.FromMilliseconds(200), TimeSpan.Zero);
                Assert.True(SpinWait.SpinUntil(() => kkm.Mode == Mode.SERVER_BLOCKED, TimeSpan.FromSeconds(20)));
            }

            Assert.Equal(1, DbContext.Filter<SyncQueueItem>().Count());
            var refused = Assert.ThrowsAny<CommonValidationException>(() => kkm.AssertKKMUnblocked());
            // The refusal carries code 271.
            Assert.Equal(271, refused.Code);
        }

        [Fact]
        public void UnreachableOFDFailsTheOnlineCallForTheOfflineFallback()
        {
            Register();
            // With the host aborted nothing answers on the port, and the online call throws
            // OnlineFiscalizationException.
            host.Abort();
            using (var online = new OnlineFiscalizationProcessor(configuration, kkm))
            {
                Assert.Throws<OnlineFiscalizationException>(() => online.RegisterOperation(Sale(T0, 100m)));
            }
        }

        [Fact]
        public void InitializationStoresTheRegistrationAndSeedsCountersAndTheReceiptRegistersOnlineAfterThem()
        {
            // an earlier life of the KKM at the OFD: two sales and a Z report
            using (var online = new OnlineFiscalizationProcessor(configuration, kkm))
            {
                online.PerformInitialization(Request("PerformInitializationRequest", E("InitializationToken", "TEST-TOKEN")));
                string context = online.ConfirmInitialization(Request("ConfirmInitializationRequest", E("InitializationToken", "TEST-TOKEN"), E("HardwareFootprint", "OLD"))).Result.ClientAreaContext;
                // A plain SOAP client posts two sales and a session closing for this context,
                // building a history at the server.
                var client = new ExtendedFiscalizationServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(ofd.Options.Url));
                client.RegisterOperation(context, Sale(T0, 100m));
                client.RegisterOperation(context, Sale(T0.AddMinutes(1), 50m));
                client.CloseCurrentWorkSession(context, Request("WorkSessionClosingRequest", E("ClosingDateTime", Wire(T0.AddMinutes(2)))));
                client.Close();
            }

            var counters = new CountersManager();
            var workSession = new WorkSessionManager(counters);
            // The Footprint class supplies HW-1, which after confirmation replaces OLD in the
            // server's record.
            var initialization = new InitializationManager(configuration, kkm, counters, workSession, new Footprint());
            Assert.True(initialization.IsNotInitialized);

            // Initialization takes two calls with the same token; the second takes the view the
            // first returned.
            KKMInitializationView view = initialization.PerformInitialization("TEST-TOKEN");
            initialization.ConfirmInitialization("TEST-TOKEN", view);

            Assert.True(initialization.IsInitialized);
            Assert.Equal(new[] { view.RNM, view.CashDeskCode, view.ClientAreaContext, "KTC", "HW-1" }, new[] { kkm.RNM, kkm.CashDeskCode, kkm.ClientAreaContext, kkm.OFDType, ofd.Kkms.Single().HardwareFootprint });
            // Counters continue from the server's history: two documents, one Z report, two sales
            // totalling 150, and a closed session.
            Assert.Equal(new[] { 2, 1, 2 }, new[] { counters.DocumentNumber.Value, counters.ZReportNumber.Value, counters.SellTotalCount.Value });
            Assert.Equal(150m, counters.EndWorkSessionSellTotalAmount.Value);
            Assert.True(workSession.IsClosed);

            var sale = new IncomeOperationRequest { KKMCashDeskCode = kkm.CashDeskCode, OperationDateTime = T0.AddMinutes(5), Amount = 300m };
            sale.Payments.Add(new CashPayment { Sum = 300m });
            // The new sale opens session 2 starting at document 3, so the document and sell
            // counters both become 3.
            DbContext.ExecuteAsSingle(() => workSession.UpdateAccordingTo(sale));
            Assert.Equal(new[] { 2, 3, 3, 3 }, new[] { workSession.Number, workSession.FirstDocumentNumber, counters.DocumentNumber.Value, counters.SellTotalCount.Value });

            using (var online = new OnlineFiscalizationProcessor(configuration, kkm))
            {
                FiscalizationResult<ExtendedBill> result = online.RegisterOperation(OperationRequestHelper.PrepareRequest(sale));
                Assert.Equal("000", result.Code);
                // The server numbers the bill 3 overall and 1 within the new session.
                Assert.Equal(new[] { "3", "1" }, new[] { result.Result.DocumentNumber, result.Result.NumberInWorkSession });
                Assert.False(string.IsNullOrEmpty(result.Result.OFDDocumentNumber));
                // The expected QR is built from the consumer URL set in the server's options.
                Assert.Equal(QRCodeHelper.GenerateQRCode("http://127.0.0.1/consumer", "3", kkm.RNM, 300m, T0.AddMinutes(5)), result.Result.QRCode);
            }
        }

        [Fact]
        public void OfflineBillTakesTheNextDocumentNumberAndAQRFromTheStoredOFDUrl()
        {
            Register();
            // The stored OFD URL is the base for the offline QR.
            DbContext.ExecuteAsSingle(() => kkm.SetOFDUrl("http://127.0.0.1/consumer"));
            var counters = new CountersManager();
            var workSession = new WorkSessionManager(counters);
            var sale = new IncomeOperationRequest { KKMCashDeskCode = kkm.CashDeskCode, OperationDateTime = T0, Amount = 40m };
            // Opening the first session gives the sale document 1.
            DbContext.ExecuteAsSingle(() => workSession.UpdateAccordingTo(sale));

            ExtendedBill bill = new OfflineRegisterOperationResultFactory(counters, workSession, kkm).Create(sale);

            Assert.Equal(new[] { "1", "1", "[OFFLINE_FISCALIZATION]", "Приход" }, new[] { bill.DocumentNumber, bill.NumberInWorkSession, bill.Tag, bill.OperationType });
            // The QR is the URL with i as the document number, f as the RNM and s as the amount
            // with two decimals. t is T0's local time as yyyyMMddTHHmmss (20261218T100000),
            // without the offset.
            Assert.Equal("http://127.0.0.1/consumer?i=1&f=" + kkm.RNM + "&s=40.00&t=20261218T100000", System.Text.Encoding.UTF8.GetString(bill.QRCode));
        }

        /// <summary>
        /// Registers the KKM at the server with footprint HW, then stores the returned view locally
        /// in one unit of work.
        /// </summary>
        private void Register()
        {
            using (var online = new OnlineFiscalizationProcessor(configuration, kkm))
            {
                KKMInitializationView view = online.PerformInitialization(Request("PerformInitializationRequest", E("InitializationToken", "TEST-TOKEN"))).Result;
                Assert.Equal("000", online.ConfirmInitialization(Request("ConfirmInitializationRequest", E("InitializationToken", "TEST-TOKEN"), E("HardwareFootprint", "HW"))).Code);
                DbContext.ExecuteAsSingle(() => kkm.Initialize(view, "HW"));
            }
        }

        private class Footprint : IHardwareFootprintSource
        {
            /// <summary>
            /// Returns the same footprint whatever saveInFile is.
            /// </summary>
            public string Get(bool saveInFile) => "HW-1";
        }

        /// <summary>
        /// Builds an IncomeOperationRequest with one cash payment equal to the amount. The xsi:type
        /// attribute names which BasePayment subtype the element holds.
        /// </summary>
        private static string Sale(DateTimeOffset at, decimal amount)
        {
            return Request("IncomeOperationRequest", E("OperationDateTime", Wire(at)), E("Amount", Wire(amount)),
                E("Payments", new XElement("BasePayment", new XAttribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance"), "CashPayment"), E("Sum", Wire(amount)))));
        }

        private static string Request(string root, params object[] content)
        {
            // Declares the xsi prefix on the root and puts KKMCashDeskCode 0001 before the given
            // content.
            return new XElement(root, new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"), E("KKMCashDeskCode", "0001"), content).ToString();
        }

        private static XElement E(string name, object content) => new XElement(name, content);

        /// <summary>
        /// Invariant culture keeps a point as the decimal separator, e.g. 12.5 rather than 12,5.
        /// </summary>
        private static string Wire(decimal value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// T0 becomes "18.12.2026 10:00:00,000 GMT+06:00".
        /// </summary>
        private static string Wire(DateTimeOffset value) => value.ToString("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz", CultureInfo.InvariantCulture);
    }
}
