/*
 * Stands in for the cash-register software (the POS) on the program's host COM port.
 * mono POSClient.exe <port> <baud> <code> <password|-> [parameter bytes]
 * Sends one Shtrih-M command as the master of the link (ENQ; NAK → STX LEN CMD DATA LRC, resent
 * until ACK; an answer left from before is read and dropped) and prints the decoded reply.
 * <code> and the parameter bytes are hex ("11", "00 01" or "0001"); the password is a number,
 * sent as 4 bytes little-endian, "-" for the commands without one (0xFC). Exit code 0 when the
 * reply's error byte is 00. Under Mono a pty needs LD_PRELOAD=stubs/ptyshim/ptyshim.so.
 * mono POSClient.exe wcf <url> <operation> [arguments] calls IFRService instead (Wcf.cs).
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace POSClient
{
    public static class Program
    {
        private const byte STX = 0x02, ENQ = 0x05, ACK = 0x06, NAK = 0x15;

        public static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "wcf")
                return Wcf.Call(args.Skip(1).ToArray());

            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: POSClient.exe <port> <baud> <code> <password|-> [parameter bytes as hex] | wcf <url> <operation> [arguments]");
                return 2;
            }

            var hex = string.Concat(args.Skip(4)).Replace(" ", "");
            var command = new[] { Convert.ToByte(args[2], 16) }
                .Concat(args[3] == "-" ? new byte[0] : BitConverter.GetBytes(uint.Parse(args[3])))
                .Concat(Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)))
                .ToArray();

            using (var port = new SerialPort(args[0], int.Parse(args[1]), Parity.None, 8, StopBits.One) { ReadTimeout = 1000 })
            {
                port.Open();
                byte[] reply;
                try
                {
                    reply = Send(port, command);
                }
                catch (InvalidOperationException ex)
                {
                    // e.g. a KKM not initialized yet takes no command
                    Console.Error.WriteLine("{0}: {1}", Hex(command), ex.Message);
                    return 3;
                }
                Console.WriteLine("sent:  {0}", Hex(command));
                Console.WriteLine("reply: {0}", Hex(reply));
                Console.WriteLine("command {0:X2}h, error {1:X2}h, data: {2}", reply[0], reply[1], Hex(reply.Skip(2)));
                return reply[1] == 0 ? 0 : 1;
            }
        }

        private static byte[] Send(SerialPort port, byte[] command)
        {
            var frame = new[] { STX, (byte)command.Length }.Concat(command).Concat(new[] { CheckSum(command) }).ToArray();
            for (int attempt = 0; attempt < 10; attempt++)
            {
                port.Write(new[] { ENQ }, 0, 1);
                int state = port.ReadByte();
                if (state == ACK)
                {
                    // An answer from before: take it and start again
                    ReadAnswer(port);
                    continue;
                }

                for (int i = 0; i < 10 && state != ACK; i++)
                {
                    port.Write(frame, 0, frame.Length);
                    state = port.ReadByte();
                }

                if (state != ACK)
                    throw new InvalidOperationException("the register did not accept the command");

                var answer = ReadAnswer(port);
                if (answer != null && answer[0] == command[0])
                    return answer;
            }
            throw new InvalidOperationException("no answer from the register");
        }

        /// <summary> Answer frame (the emulator may take long: the OFD is asked), acknowledged; asked again on a bad checksum. </summary>
        private static byte[] ReadAnswer(SerialPort port)
        {
            for (int attempt = 0; attempt < 10; attempt++)
            {
                port.ReadTimeout = 60000;
                int first = port.ReadByte();
                port.ReadTimeout = 1000;
                if (first != STX)
                    return null;

                var data = new byte[port.ReadByte()];
                for (int i = 0; i < data.Length; i++)
                    data[i] = (byte)port.ReadByte();
                bool good = port.ReadByte() == CheckSum(data);
                port.Write(new[] { good ? ACK : NAK }, 0, 1);
                if (good)
                    return data;
            }
            return null;
        }

        private static string Hex(IEnumerable<byte> bytes)
        {
            return string.Join(" ", bytes.Select(x => x.ToString("X2")));
        }

        private static byte CheckSum(byte[] data)
        {
            return data.Aggregate((byte)data.Length, (x, y) => (byte)(x ^ y));
        }
    }
}
