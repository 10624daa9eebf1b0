/*
 * Settings of the OFD stand-in: each is read from the command line (--Name=value) or else from the appSettings of
 * OFDServer.exe.config, else its default.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace OFDServer
{
    public class Options
    {
        /// <summary>Address the service listens at (127.0.0.1 only).</summary>
        public string Url { get; set; } = "http://127.0.0.1:8790/FiscalizationService";

        /// <summary>000, 193, 900, 371 or silent: see OFDService.Answer.</summary>
        public string Answer { get; set; } = OFDService.OK;

        public TimeSpan SilentTimeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>Initialization tokens the OFD accepts, one KKM each.</summary>
        public HashSet<string> Tokens { get; set; } = new HashSet<string> { "TEST-TOKEN" };

        /// <summary>The OFD's consumer address (the program's OFDUrl setting, base of the QR codes).</summary>
        public string OFDUrl { get; set; } = "http://127.0.0.1:8790/consumer";

        public int AllowedOfflinePeriod { get; set; } = 72;

        public string TaxPayer { get; set; } = "ТОО \"Тестовый налогоплательщик\"";

        public string BIN { get; set; } = "000000000000";

        public string Address { get; set; } = "г. Тестовый, ул. Тестовая, 1";

        public string ShortAddress { get; set; } = "ул. Тестовая, 1";

        public string Department { get; set; } = "Касса 1";

        public string Taxation { get; set; } = "0";

        public string OFDType { get; set; } = "KTC";

        public static Options Read(string[] args)
        {
            var result = new Options();
            Dictionary<string, string> given = args
                .Where(x => x.StartsWith("--") && x.Contains("="))
                .ToDictionary(x => x.Substring(2, x.IndexOf('=') - 2), x => x.Substring(x.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase);

            string Value(string name, string current) =>
                given.TryGetValue(name, out string value) ? value : ConfigurationManager.AppSettings[name] ?? current;

            result.Url = Value("Url", result.Url);
            result.Answer = Value("Answer", result.Answer);
            result.SilentTimeout = TimeSpan.FromSeconds(int.Parse(Value("SilentTimeout", ((int)result.SilentTimeout.TotalSeconds).ToString())));
            result.Tokens = new HashSet<string>(Value("Tokens", string.Join(",", result.Tokens)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            result.OFDUrl = Value("OFDUrl", result.OFDUrl);
            result.AllowedOfflinePeriod = int.Parse(Value("AllowedOfflinePeriod", result.AllowedOfflinePeriod.ToString()));
            result.TaxPayer = Value("TaxPayer", result.TaxPayer);
            result.BIN = Value("BIN", result.BIN);
            result.Address = Value("Address", result.Address);
            result.ShortAddress = Value("ShortAddress", result.ShortAddress);
            result.Department = Value("Department", result.Department);
            result.Taxation = Value("Taxation", result.Taxation);
            result.OFDType = Value("OFDType", result.OFDType);
            return result;
        }

        /// <summary>Registration of the number-th KKM initialized with this OFD.</summary>
        public KKMInitializationView Registration(int number)
        {
            return new KKMInitializationView
            {
                Address = Address,
                ShortAddress = ShortAddress,
                Department = Department,
                TaxPayer = TaxPayer,
                ClientAreaContext = Guid.NewGuid().ToString(),
                BIN = BIN,
                CashDeskCode = number.ToString("0000"),
                RNM = (600000000000L + number).ToString(),
                SerialNumber = "NFD" + number.ToString("000000"),
                Taxation = Taxation,
                OFDType = OFDType
            };
        }
    }
}
