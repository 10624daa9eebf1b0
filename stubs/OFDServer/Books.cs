/*
 * The books the OFD keeps for each registered KKM, in memory: registration, document numbers, the open shift with
 * its operations and money placements, closed shifts with their Z reports, non-resettable accumulations and counts.
 * X and Z reports are computed here from the shift's operations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace OFDServer
{
    public class Operation
    {
        public string Type;               // report name: [Продажа], [Внесение], ...
        public int Index;                 // 0..3 for SELL, BUY, RETURN_SELL, RETURN_BUY; -1 for money placements
        public DateTimeOffset DateTime;
        public decimal Amount;
        public decimal Change;
        public string CustomerEmail;      // ExtensionOptions
        public Dictionary<string, decimal> Payments = new Dictionary<string, decimal>();
        public List<Tuple<string, decimal>> Modifiers = new List<Tuple<string, decimal>>();
        public List<Item> Items = new List<Item>();
    }

    public class Item
    {
        public string Name;
        public decimal Quantity;           // the request's thousandths as units
        public string ExciseStamp;         // the request's Base64 (UTF-8) decoded
        public string Barcode;
        public string MeasureUnitCode;
        public string Section;
        public decimal Sum;
        public List<Tuple<decimal, decimal>> Taxes = new List<Tuple<decimal, decimal>>();   // percent, sum
    }

    public class Shift
    {
        public int Number;
        public DateTimeOffset OpeningDateTime;
        public DateTimeOffset? ClosureDateTime;
        public int FirstDocumentNumber;
        public decimal[] StartAccumulations = new decimal[4];
        public List<Operation> Operations = new List<Operation>();
        public ExtendedWorkSessionView View;
    }

    public class Kkm
    {
        public string Token;
        public KKMInitializationView Registration;
        public bool IsConfirmed;
        public string HardwareFootprint;
        public int DocumentNumber;
        public int XReportNumber;
        public int ZReportNumber;
        public DateTimeOffset LastOperationDateTime;
        public decimal CashSum;
        public decimal[] Accumulations = new decimal[4];
        public Dictionary<string, int> TotalCounts = new Dictionary<string, int>();
        public Shift Current;
        public List<Shift> Closed = new List<Shift>();
        public Dictionary<string, ExtendedBill> Documents = new Dictionary<string, ExtendedBill>();
        public List<XElement> ContextData = new List<XElement>();
    }

    public static class Books
    {
        public static readonly string[] OPERATIONS = { "[Продажа]", "[Покупка]", "[Возврат продажи]", "[Возврат покупки]" };

        public static readonly string[] MONEY_PLACEMENTS = { "[Внесение]", "[Изъятие]" };

        public static readonly string[] MODIFIERS = { "[Скидка]", "[Наценка]" };

        // property prefixes of the report views, in the order of OPERATIONS
        private static readonly string[] PREFIXES = { "Sell", "Buy", "SellReturn", "BuyReturn" };

        // request root → (report name, bill operation type)
        public static readonly Dictionary<string, Tuple<string, string>> KINDS = new Dictionary<string, Tuple<string, string>>
        {
            { "IncomeOperationRequest", Tuple.Create(OPERATIONS[0], "Приход") },
            { "OutgoingOperationRequest", Tuple.Create(OPERATIONS[1], "Расход") },
            { "ReversingIncomeOperationRequest", Tuple.Create(OPERATIONS[2], "Сторно прихода") },
            { "ReversingOutgoingOperationRequest", Tuple.Create(OPERATIONS[3], "Сторно расхода") },
            { "ServiceIncomeOperationRequest", Tuple.Create(MONEY_PLACEMENTS[0], "Служебный приход") },
            { "ServiceOutgoingOperationRequest", Tuple.Create(MONEY_PLACEMENTS[1], "Служебный расход") }
        };

        public static Operation ReadOperation(SignedRequest request)
        {
            var result = new Operation
            {
                Type = KINDS[request.Name].Item1,
                DateTime = request.DateTime("OperationDateTime").GetValueOrDefault(DateTimeOffset.Now),
                Amount = request.Decimal("Amount"),
                Change = request.Decimal("ChangeAmount"),
                CustomerEmail = request.Root.Descendants().FirstOrDefault(x => x.Name.LocalName == "CustomerEmail")?.Value
            };
            result.Index = Array.IndexOf(OPERATIONS, result.Type);

            foreach (XElement payment in request.List("Payments"))
            {
                string kind = SignedRequest.Kind(payment);
                result.Payments[kind] = result.Payments.TryGetValue(kind, out decimal sum) ? sum + SignedRequest.Decimal(payment, "Sum") : SignedRequest.Decimal(payment, "Sum");
            }

            AddModifier(result, SignedRequest.Child(request.Root, "Modifier"));

            foreach (XElement element in request.List("Items"))
            {
                var item = new Item { Name = SignedRequest.Text(element, "Name"), Quantity = SignedRequest.Decimal(element, "Quantity") / 1000m,
                    ExciseStamp = string.IsNullOrEmpty(SignedRequest.Text(element, "ExciseStamp")) ? null : Encoding.UTF8.GetString(Convert.FromBase64String(SignedRequest.Text(element, "ExciseStamp"))),
                    Barcode = SignedRequest.Text(element, "Barcode"), MeasureUnitCode = SignedRequest.Text(element, "MeasureUnitCode"),
                    Section = SignedRequest.Text(element, "SectionCode") ?? "", Sum = SignedRequest.Decimal(element, "Sum") };
                foreach (XElement tax in SignedRequest.List(element, "Taxes"))
                    item.Taxes.Add(Tuple.Create(SignedRequest.Decimal(tax, "Percent") / 1000m, SignedRequest.Decimal(tax, "Sum")));
                AddModifier(result, SignedRequest.Child(element, "Modifier"));
                result.Items.Add(item);
            }

            // taxes given for the whole operation only: the turnover is the operation's amount
            if (result.Items.All(x => x.Taxes.Count == 0))
            {
                foreach (XElement tax in request.List("Taxes"))
                {
                    var item = new Item { Section = null, Sum = result.Amount };
                    item.Taxes.Add(Tuple.Create(SignedRequest.Decimal(tax, "Percent") / 1000m, SignedRequest.Decimal(tax, "Sum")));
                    result.Items.Add(item);
                }
            }

            return result;
        }

        private static void AddModifier(Operation operation, XElement modifier)
        {
            if (modifier == null || modifier.IsEmpty && !modifier.HasAttributes) return;
            string kind = SignedRequest.Kind(modifier) == "MarkupItem" ? MODIFIERS[1] : MODIFIERS[0];
            operation.Modifiers.Add(Tuple.Create(kind, SignedRequest.Decimal(modifier, "Sum")));
        }

        /// <summary>Cash the operation puts into (+) or takes out of (-) the drawer.</summary>
        public static decimal CashMovement(Operation operation)
        {
            if (operation.Index < 0)
                return operation.Type == MONEY_PLACEMENTS[0] ? operation.Amount : -operation.Amount;

            // what is paid beyond the amount goes back as change (the program sends the cash payment already less it)
            decimal cash = (operation.Payments.TryGetValue("CashPayment", out decimal sum) ? sum : 0m) - Math.Max(0m, operation.Payments.Values.Sum() - operation.Amount);
            return operation.Index == 0 || operation.Index == 3 ? cash : -cash;
        }

        public static T Report<T>(Kkm kkm, Shift shift, DateTimeOffset reportDateTime, int reportNumber, string documentLanguage) where T : OFDZXReportData, new()
        {
            KKMInitializationView registration = kkm.Registration;
            List<Operation> operations = shift.Operations.Where(x => x.Index >= 0).ToList();

            var result = new T
            {
                KKMCashDeskCode = registration.CashDeskCode,
                TaxPayerName = registration.TaxPayer,
                TaxPayerBIN = registration.BIN,
                KKMAddress = registration.Address,
                KKMRNM = registration.RNM,
                KKMSerialNumber = registration.SerialNumber,
                ReportDateTime = reportDateTime,
                WorkSessionNumber = shift.Number,
                WorkSessionOpeningDateTime = shift.OpeningDateTime,
                WorkSessionClosureDateTime = shift.ClosureDateTime,
                ReportNumber = reportNumber,
                DocumentLanguage = documentLanguage,
                IsSynchronizedWithOFD = true
            };

            result.Sections = operations
                .SelectMany(x => x.Items.Where(y => y.Section != null).Select(y => Tuple.Create(x.Index, y)))
                .GroupBy(x => x.Item2.Section)
                .OrderBy(x => x.Key, StringComparer.Ordinal)
                .Select(x => Fill(new SectionView { Name = x.Key }, i => x.Where(y => y.Item1 == i).Sum(y => y.Item2.Sum), i => x.Count(y => y.Item1 == i)))
                .ToArray();
            result.SectionsTotal = Fill(new SectionView(), i => result.Sections.Sum(x => Get<decimal>(x, i, "Amount")), i => result.Sections.Sum(x => Get<long>(x, i, "Count")));

            result.Modificators = MODIFIERS
                .Select(m => Fill(new ModificatorView { Type = m },
                    i => operations.Where(x => x.Index == i).SelectMany(x => x.Modifiers).Where(x => x.Item1 == m).Sum(x => x.Item2),
                    i => operations.Where(x => x.Index == i).SelectMany(x => x.Modifiers).Count(x => x.Item1 == m)))
                .ToArray();

            result.TotalResult = Fill(new TotalResultView(),
                i => operations.Where(x => x.Index == i).Sum(x => x.Amount),
                i => operations.Where(x => x.Index == i).Sum(x => x.Items.Count(y => y.Section != null)));

            result.Taxes = operations
                .SelectMany(x => x.Items.SelectMany(y => y.Taxes.Select(t => new { x.Index, Percent = t.Item1, Tax = t.Item2, Turnover = y.Sum })))
                .GroupBy(x => new { x.Percent, x.Index })
                .OrderBy(x => x.Key.Percent).ThenBy(x => x.Key.Index)
                .Select(x => new TaxView
                {
                    Type = "[НДС]",
                    Percent = x.Key.Percent,
                    OperationType = OPERATIONS[x.Key.Index],
                    Turnover = x.Sum(y => y.Turnover),
                    TurnoverWithoutTax = x.Sum(y => y.Turnover) - x.Sum(y => y.Tax),
                    Amount = x.Sum(y => y.Tax)
                })
                .ToArray();

            result.StartWorkSessionAccumulations = Accumulations(i => shift.StartAccumulations[i]);

            result.Operations = OPERATIONS
                .Select((name, i) =>
                {
                    List<Operation> ofType = operations.Where(x => x.Index == i).ToList();
                    return new OFDOperationView
                    {
                        Type = name,
                        TotalCount = kkm.TotalCounts.TryGetValue(name, out int total) ? total : 0,
                        Count = ofType.Count,
                        Amount = ofType.Sum(x => x.Amount),
                        DiscountAmount = ofType.SelectMany(x => x.Modifiers).Where(x => x.Item1 == MODIFIERS[0]).Sum(x => x.Item2),
                        MarkupAmount = ofType.SelectMany(x => x.Modifiers).Where(x => x.Item1 == MODIFIERS[1]).Sum(x => x.Item2),
                        ChangeAmount = ofType.Sum(x => x.Change),
                        Cash = Payment(ofType, "CashPayment"),
                        Card = Payment(ofType, "CardPayment"),
                        Mobile = Payment(ofType, "MobilePayment")
                    };
                })
                .ToArray();

            result.MoneyPlacementOperations = MONEY_PLACEMENTS
                .Select(name => new MoneyPlacementOperationView
                {
                    Type = name,
                    TotalCount = kkm.TotalCounts.TryGetValue(name, out int total) ? total : 0,
                    Count = shift.Operations.Count(x => x.Type == name),
                    Amount = shift.Operations.Where(x => x.Type == name).Sum(x => x.Amount)
                })
                .ToArray();

            result.AnnulledOperations = new AnnulledOperationsView();
            result.CashSum = kkm.CashSum;

            decimal[] amounts = Enumerable.Range(0, 4).Select(i => operations.Where(x => x.Index == i).Sum(x => x.Amount)).ToArray();
            result.Revenue = amounts[0] - amounts[1] + (amounts[3] - amounts[2]);
            result.EndWorkSessionAccumulations = Accumulations(i => shift.StartAccumulations[i] + amounts[i]);

            return result;
        }

        private static OFDPaymentView Payment(List<Operation> operations, string kind)
        {
            List<decimal> sums = operations.Where(x => x.Payments.ContainsKey(kind)).Select(x => x.Payments[kind]).ToList();
            return new OFDPaymentView { Amount = sums.Sum(), Count = sums.Count };
        }

        public static AccumulationsView Accumulations(Func<int, decimal> amount) =>
            Fill(new AccumulationsView(), amount, null);

        private static TView Fill<TView>(TView view, Func<int, decimal> amount, Func<int, long> count)
        {
            for (int i = 0; i < PREFIXES.Length; i++)
            {
                view.GetType().GetProperty(PREFIXES[i] + "Amount").SetValue(view, amount(i));
                if (count != null)
                    view.GetType().GetProperty(PREFIXES[i] + "Count").SetValue(view, count(i));
            }
            return view;
        }

        private static TValue Get<TValue>(object view, int index, string suffix) =>
            (TValue)view.GetType().GetProperty(PREFIXES[index] + suffix).GetValue(view);

        /// <summary>Text of the bill's QR code: the consumer's check page of the OFD for this document.</summary>
        public static string QRText(string ofdUrl, string documentNumber, string rnm, decimal amount, DateTimeOffset dateTime) =>
            string.Format(CultureInfo.InvariantCulture, "{0}?i={1}&f={2}&s={3:0.00}&t={4:yyyyMMddTHHmmss}", ofdUrl, documentNumber, rnm, amount, dateTime);
    }
}
