/*
 * Implements PRIM-88 serial framing on top of AbstractProtocolImplementation. SendCommand builds a
 * frame of STX, password, a distinctive byte from PRIM88DistinctiveByteManager, command code,
 * parameters, ETX and a 4-byte checksum. It discards pending input, writes the frame and reads the
 * answer. ReadResponse collects the bytes from STX through ETX plus four checksum bytes, and
 * ParseResponse verifies the checksum and splits the body into text fields at 0x1C.
 */
using System.IO.Ports;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers;
using System;
using System.Linq;
using System.Text;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class PRIM88ProtocolImplementation : AbstractProtocolImplementation
    {
        protected PRIM88DistinctiveByteManager DistinctiveByteManager { get; set; }

        protected ProtocolConfiguration Configuration { get; set; }

        public PRIM88ProtocolImplementation(ProtocolConfiguration configuration)
        {
            this.DistinctiveByteManager = new PRIM88DistinctiveByteManager();
            this.Configuration = configuration;
        }

        protected override SerialPort InializeSerialPort()
        {
            // Uses 8 data bits, no parity and one stop bit, with DTR on. Read and write timeouts
            // both come from CommandTimeout, and Open throws if the port cannot be opened.
            SerialPort port = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One);
            port.DtrEnable = true;
            port.ReadTimeout = Configuration.CommandTimeout;
            port.WriteTimeout = Configuration.CommandTimeout;
            port.Open();

            return port;
        }

        public string[] SendCommand(string password, byte commandCode, params string[] parameters)
        {
            byte distinctiveByte = NEXT_DISTINCTIVE_BYTE();
            var buffer = new PRIM88RequestBuffer().
                PUT_STX().                         // 0x02.
                PUT_PASSWORD(password).            // 'X'.
                PUT_DISTICTIVE_BYTE(distinctiveByte).
                PUT_COMMAND_CODE(commandCode).
                PUT_PARAMETERS(parameters).
                PUT_ETX().                         // 0x03.
                PUT_BCC();                         // 4-bytes BCC lock.

            this.ReadExisting();                   // Удаляем все, что есть в источнике (с целью отловить первый стандартный ответ).
            this.WriteRequest(buffer);
            byte[] response = this.ReadResponse();
            return ParseResponse(response);
        }

        protected void WriteRequest(PRIM88RequestBuffer requestBuffer)
        {
            this.Write(requestBuffer.ToArray());
        }

        public byte[] ReadResponse()
        {

            var result = new List<byte>();

            byte @byte = ReadByte();

            // Bytes before the first 0x02 are skipped, so anything arriving ahead of the frame is
            // ignored.
            while (@byte != 0x02)
                @byte = ReadByte();

            result.Add(@byte);

            // The byte after STX is stored before the ETX check, so a 0x03 right after STX ends
            // the frame at once.
            @byte = ReadByte();
            result.Add(@byte);

            while (@byte != 0x03)
            {
                @byte = ReadByte();
                result.Add(@byte);
            }

            // The four bytes after ETX are the checksum; they are read here without checking their
            // values.
            result.Add(ReadByte());
            result.Add(ReadByte());
            result.Add(ReadByte());
            result.Add(ReadByte());

            return result.ToArray();
        }

        public string[] ParseResponse(byte[] response)
        {
            byte head = response.First();
            byte userIndex = response.Skip(1).First();
            byte code = response.Reverse().Skip(4).First();
            byte[] bcc = response.Reverse().Take(4).Reverse().ToArray();
            // The checksum covers every byte before the last four, STX and ETX included. The four
            // received bytes are ASCII hex, which become two bytes and then a ushort. A mismatch
            // throws NotSupportedException.
            ushort computedBCC = BCCHelper.ComputeBCC(response.Take(response.Length - 4));
            ushort parsedBCC = PRIM88DataHelper.ParseHField(Encoding.ASCII.GetString(bcc)).ToUInt16();

            if (parsedBCC != computedBCC)
                throw new System.NotSupportedException();

            // Seven bytes are not body: STX, the byte after it, ETX and the four checksum bytes.
            // For example, a 12-byte response has a 5-byte body at indices 2 to 6.
            byte[] body = response.Skip(2).Take(response.Length - 7).ToArray();
            string[] parsed = Split(body, 0x1C).ToArray();

            return parsed;
        }

        protected byte NEXT_DISTINCTIVE_BYTE()
        {
            return this.DistinctiveByteManager.Next();
        }

        /// <summary>
        /// Fields are decoded as ASCII, so bytes above 0x7F become '?'. Adjacent separators give an
        /// empty field, but a trailing separator does not. For example, A,1C,1C,B gives A, an empty
        /// field and B, while A,1C gives only A.
        /// </summary>
        private IEnumerable<string> Split(IEnumerable<byte> commandResponse, byte separator = 0x1C)
        {
            var buffer = new List<byte>();

            foreach (var @byte in commandResponse)
            {
                if (@byte == separator)
                {
                    var result = Encoding.ASCII.GetString(buffer.ToArray());
                    buffer.Clear();
                    yield return result;
                }
                else
                {
                    buffer.Add(@byte);
                }
            }

            if (buffer.Count != 0)
            {
                var result = Encoding.ASCII.GetString(buffer.ToArray());
                buffer.Clear();
                yield return result;
            }
        }
    }
}
