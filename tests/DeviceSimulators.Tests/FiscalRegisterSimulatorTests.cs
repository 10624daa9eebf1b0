using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xunit;

namespace DeviceSimulators.Tests
{
    public class FiscalRegisterSimulatorTests
    {
        private static readonly byte[] Password = { 30, 0, 0, 0 };

        // Shtrih: ENQ, frame STX LEN data LRC, ACK; answer STX LEN cmd err ... LRC, ACK.
        private static byte[] Shtrih(SimulatedLine line, byte command, params byte[] parameters)
        {
            Assert.Equal(0x15, line.Exchange(new byte[] { 0x05 }, 1)[0]);
            var data = new[] { command }.Concat(parameters).ToArray();
            var frame = new List<byte> { 0x02, (byte)data.Length };
            frame.AddRange(data);
            frame.Add(data.Aggregate((byte)data.Length, (x, y) => (byte)(x ^ y)));
            Assert.Equal(0x06, line.Exchange(frame.ToArray(), 1)[0]);
            var head = line.ReadBytes(2);
            Assert.Equal(0x02, head[0]);
            var answer = line.ReadBytes(head[1]);
            Assert.Equal(answer.Aggregate(head[1], (x, y) => (byte)(x ^ y)), line.ReadBytes(1)[0]);
            line.Write(0x06);
            Assert.Equal(command, answer[0]);
            return answer;
        }

        [Fact]
        public void ShtrihAnswersStateTablesGraphicRangeAndPrints()
        {
            using (var line = new SimulatedLine("DEFAULT"))
            {
                var state = Shtrih(line, 0x10, Password);
                Assert.Equal(16, state.Length);
                Assert.Equal(0, state[1]);
                var flags = state[3] | state[4] << 8;
                Assert.True((flags & 0x80) != 0 && (flags & 0x200) != 0, "check roll sensor and lever");

                Assert.Equal(new byte[] { 0x1F, 0 }.Concat(new byte[40]), Shtrih(line, 0x1F, Password.Concat(new byte[] { 1, 1, 0, 28 }).ToArray()));
                Assert.Equal(new byte[] { 0x1E, 0 }, Shtrih(line, 0x1E, Password.Concat(new byte[] { 1, 1, 0, 28, 1 }).ToArray()));
                Assert.Equal(new byte[] { 0x1F, 0, 1 }, Shtrih(line, 0x1F, Password.Concat(new byte[] { 1, 1, 0, 28 }).ToArray()));

                var emptyLine = new byte[40];
                Assert.Equal(0x33, Shtrih(line, 0xC4, Password.Concat(new byte[] { 0, 0 }).Concat(emptyLine).ToArray())[1]);
                Assert.Equal(0, Shtrih(line, 0xC4, Password.Concat(new byte[] { 1, 0 }).Concat(Enumerable.Repeat((byte)0xFF, 40)).ToArray())[1]);
                Assert.Equal(0x33, Shtrih(line, 0xC4, Password.Concat(new byte[] { 0xB1, 0x04 }).Concat(emptyLine).ToArray())[1]);
                Assert.Equal(0x37, Shtrih(line, 0x8D, Password)[1]);

                Shtrih(line, 0x12, Password.Concat(new byte[] { 2 }).Concat(Encoding.GetEncoding(1251).GetBytes("ИТОГ".PadRight(20, '\0'))).ToArray());
                Shtrih(line, 0xC3, Password.Concat(new byte[] { 1, 0, 1, 0 }).ToArray());
                Shtrih(line, 0x28, Password.Concat(new byte[] { 0 }).ToArray());
                Assert.True((Shtrih(line, 0x10, Password)[4] & 0x08) != 0, "drawer flag while open");
                Shtrih(line, 0x25, Password.Concat(new byte[] { 0 }).ToArray());

                var paper = line.Paper("cut");
                Assert.Contains("ИТОГ    [bold]", paper);
                Assert.Contains("[graphic lines 1-1 320x1 dots]", paper);
                Assert.Contains("[drawer 1 opened", paper);
                Assert.Contains("[cut (full)]", paper);
            }
        }

        // ATOL v2: ENQ/ACK, STX data ETX LRC (DLE-stuffed) / ACK, EOT; the answer: ENQ / ACK, frame / ACK, EOT.
        private static byte[] Atol(SimulatedLine line, params byte[] command)
        {
            Assert.Equal(0x06, line.Exchange(new byte[] { 0x05 }, 1)[0]);
            var stuffed = new List<byte>();
            foreach (var b in new byte[] { 0x00, 0x30 }.Concat(command))
            {
                if (b == 0x03 || b == 0x10)
                    stuffed.Add(0x10);
                stuffed.Add(b);
            }
            stuffed.Add(0x03);
            var frame = new[] { (byte)0x02 }.Concat(stuffed).Concat(new[] { stuffed.Aggregate((byte)0, (x, y) => (byte)(x ^ y)) }).ToArray();
            Assert.Equal(0x06, line.Exchange(frame, 1)[0]);
            line.Write(0x04);
            Assert.Equal(0x05, line.Read());
            line.Write(0x06);
            Assert.Equal(0x02, line.Read());
            var answer = new List<byte>();
            byte lrc = 0;
            for (bool escaped = false; ; )
            {
                var b = (byte)line.Read();
                lrc ^= b;
                if (!escaped && b == 0x03)
                    break;
                escaped = !escaped && b == 0x10;
                if (!escaped)
                    answer.Add(b);
            }
            Assert.Equal(lrc, (byte)line.Read());
            line.Write(0x06);
            Assert.Equal(0x04, line.Read());
            return answer.ToArray();
        }

        [Fact]
        public void AtolAnswersStateTablesAndPrints()
        {
            using (var line = new SimulatedLine("ATOL77F"))
            {
                var state = Atol(line, 0x3F);
                Assert.Equal((byte)'D', state[0]);
                Assert.Equal(0x0C, state[9] & 0x0C); // paper present, drawer closed
                Assert.Equal(new byte[] { (byte)'U', 0, 0 }, Atol(line, 0x45));
                Assert.Equal(new byte[] { (byte)'U', 0, 0x48, 0x05, 0x76 }, Atol(line, 0x91, 24, 0, 0));
                Atol(line, 0x50, 2, 0, 1, 55, 0x03);
                Assert.Equal(new byte[] { (byte)'U', 0, 0x03 }, Atol(line, 0x46, 2, 0, 1, 55));

                Atol(line, 0x4C, 0x09, 0x88, 0x09, 0x92, 0x09, 0x8E, 0x09, 0x83);
                Atol(line, 0x8E, 0x80, 0, 2, 0, 0, 0xF0, 0x0F);
                var drawer = Atol(line, 0x80);
                Assert.Equal(0, drawer[1]);
                Assert.Equal(0, Atol(line, 0x3F)[9] & 0x04);
                Atol(line, 0x75, 1);

                var paper = line.Paper("cut");
                Assert.Contains("ИТОГ    [bold]", paper);
                Assert.Contains("[image from host 16x2 dots]", paper);
                Assert.Contains("[drawer 1 opened", paper);
                Assert.Contains("[cut (partial)]", paper);
            }
        }

        private static byte sequence = 0x20;

        // FPG1000FKZ: 01 LEN SEQ CMD fields 05 BCC 03; answer 01 LEN SEQ CMD data 04 status 05 BCC 03.
        private static string Fpg(SimulatedLine line, byte command, out byte[] status, params string[] fields)
        {
            var body = new List<byte> { ++sequence, command };
            foreach (var field in fields)
                body.AddRange(Encoding.GetEncoding(1251).GetBytes(field + "\t"));
            body.Add(0x05);
            body.Insert(0, (byte)(body.Count + 33));
            line.Write(new byte[] { 0x01 }.Concat(body).Concat(Bcc(body)).Concat(new byte[] { 0x03 }).ToArray());
            Assert.Equal(0x01, line.Read());
            var length = line.ReadBytes(1)[0];
            var answer = new[] { length }.Concat(line.ReadBytes(length - 33)).ToArray();
            Assert.Equal(Bcc(answer), line.ReadBytes(4));
            Assert.Equal(0x03, line.Read());
            Assert.Equal(new[] { sequence, command }, answer.Skip(1).Take(2));
            var data = answer.Skip(3).TakeWhile(x => x != 4).ToArray();
            status = answer.Skip(3 + data.Length + 1).TakeWhile(x => x != 5).ToArray();
            return Encoding.GetEncoding(1251).GetString(data);
        }

        private static byte[] Bcc(IEnumerable<byte> body)
        {
            return body.Aggregate(0, (x, y) => x + y).ToString("X4").Select(c => (byte)(int.Parse(c.ToString(), NumberStyles.HexNumber) + 0x30)).ToArray();
        }

        [Fact]
        public void Fpg1000FkzKeepsReceiptSettingsAndPrints()
        {
            using (var line = new SimulatedLine("FPG1000FKZ"))
            {
                byte[] status;
                Fpg(line, 0x4A, out status);
                Assert.Equal(8, status.Length);
                Assert.All(status, x => Assert.True(x >= 0x80));
                Assert.Equal(0, status[2] & 0x28); // no fiscal, no non-fiscal receipt open
                Assert.Equal("P\t0\t", Fpg(line, 0xFF, out status, "DFR_needed", "0", ""));
                Assert.Equal("P\t00-00-00 00:00:00\t", Fpg(line, 0xFF, out status, "DtDateOfflineBeg", "0", ""));

                Assert.StartsWith("F\t-111016\t", Fpg(line, 0x2A, out status, "no receipt", "0", "0", "0", "0", "0", "0"));
                Fpg(line, 0x26, out status);
                Assert.Equal(0x20, status[2] & 0x20);
                Assert.Equal("P\t", Fpg(line, 0x2A, out status, "ИТОГО", "1", "0", "1", "0", "1", "0"));
                Fpg(line, 0xFF, out status, "PaperCuttingType", "0", "0");
                Fpg(line, 0x2E, out status);

                var paper = line.Paper("cut");
                Assert.Contains("ИТОГО    [bold, double height, centered]", paper);
                Assert.Contains("[cut (partial)]", paper);
            }
        }

        // PRIM-88 frame: STX password distinctive-byte command(hex) {FS field} ETX BCC(hex of the low, high byte).
        private static string[] Prim(SimulatedLine line, byte command)
        {
            var frame = new List<byte> { 0x02 };
            frame.AddRange(Encoding.ASCII.GetBytes("AERF!" + command.ToString("X2")));
            frame.Add(0x03);
            var sum = frame.Aggregate(0, (x, y) => x + y);
            frame.AddRange(Encoding.ASCII.GetBytes(((byte)sum).ToString("X2") + ((byte)(sum >> 8)).ToString("X2")));
            line.Write(frame.ToArray());
            return ReadPrimAnswer(line);
        }

        private static string[] ReadPrimAnswer(SimulatedLine line)
        {
            var answer = new List<byte> { line.ReadBytes(1)[0] };
            Assert.Equal(0x02, answer[0]);
            do answer.Add((byte)line.Read()); while (answer.Count < 3 || answer.Last() != 0x03);
            var sum = answer.Aggregate(0, (x, y) => x + y);
            Assert.Equal(((byte)sum).ToString("X2") + ((byte)(sum >> 8)).ToString("X2"), Encoding.ASCII.GetString(line.ReadBytes(4)));
            return Encoding.ASCII.GetString(answer.Skip(2).Take(answer.Count - 3).ToArray()).Split('\x1C');
        }

        [Fact]
        public void Prim88SwitchesToPrinterModeAndPrints()
        {
            using (var line = new SimulatedLine("PRIM88"))
            {
                Assert.Equal(0x40, line.Exchange(new byte[] { 0x10, 0x30 }, 1)[0] & 0x40); // not in printer mode
                var answer = Prim(line, 112);
                Assert.Equal(new[] { "70", "88", "0000", "0000", "1612121216" }, answer);
                var executionState = line.Exchange(new byte[] { 0x10, 0x30 }, 1)[0];
                Assert.Equal(0x12, executionState & 0xD3);  // fixed bits; bit 6 off = printer mode
                Assert.Equal(0x16, line.Exchange(new byte[] { 0x10, 0x35 }, 1)[0]);

                line.Write(0x1B, 0x21, 0x30);
                line.Write(Encoding.GetEncoding(1251).GetBytes("ИТОГО")); // the PRIM-88 table holds the 1251 letters from C0h
                line.Write(0x0A, 0x05, 0x1D, 0x56, 0x00);
                line.Write(0x1B, 0x1B);
                Assert.Equal("71", ReadPrimAnswer(line)[0]);

                var paper = line.Paper("printer mode left");
                Assert.Contains("ИТОГО    [double height, double width]", paper);
                Assert.Contains("[drawer 1 opened, pulse by ENQ]", paper);
                Assert.Contains("[cut (full)]", paper);
            }
        }
    }
}
