/*
 * mono DeviceSimulators.exe <family> <port-path> <output-file>
 * Opens <port-path> (one end of a socat pty pair, run with LD_PRELOAD=stubs/ptyshim/ptyshim.so)
 * and answers the printer driver of <family> there, writing what it prints to <output-file>.
 * <family> is a PrinterDriverType name of the program's configuration or a short name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceSimulators
{
    public static class Program
    {
        private static readonly Dictionary<string, Func<Simulator>> Families =
            new Dictionary<string, Func<Simulator>>(StringComparer.OrdinalIgnoreCase)
            {
                { "EPSONT88IV", () => new EscPosSimulator("EPSONT88IV", CodePage.Cp866) },
                { "CITIZENCTS310II", () => new EscPosSimulator("CITIZENCTS310II", CodePage.Cp866) },
                { "SENORGTP180", () => new EscPosSimulator("SENORGTP180", CodePage.Cp1251) },
                { "BIXOLONSRP350III", () => new EscPosSimulator("BIXOLONSRP350III", CodePage.Cp866) },
                { "BIRCHBPT3B", () => new EscPosSimulator("BIRCHBPT3B", CodePage.Cp866) },
                { "PIRIT", () => new EscPosSimulator("PIRIT", CodePage.Cp866) },
                { "RONGTARP328", () => new EscPosSimulator("RONGTARP328", CodePage.Rongta866Kz) },
                { "NCR7197", () => new EscPosSimulator("NCR7197", CodePage.Cp866) },
                { "MEBIUS3K", () => new EscPosSimulator("MEBIUS3K", CodePage.Cp866) },
                { "TG2480H", () => new Tg2480hSimulator() },
                { "DEFAULT", () => new ShtrihSimulator() },
                { "ATOL77F", () => new AtolSimulator("ATOL77F") },
                { "AURAFR01", () => new AtolSimulator("AURAFR01") },
                { "FPG1000FKZ", () => new Fpg1000FkzSimulator() },
                { "PRIM88", () => new Prim88Simulator() },
            };

        private static readonly Dictionary<string, string> ShortNames =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "epson", "EPSONT88IV" }, { "citizen", "CITIZENCTS310II" }, { "senor", "SENORGTP180" },
                { "bixolon", "BIXOLONSRP350III" }, { "birch", "BIRCHBPT3B" }, { "rongta", "RONGTARP328" },
                { "ncr", "NCR7197" }, { "mebius", "MEBIUS3K" }, { "shtrih", "DEFAULT" }, { "atol", "ATOL77F" },
                { "fpg", "FPG1000FKZ" }, { "prim", "PRIM88" },
            };

        public static int Main(string[] args)
        {
            string family = args.Length == 3 && ShortNames.ContainsKey(args[0]) ? ShortNames[args[0]] : args.FirstOrDefault();
            if (args.Length != 3 || !Families.ContainsKey(family))
            {
                Console.Error.WriteLine("usage: DeviceSimulators.exe <family> <port-path> <output-file>");
                Console.Error.WriteLine("families: " + string.Join(" ", Families.Keys.Concat(ShortNames.Keys)));
                return 2;
            }

            var simulator = Families[family]();
            using (var paper = new PrintLog(args[2]))
            using (var port = new SimPort(args[1]))
            {
                simulator.Attach(port, paper, args[2]);
                paper.Note("{0} simulator on {1}", simulator.Name, args[1]);
                Console.WriteLine("{0} simulator ready on {1}", simulator.Name, args[1]);
                try
                {
                    simulator.Run();
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is InvalidOperationException)
                {
                    paper.Note("line closed: {0}", ex.Message);
                }
            }
            return 0;
        }
    }
}
