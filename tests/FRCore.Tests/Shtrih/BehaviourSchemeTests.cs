using System;
using System.IO;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using static FRCore.Tests.Shtrih.ReportsAndPrintingTests;

namespace FRCore.Tests.Shtrih
{
    [Collection("FiscalMemory")]
    public class BehaviourSchemeTests
    {
        private readonly ITestOutputHelper output;
        public BehaviourSchemeTests(ITestOutputHelper output) { this.output = output; }

        [Theory]
        [InlineData("ADK")]
        [InlineData("AURIKA")]
        [InlineData("BELNETOR")]
        [InlineData("FRONTOL_v4")]
        [InlineData("HELIOS")]
        [InlineData("MARASH")]
        [InlineData("MPOS2")]
        [InlineData("PRIVOTO")]
        [InlineData("QUANERIA")]
        public void ExploreScheme(string scheme)
        {
            using (var f = new ServiceFixture(scheme, allowedTimeout: 10000))
            {
                Directory.CreateDirectory("Data/Printer");
                Action<string, byte[]> show = (n, r) => output.WriteLine(n + ": " + BitConverter.ToString(r));
                show("E0", f.Send(0xE0));
                show("8D", f.Send(0x8D, 0));
                show("80", f.Send(0x80, Cat(Le(1000, 5), Le(10000, 5), new byte[] { 1, 0, 0, 0, 0 }, Text("Bread", 40))));
                show("85", f.Send(0x85, Cat(Le(10000, 5), Le(0, 5), Le(0, 5), Le(0, 5), Le(0, 2), new byte[4], Text("", 40))));
                output.WriteLine("docs " + f.Ofd.Kkms[0].DocumentNumber);
                if (File.Exists("Data/Printer/PrinterOutput.txt")) output.WriteLine(File.ReadAllText("Data/Printer/PrinterOutput.txt"));
            }
        }
    }
}
