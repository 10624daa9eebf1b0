using System.Linq;
using System.Text;
using Xunit;

namespace DeviceSimulators.Tests
{
    public class EscPosSimulatorTests
    {
        // Fixed bits every ESC/POS driver asserts on a DLE EOT reply: bit 1 and 4 on, bit 0 and 7 off.
        private static void AssertStatusMask(byte status)
        {
            Assert.Equal(0x12, status & 0x93);
        }

        [Theory]
        [InlineData("EPSONT88IV", 866)]
        [InlineData("SENORGTP180", 1251)]
        public void AnswersStatusAndPrintsReceipt(string family, int codePage)
        {
            using (var line = new SimulatedLine(family))
            {
                for (byte n = 1; n <= 4; n++)
                    AssertStatusMask(line.Exchange(new byte[] { 0x10, 0x04, n }, 1)[0]);
                Assert.Equal(0x04, line.Exchange(new byte[] { 0x10, 0x04, 1 }, 1)[0] & 0x6C); // drawer closed, online (Bixolon: bits 5, 6 off)

                line.Write(0x1B, 0x40, 0x1B, 0x21, 0x08);
                line.Write(Encoding.GetEncoding(codePage).GetBytes("ИТОГО =100.00\n"));
                line.Write(0x1B, 0x21, 0x00);
                line.Write(new byte[] { 0x1D, 0x6B, 0x02 }.Concat(Encoding.ASCII.GetBytes("460123456789")).Concat(new byte[] { 0 }).ToArray());
                var qr = Encoding.ASCII.GetBytes("http://127.0.0.1/t?i=1");
                line.Write(new byte[] { 0x1D, 0x28, 0x6B, (byte)(qr.Length + 3), 0, 49, 80, 48 }.Concat(qr).ToArray());
                line.Write(0x1D, 0x28, 0x6B, 3, 0, 49, 81, 48);
                line.Write(0x1D, 0x76, 0x30, 0, 1, 0, 2, 0, 0xF0, 0x0F);
                line.Write(0x1B, 0x70, 0x00, 25, 250);
                Assert.Equal(0, line.Exchange(new byte[] { 0x10, 0x04, 1 }, 1)[0] & 0x04); // kicked drawer reads open
                line.Write(0x1D, 0x56, 0x42, 0x03);

                var paper = line.Paper("cut");
                Assert.Contains("ИТОГО =100.00    [bold]", paper);
                Assert.Contains("[barcode EAN-13 460123456789]", paper);
                Assert.Contains("[QR code \"http://127.0.0.1/t?i=1\"", paper);
                Assert.Contains("[raster image 8x2 dots]", paper);
                Assert.Contains("[drawer 1 opened, pulse 50/500 ms]", paper);
                Assert.Contains("[cut (partial)]", paper);
            }
        }

        [Fact]
        public void ReportsPaperOutAndCoverOpenNamedInStateFile()
        {
            using (var line = new SimulatedLine("CITIZENCTS310II"))
            {
                System.IO.File.WriteAllText(line.OutputPath + ".state", "paper-out cover-open");
                var offline = line.Exchange(new byte[] { 0x10, 0x04, 2 }, 1)[0];
                var paper = line.Exchange(new byte[] { 0x10, 0x04, 4 }, 1)[0];
                AssertStatusMask(offline);
                Assert.Equal(0x24, offline & 0x24); // cover open, stopped by paper end
                Assert.Equal(0x72, paper);          // both paper end sensors; Citizen wants bits 2, 3 off
                System.IO.File.Delete(line.OutputPath + ".state");
                Assert.Equal(0x12, line.Exchange(new byte[] { 0x10, 0x04, 4 }, 1)[0]);
            }
        }

        [Fact]
        public void BirchShortQrCommandsPrintQrCode()
        {
            using (var line = new SimulatedLine("BIRCHBPT3B"))
            {
                line.Write(0x1D, 0x28, 0x6B, 0x30, 0x67, 0x05, 0x1D, 0x28, 0x6B, 0x30, 0x69, 0x31);
                line.Write(0x1D, 0x28, 0x6B, 0x30, 0x80, 3, 0, (byte)'a', (byte)'b', (byte)'c', 0x1D, 0x28, 0x6B, 0x30, 0x81);
                Assert.Contains("[QR code \"abc\" (model 2, module 5, ECC M)]", line.Paper("QR code"));
            }
        }

        [Fact]
        public void RongtaAnswersProcessIdBeforeGraphic()
        {
            using (var line = new SimulatedLine("RONGTARP328"))
            {
                var reply = line.Exchange(new byte[] { 0x1D, 0x28, 0x48, 6, 0, 0x30, 0x30, 0x31, 0x32, 0x33, 0x34 }, 7);
                Assert.Equal(new byte[] { 0x37, 0x22, 0x31, 0x32, 0x33, 0x34, 0x00 }, reply);
            }
        }

        [Fact]
        public void MebiusAnswersFirmwareInExtendedFrame()
        {
            using (var line = new SimulatedLine("MEBIUS3K"))
            {
                var request = new byte[] { 0x1B, 0x80, 12, 0, 0, 99, 0x30, 0x30, 0x33, 0x30, 1 };
                line.Write(request.Concat(new[] { (byte)(0x100 - request.Sum(x => x) & 0xFF) }).ToArray());
                var head = line.ReadBytes(3);
                Assert.Equal(0, head[0]);
                var data = line.ReadBytes(head[1] | head[2] << 8);
                var crc = line.ReadBytes(2);
                Assert.Equal(crc[0], (byte)(data.Sum(x => x) + crc[1]));
                Assert.Equal("V 4.12.0", Encoding.ASCII.GetString(data, 11, 8));
                Assert.Equal("Oct  3 2014", Encoding.ASCII.GetString(data.Take(11).Select(x => (byte)(x ^ data[13])).ToArray()));

                Assert.Equal(new byte[] { 0x24 }, line.Exchange(new byte[] { 0x1B, 0x80, 12, 0, 0, 98, 0x30, 0x30, 0x33, 0x30, 1, 0 }, 1));
            }
        }
    }
}
