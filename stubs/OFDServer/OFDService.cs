/*
 * Stands in for the OFD's fiscalization SOAP service (contract ExtendedFiscalizationServiceSoap, XML namespace NeoFiscal)
 * with which the program registers every fiscal operation. It keeps real books from the requests it receives;
 * signatures are not checked. Answer makes it answer 193, 900 or 371 to everything, or not answer at all ("silent"),
 * so that the program's offline and blocking paths can be run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace OFDServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OFDService : ExtendedFiscalizationServiceSoap
    {
        public const string OK = "000";
        public const string FAILED = "100";
        public const string CLOSING_BEFORE_LAST_OPERATION = "182";

        private readonly object books = new object();
        private readonly List<Kkm> kkms = new List<Kkm>();
        private string answer = OK;
        private long ofdDocumentNumber;

        public Options Options { get; }

        public OFDService(Options options)
        {
            Options = options;
            Answer = options.Answer;
        }

        /// <summary>000 (normal work), 193, 900, 371, or "silent" (no answer until this changes or SilentTimeout passes).</summary>
        public string Answer
        {
            get { return answer; }
            set
            {
                answer = string.IsNullOrEmpty(value) ? OK : value;
            }
        }

        public IReadOnlyList<Kkm> Kkms
        {
            get { lock (books) return kkms.ToList(); }
        }

        public RequestResult PerformInitialization(string signedXmlRequest)
        {
            return Handle(signedXmlRequest, null, (request, none) =>
            {
                string token = request.Text("InitializationToken");
                if (!Options.Tokens.Contains(token))
                    return Result(FAILED, "Неизвестный токен инициализации");

                Kkm kkm = kkms.FirstOrDefault(x => x.Token == token);
                if (kkm == null)
                {
                    int number = kkms.Count + 1;
                    kkm = new Kkm { Token = token, Registration = Options.Registration(number) };
                    kkms.Add(kkm);
                }
                kkm.Registration.LastState = LastState(kkm);
                return Result(OK, null, kkm.Registration);
            });
        }

        public RequestResult ConfirmInitialization(string signedXmlRequest)
        {
            return Handle(signedXmlRequest, null, (request, none) =>
            {
                Kkm kkm = kkms.FirstOrDefault(x => x.Token == request.Text("InitializationToken"));
                if (kkm == null)
                    return Result(FAILED, "Инициализация с этим токеном не выполнялась");

                kkm.IsConfirmed = true;
                kkm.HardwareFootprint = request.Text("HardwareFootprint");
                var result = new ConfirmedKKMInitializationView();
                foreach (var property in typeof(KKMInitializationView).GetProperties().Where(x => x.CanWrite))
                    property.SetValue(result, property.GetValue(kkm.Registration));
                return Result(OK, null, result);
            });
        }

        public RequestResult RegisterOperation(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                if (!Books.KINDS.ContainsKey(request.Name))
                    return Result(FAILED, "Неизвестная операция " + request.Name);

                // a request sent again (the same client GUID: repeated after a crash) gets the document it registered
                string guid = request.Text("ClientSystemGUID");
                ExtendedBill registered = string.IsNullOrEmpty(guid) ? null : kkm.Documents.Values.FirstOrDefault(x => x.ClientSystemGUID == guid);
                if (registered != null)
                    return Result(OK, null, registered);

                Operation operation = Books.ReadOperation(request);
                int documentNumber = ++kkm.DocumentNumber;

                if (kkm.Current == null)
                {
                    kkm.Current = new Shift
                    {
                        Number = kkm.Closed.Count + 1,
                        OpeningDateTime = operation.DateTime,
                        FirstDocumentNumber = documentNumber,
                        StartAccumulations = (decimal[])kkm.Accumulations.Clone()
                    };
                }

                kkm.Current.Operations.Add(operation);
                kkm.TotalCounts[operation.Type] = (kkm.TotalCounts.TryGetValue(operation.Type, out int count) ? count : 0) + 1;
                if (operation.Index >= 0)
                    kkm.Accumulations[operation.Index] += operation.Amount;
                kkm.CashSum += Books.CashMovement(operation);
                if (operation.DateTime > kkm.LastOperationDateTime)
                    kkm.LastOperationDateTime = operation.DateTime;

                var bill = new ExtendedBill
                {
                    TaxPayerName = kkm.Registration.TaxPayer,
                    KKMCashDeskCode = kkm.Registration.CashDeskCode,
                    BIN = kkm.Registration.BIN,
                    KKMSerialNumber = kkm.Registration.SerialNumber,
                    RNM = kkm.Registration.RNM,
                    DocumentNumber = documentNumber.ToString(),
                    OFDDocumentNumber = (++ofdDocumentNumber).ToString(),
                    NumberInWorkSession = (documentNumber - kkm.Current.FirstDocumentNumber + 1).ToString(),
                    OperationDateTime = operation.DateTime,
                    OperationType = Books.KINDS[request.Name].Item2,
                    Tag = request.Text("Tag"),
                    IsAccepted = true,
                    BillContent = request.Text("BillContent"),
                    BillMetaData = request.Text("BillMetaData"),
                    DocumentLanguage = request.Text("DocumentLanguage"),
                    IsSynchronizedWithOFD = true,
                    Amount = operation.Amount,
                    ClientSystemGUID = request.Text("ClientSystemGUID"),
                    ContextCashier = request.Text("ContextCashier"),
                    LastWorkSession = WorkSession(kkm, kkm.Current)
                };
                if (operation.Index >= 0)
                    bill.QRCode = Encoding.UTF8.GetBytes(Books.QRText(Options.OFDUrl, bill.DocumentNumber, bill.RNM, bill.Amount, bill.OperationDateTime));

                kkm.Documents[bill.DocumentNumber] = bill;
                return Result(OK, null, bill);
            });
        }

        public RequestResult GetXReport(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                DateTimeOffset reportDateTime = request.DateTime("OperationDateTime").GetValueOrDefault(DateTimeOffset.Now);
                Shift shift = kkm.Current ?? new Shift { Number = kkm.Closed.Count + 1, OpeningDateTime = reportDateTime, StartAccumulations = kkm.Accumulations };
                return Result(OK, null, Books.Report<OFDXReportData>(kkm, shift, reportDateTime, ++kkm.XReportNumber, request.Text("DocumentLanguage")));
            });
        }

        public RequestResult CloseCurrentWorkSession(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                DateTimeOffset closingDateTime = request.DateTime("ClosingDateTime").GetValueOrDefault(DateTimeOffset.Now);
                if (closingDateTime < kkm.LastOperationDateTime)
                    return Result(CLOSING_BEFORE_LAST_OPERATION, "Дата закрытия смены раньше даты последней операции");

                Shift shift = kkm.Current ?? new Shift
                {
                    Number = kkm.Closed.Count + 1,
                    OpeningDateTime = closingDateTime,
                    FirstDocumentNumber = kkm.DocumentNumber + 1,
                    StartAccumulations = (decimal[])kkm.Accumulations.Clone()
                };
                shift.ClosureDateTime = closingDateTime;
                kkm.LastOperationDateTime = closingDateTime;

                OFDZReportData zReport = Books.Report<OFDZReportData>(kkm, shift, closingDateTime, ++kkm.ZReportNumber, request.Text("DocumentLanguage"));
                if (string.Equals(request.Text("WithdrawCash"), "True", StringComparison.OrdinalIgnoreCase))
                    kkm.CashSum = 0m;

                shift.View = WorkSession(kkm, shift);
                shift.View.ZReport = zReport;
                kkm.Closed.Add(shift);
                kkm.Current = null;
                return Result(OK, null, shift.View);
            });
        }

        public RequestResult GetDocumentCopy(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
                kkm.Documents.TryGetValue(request.Text("DocumentNumber") ?? "", out ExtendedBill bill)
                    ? Result(OK, null, bill)
                    : Result(FAILED, "Документ не найден"));
        }

        public RequestResult GetZReportCopy(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                Shift shift = kkm.Closed.FirstOrDefault(x => x.Number.ToString() == request.Text("WorkSessionNumber"));
                return shift != null ? Result(OK, null, shift.View.ZReport) : Result(FAILED, "Z-отчет не найден");
            });
        }

        public RequestResult SynchronizeSettings(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                var settings = new SettingsStateView { OFDUrl = Options.OFDUrl, AllowedOfflinePeriod = Options.AllowedOfflinePeriod };
                settings.ServerHash = Hash(settings);
                return request.Text("SettingsHash") == settings.ServerHash ? Result(OK, null) : Result(OK, null, settings);
            });
        }

        public RequestResult SendContextData(string clientAreaContext, string signedXmlRequest)
        {
            return Handle(signedXmlRequest, clientAreaContext, (request, kkm) =>
            {
                kkm.ContextData.Add(SignedRequest.Child(request.Root, "ContextData"));
                return Result(OK, null);
            });
        }

        public RequestResult Ping()
        {
            return Handle(null, null, (request, kkm) => Result(OK, null));
        }

        /// <summary>The settings hash as the program computes it: MD5 of the sorted "Key=Value" pairs joined by ";".</summary>
        public static string Hash(SettingsView settings)
        {
            string source = string.Join(";", new[] { "OFDUrl=" + settings.OFDUrl, "AllowedOfflinePeriod=" + settings.AllowedOfflinePeriod }.OrderBy(x => x));
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(source)).Select(x => x.ToString("X2")));
        }

        private RequestResult Handle(string signedXmlRequest, string clientAreaContext, Func<SignedRequest, Kkm, RequestResult> handler)
        {
            DateTime silentUntil = DateTime.UtcNow + Options.SilentTimeout;
            while (Answer == "silent" && DateTime.UtcNow < silentUntil)
                Thread.Sleep(100);
            if (Answer != OK)
                return Result(Answer == "silent" ? "900" : Answer, "Ответ задан настройкой сервера");

            try
            {
                SignedRequest request = signedXmlRequest == null ? null : new SignedRequest(signedXmlRequest);
                lock (books)
                {
                    Kkm kkm = null;
                    if (clientAreaContext != null)
                    {
                        kkm = kkms.FirstOrDefault(x => x.IsConfirmed && x.Registration.ClientAreaContext == clientAreaContext);
                        if (kkm == null)
                            return Result(FAILED, "ККМ не зарегистрирована");
                    }
                    return handler(request, kkm);
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                return Result(FAILED, exception.Message);
            }
        }

        private static ExtendedWorkSessionView WorkSession(Kkm kkm, Shift shift)
        {
            return new ExtendedWorkSessionView
            {
                KKMCashDeskCode = kkm.Registration.CashDeskCode,
                Number = shift.Number,
                OpeningDateTime = shift.OpeningDateTime,
                ClosureDateTime = shift.ClosureDateTime,
                FirstDocumentNumber = shift.FirstDocumentNumber
            };
        }

        private static LastStateView LastState(Kkm kkm)
        {
            Shift last = kkm.Closed.LastOrDefault();
            if (last == null)
                return null;
            return new LastStateView
            {
                WorkSession = last.View,
                DocumentNumber = kkm.DocumentNumber.ToString(),
                OperationDateTime = kkm.LastOperationDateTime,
                InitialAccumulations = Books.Accumulations(i => 0m)
            };
        }

        private static RequestResult Result(string code, string message, object resultObject = null)
        {
            return new RequestResult { Code = code, Message = message, ResultObject = resultObject };
        }
    }
}
