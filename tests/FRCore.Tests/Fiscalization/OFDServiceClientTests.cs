using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS.Document;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using OFDServer;
using Xunit;

namespace FRCore.Tests.Fiscalization
{
    // The project's SOAP client against the OFD stand-in on 127.0.0.1, with the project's requests serialized by
    // OperationRequestSerializer (unsigned: the stand-in does not check signatures). The operation requests are
    // written in the same wire form by hand while their classes are out of the build.
    public class OFDServiceClientTests : IDisposable
    {
        /// <summary>
        /// Carries milliseconds and a +06:00 offset so tests can see both survive; minutes added to
        /// it order the operations.
        /// </summary>
        private static readonly DateTimeOffset T0 = new DateTimeOffset(2026, 12, 18, 10, 0, 0, 123, TimeSpan.FromHours(6));

        private readonly ServiceHost host;
        private readonly ExtendedFiscalizationServiceSoapClient client;
        private readonly string context;

        public OFDServiceClientTests()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // host can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var options = new Options { Url = "http://127.0.0.1:" + port + "/FiscalizationService", OFDUrl = "http://127.0.0.1/consumer" };
            // OFDUrl becomes the base of the QR link checked in the numbering test.
            host = Program.Host(new OFDService(options));
            host.Open();
            client = new ExtendedFiscalizationServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(options.Url));

            // Initialization takes two calls with the same token; the context comes from the
            // confirmation's result object.
            client.PerformInitialization(Xml(new PerformInitializationRequest { InitializationToken = "TEST-TOKEN" }));
            var confirmed = (ConfirmedKKMInitializationView)client.ConfirmInitialization(
                Xml(new ConfirmInitializationRequest { InitializationToken = "TEST-TOKEN", HardwareFootprint = "HW" })).ResultObject;
            context = confirmed.ClientAreaContext;
        }

        public void Dispose()
        {
            // Abort ends both at once, without the graceful close that Close attempts, which can
            // throw on a faulted channel.
            client.Abort();
            host.Abort();
        }

        [Fact]
        public void RegisterOperation_NumbersTheBillInTheShift()
        {
            RequestResult first = client.RegisterOperation(context, Sale(T0, 1000m, "CashPayment", 1200m, 200m, 0m));
            RequestResult second = client.RegisterOperation(context, Sale(T0.AddMinutes(1), 300m, "CardPayment", 300m, 0m, 0m));

            // "000" is success; the second sale of the shift gets document and shift number 2 and
            // its own OFD document number.
            Assert.Equal("000", second.Code);
            var bill = Assert.IsType<ExtendedBill>(second.ResultObject);
            Assert.Equal("2", bill.DocumentNumber);
            Assert.Equal("2", bill.NumberInWorkSession);
            Assert.NotEqual(((ExtendedBill)first.ResultObject).OFDDocumentNumber, bill.OFDDocumentNumber);
            // The operation time returns with its +06:00 offset unchanged.
            Assert.Equal(T0.AddMinutes(1), bill.OperationDateTime);
            Assert.Equal(TimeSpan.FromHours(6), bill.OperationDateTime.Offset);
            Assert.Equal("Приход", bill.OperationType);
            Assert.Equal(300m, bill.Amount);
            Assert.Equal(1, bill.LastWorkSession.Number);
            // QR link: i is the document number, f the RNM, s the amount with two decimals, t the
            // local time, here 10:01 for T0 plus one minute.
            Assert.Equal("http://127.0.0.1/consumer?i=2&f=" + bill.RNM + "&s=300.00&t=20261218T100100", Encoding.UTF8.GetString(bill.QRCode));

            // The copy of document 1 returns the BillContent the first sale sent, "BILL " +
            // Wire(1000m) = "BILL 1000".
            var copy = (ExtendedBill)client.GetDocumentCopy(context, Xml(new ExtendedDocumentCopyRequest { KKMCashDeskCode = "0001", DocumentNumber = "1" })).ResultObject;
            Assert.Equal("BILL 1000", copy.BillContent);
        }

        [Fact]
        public void XAndZReports_TotalTheShiftAndZRefusesADateBeforeTheLastOperation()
        {
            // Four operations: cash sale 1000 paid 1200 with change 200 and discount 50, card sale
            // 300, cash return 100, cash-in 500.
            client.RegisterOperation(context, Sale(T0, 1000m, "CashPayment", 1200m, 200m, 50m));
            client.RegisterOperation(context, Sale(T0.AddMinutes(1), 300m, "CardPayment", 300m, 0m, 0m));
            client.RegisterOperation(context, Request("ReversingIncomeOperationRequest", Common(T0.AddMinutes(2), 100m),
                E("Payments", new XElement("BasePayment", Xsi("CashPayment"), E("Sum", "100")))));
            client.RegisterOperation(context, Request("ServiceIncomeOperationRequest", Common(T0.AddMinutes(3), 500m)));

            var x = Assert.IsType<OFDXReportData>(client.GetXReport(context, XReport(T0.AddMinutes(4))).ResultObject);
            OFDOperationView sell = x.Operations.Single(o => o.Type == "[Продажа]");
            // Cash counts the 1200 as paid, not net of change.
            Assert.Equal(new object[] { 2L, 1300m, 1200m, 300m, 200m, 50m }, new object[] { sell.Count, sell.Amount, sell.Cash.Amount, sell.Card.Amount, sell.ChangeAmount, sell.DiscountAmount });
            Assert.Equal(100m, x.Operations.Single(o => o.Type == "[Возврат продажи]").Amount);
            Assert.Equal(500m, x.MoneyPlacementOperations.Single(o => o.Type == "[Внесение]").Amount);
            // Drawer cash: 1200 taken − 200 change − 100 returned + 500 cash-in = 1400.
            Assert.Equal(1200m - 200m - 100m + 500m, x.CashSum);
            // Revenue is sales less returns: 1300 − 100 = 1200; the cash-in does not count.
            Assert.Equal(1300m - 100m, x.Revenue);
            TaxView tax = x.Taxes.Single(t => t.OperationType == "[Продажа]");
            // 139.28 is the sum of the VAT each sale carried, 1000 × 12 / 112 = 107.14 plus 300 ×
            // 12 / 112 = 32.14, not 1300 × 12 / 112 = 139.29.
            Assert.Equal(new[] { 12m, 1300m, 139.28m }, new[] { tax.Percent, tax.Turnover, tax.Amount });
            Assert.Equal(1300m, x.TotalResult.SellAmount);

            // Closing at T0 + 2 minutes lies before the cash-in at T0 + 3, so it is refused with
            // 182 and the shift stays open.
            RequestResult early = client.CloseCurrentWorkSession(context, Closing(T0.AddMinutes(2)));
            Assert.Equal("182", early.Code);

            var session = Assert.IsType<ExtendedWorkSessionView>(client.CloseCurrentWorkSession(context, Closing(T0.AddMinutes(10))).ResultObject);
            Assert.Equal(1, session.Number);
            Assert.Equal(T0.AddMinutes(10), session.ClosureDateTime);
            Assert.Equal(1, session.ZReport.ReportNumber);
            Assert.Equal(1300m, session.ZReport.EndWorkSessionAccumulations.SellAmount);
            Assert.Equal(100m, session.ZReport.EndWorkSessionAccumulations.SellReturnAmount);

            // A sale after the close opens shift 2, whose start accumulations carry shift 1's 1300
            // while TotalCount counts the sales of both shifts.
            client.RegisterOperation(context, Sale(T0.AddMinutes(20), 10m, "CashPayment", 10m, 0m, 0m));
            var next = (OFDXReportData)client.GetXReport(context, XReport(T0.AddMinutes(21))).ResultObject;
            Assert.Equal(2, next.WorkSessionNumber);
            Assert.Equal(1300m, next.StartWorkSessionAccumulations.SellAmount);
            Assert.Equal(3, next.Operations.Single(o => o.Type == "[Продажа]").TotalCount);
        }

        [Fact]
        public void ExtendedBill_CarriesItsDateTimeOffsetAsXmlDateTimeInNeoFiscal()
        {
            // Serializes a RequestResult with XmlSerializer directly, without the service, to
            // check the wire form of ResultObject.
            var source = new RequestResult { Code = "000", ResultObject = new ExtendedBill { DocumentNumber = "7", OperationDateTime = T0 } };
            var serializer = new XmlSerializer(typeof(RequestResult));
            var writer = new StringWriter();
            serializer.Serialize(writer, source);

            XElement resultObject = XDocument.Parse(writer.ToString()).Root.Element(XName.Get("ResultObject", "NeoFiscal"));
            // ResultObject is typed by an xsi:type attribute; Split drops its namespace prefix
            // before the compare.
            Assert.Equal("ExtendedBill", resultObject.Attribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance")).Value.Split(':').Last());
            // The expected text keeps T0's milliseconds and +06:00 offset.
            Assert.Equal("2026-12-18T10:00:00.123+06:00", resultObject.Element(XName.Get("OperationDateTime", "NeoFiscal")).Value);

            // Reading the same text back must restore both the instant and the offset.
            var back = (RequestResult)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(T0, ((ExtendedBill)back.ResultObject).OperationDateTime);
            Assert.Equal(T0.Offset, ((ExtendedBill)back.ResultObject).OperationDateTime.Offset);
        }

        private static string Sale(DateTimeOffset at, decimal amount, string payment, decimal paid, decimal change, decimal discount)
        {
            // One item equals the whole amount; Quantity "1000" and Percent "12000" are 1 and 12 %
            // in thousandths, while sums go as plain decimals, and without a discount the null
            // Modifier is skipped by XElement.
            return Request("IncomeOperationRequest", Common(at, amount),
                E("Items", new XElement("CommodityItem", E("Name", "Item"), E("Sum", Wire(amount)),
                    E("Taxes", new XElement("Tax", E("TaxType", "VAT"), E("Percent", "12000"), E("Sum", Wire(Math.Round(amount * 12 / 112, 2))))),
                    E("SectionCode", "1"), E("Quantity", "1000"), E("Price", Wire(amount)))),
                E("Payments", new XElement("BasePayment", Xsi(payment), E("Sum", Wire(paid)))),
                E("TakenAmount", Wire(paid)), E("ChangeAmount", Wire(change)),
                discount == 0m ? null : new XElement("Modifier", Xsi("DiscountItem"), E("Sum", Wire(discount))));
        }

        private static object[] Common(DateTimeOffset at, decimal amount)
        {
            // BillContent "BILL " + amount is what the copy test later reads back.
            return new object[] { E("OperationDateTime", Wire(at)), E("Amount", Wire(amount)), E("BillContent", "BILL " + Wire(amount)) };
        }

        private static string Closing(DateTimeOffset at)
        {
            return Xml(new WorkSessionClosingRequest { KKMCashDeskCode = "0001", ClosingDateTime = at, WithdrawCash = false });
        }

        private static string XReport(DateTimeOffset at)
        {
            return Xml(new XReportRequest { KKMCashDeskCode = "0001", OperationDateTime = at });
        }

        private static string Xml(IOperationRequest request)
        {
            // Set on the passed request object itself before serialization, so the caller's
            // instance is changed too.
            request.SigningDateTime = DateTimeOffset.Now;
            return OperationRequestSerializer.SerializeToXml(request);
        }

        private static string Request(string root, params object[] content)
        {
            // Declaring xsi on the root lets the nested xsi:type attributes share that prefix; the
            // content array is flattened by XElement, and cash desk code 0001 matches the one the
            // report and copy requests name.
            return new XElement(root, new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
                new XAttribute("protocol-descriptor", "RED_FOX"), E("KKMCashDeskCode", "0001"), content).ToString();
        }

        private static XElement E(string name, object content) => new XElement(name, content);

        /// <summary>
        /// xsi:type picks the subclass, such as CashPayment inside a BasePayment element or
        /// DiscountItem for a Modifier.
        /// </summary>
        private static XAttribute Xsi(string type) => new XAttribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance"), type);

        /// <summary>
        /// Invariant culture writes '.' as separator and keeps the value's own scale, so 1000m
        /// gives "1000" and 107.14m gives "107.14".
        /// </summary>
        private static string Wire(decimal value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// T0 becomes "18.12.2026 10:00:00,123 GMT+06:00": comma before the milliseconds, offset
        /// after a literal GMT.
        /// </summary>
        private static string Wire(DateTimeOffset value) => value.ToString("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz", CultureInfo.InvariantCulture);
    }
}
