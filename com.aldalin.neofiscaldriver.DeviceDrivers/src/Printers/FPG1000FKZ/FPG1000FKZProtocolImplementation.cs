/*
 * Implements a framed request/response exchange with a serial device. SendCommand builds a body
 * (length byte, sequence byte, command, escaped parameters, terminator 5) and wraps it as 1, body,
 * four-byte checksum, 3. It then reads the reply in the same layout, checking the start byte,
 * sequence, command, checksum and end byte in turn. The port is opened lazily through a cache when
 * first used, and every read polls it against CommandTimeout. One SequenceByteManager is shared by
 * request building and response checking, so a response must be read before the next request is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Managers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

using HexString = System.String;


namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ
{
    public class FPG1000FKZProtocolImplementation : ASCII, IDisposable
    {
        protected FPG1000FKZSequenceByteManager SequenceByteManager { get; private set; }
        /// <summary>
        /// Holds the factory InializeSerialPort. The SerialPort property below reads Value on every
        /// use and does not keep its own reference.
        /// </summary>
        protected IDataCache<SerialPort> SerialPortCache { get; private set; }
        protected ProtocolConfiguration Configuration { get; private set; }
        protected SerialPort SerialPort
        {
            get { return SerialPortCache.Value; }
        }
        protected Encoding DefaultEncoding { get; private set; }

        /// <summary>
        /// Only the encoding and the port factory are set up here; no port is opened. Code page
        /// 1251 is used to encode string parameters and is also handed to each
        /// FPG1000FKZCommandResult.
        /// </summary>
        public FPG1000FKZProtocolImplementation(ProtocolConfiguration configuration)
        {
            SequenceByteManager = new FPG1000FKZSequenceByteManager();
            DefaultEncoding = Encoding.GetEncoding(1251);
            Configuration = configuration;
            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        /// <summary>
        /// Opens the port with 8 data bits, no parity and one stop bit. Read and write timeouts are
        /// both CommandTimeout. Any failure from Open reaches the caller of whatever first touched
        /// SerialPort.
        /// </summary>
        protected SerialPort InializeSerialPort()
        {
            var serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8,
                                            StopBits.One);
            serialPort.ReadTimeout = Configuration.CommandTimeout;
            serialPort.WriteTimeout = Configuration.CommandTimeout;
            serialPort.Open();
            return serialPort;
        }

        /// <summary>
        /// Writes the frame and then reads until a valid reply or an exception. The returned result
        /// carries the data and status sections of the response body.
        /// </summary>
        public FPG1000FKZCommandResult SendCommand(byte command, bool skipLastSeparator, params HexString[] parameters)
        {
            var request = WriteRequest(command, skipLastSeparator, parameters);
            var response = ReadResponse(request);
            return response;
        }

        /// <summary>
        /// The frame is 1, body, BCC, 3. The BCC is computed over the body only, including its
        /// leading length byte, but not over the 1 or the 3.
        /// </summary>
        private byte[] WriteRequest(byte command, bool skipLastSeparator, HexString[] parameters)
        {
            var body = CreateBody(command, skipLastSeparator, parameters);
            var bcc = ComputeBcc(body);
            var buffer = new List<byte>();
            buffer.Add(1);
            buffer.AddRange(body);
            buffer.AddRange(bcc);
            buffer.Add(3);
            var request = buffer.ToArray();
            // Drops unread input before writing, so the reply parser starts on bytes that follow
            // this request.
            DiscardReadBuffer();
            WriteBytes(request);
            return request;
        }

        /// <summary>
        /// For command 0x2D with parameter "A" and skipLastSeparator false, the list is [seq, 0x2D,
        /// 0x41, 9, 5]. The inserted length byte is 5+1+32 = 38, giving the body [38, seq, 0x2D,
        /// 0x41, 9, 5].
        /// </summary>
        private byte[] CreateBody(byte command, bool skipLastParameterSeparator, params HexString[] parameters)
        {
            var bytes = new List<byte>();
            bytes.Add(SequenceByteManager.Next());
            bytes.Add(command);

            for (int i = 0; i < parameters.Length; i++)
            {
                var parameter = DefaultEncoding.GetBytes(parameters[i]);

                foreach (var oneByte in parameter)
                {
                    // Control bytes are sent as 16 followed by the byte plus 0x40. For example,
                    // 0x09 inside a parameter becomes 0x10, 0x49, so it cannot be mistaken for the
                    // separator 9.
                    if (oneByte < 32)
                    {
                        bytes.Add(16);
                        bytes.Add((byte)(0x0040 + oneByte));
                    }
                    else
                    {
                        bytes.Add(oneByte);
                    }
                }

                // When set, the final parameter gets no trailing 9. Terminator 5 then follows its
                // last byte directly.
                if (skipLastParameterSeparator && i == parameters.Length - 1)
                {
                    continue; // skip last parameter separator
                }

                bytes.Add(9);
            }

            bytes.Add(5);
            // The value is the body length counting this byte, plus 32. Three bytes [seq, cmd, 5]
            // give 3+1+32 = 36.
            bytes.Insert(0, (byte)(bytes.Count + 1 + 32));
            return bytes.ToArray();
        }

        /// <summary>
        /// Up to three attempts are made, and only TimeoutException is caught. A retry reads again
        /// but does not rewrite the request, unless ReadPreamble receives byte 21. Any other
        /// exception leaves on the first attempt.
        /// </summary>
        private FPG1000FKZCommandResult ReadResponse(byte[] requestBytes)
        {
            var tryCount = 1;

            while (tryCount <= 3)
            {
                try
                {
                    return ReadResponseInternal(requestBytes);
                }
                catch (TimeoutException)
                {
                    Log.Error("Не удалось получить ответ за отведенное время. Попытка № {0}".FillWith(tryCount));
                    tryCount++;
                }
            }

            throw new Exception("Нет связи с устройством");
        }

        /// <summary>
        /// Reads follow the frame order. request[3] is the command byte because the request starts
        /// with 1, then the length, then the sequence.
        /// </summary>
        private FPG1000FKZCommandResult ReadResponseInternal(byte[] request)
        {
            var preambleByte = ReadPreamble(request);
            AssertionHelper.AssertTrue(preambleByte == 1).Return("Получен некорректный стартовый байт, получено: {0:X2}; ожидалось: {1:X2};".FillWith(preambleByte, (byte)1));
            var body = ReadBody();
            var sequenceByte = ReadSequence(body);
            AssertionHelper.AssertTrue(sequenceByte == SequenceByteManager.CurrentValue).Return("Последовательный номер запроса отличается от ответа, получено: {0:X2}; ожидалось: {1:X2};".FillWith(sequenceByte, SequenceByteManager.CurrentValue));
            var commandByte = ReadCommand(body);
            AssertionHelper.AssertTrue(commandByte == request[3]).Return("Код команды в ответе отличается от кода команды в запросе, получено: {0:X2}; ожидалось: {1:X2};".FillWith(commandByte, request[3]));
            var bcc = ReadBcc();
            var computedBcc = ComputeBcc(body);
            AssertionHelper.AssertTrue(bcc.IsEqual(computedBcc)).Return("Обнаружено не совпадение контрольных сумм, получено: {0:X2}; ожидалось: {1:X2};".FillWith(ToHexString(bcc, " "), ToHexString(computedBcc, " ")));
            var terminator = ReadTerminator();
            AssertionHelper.AssertTrue(terminator == 3).Return("Получен некорректный завершающий байт, получено: {0:X2}; ожидалось: {1:X2};".FillWith(terminator, (byte)3));
            return new FPG1000FKZCommandResult(DefaultEncoding, ReadData(body), ReadStatus(body));
        }

        /// <summary>
        /// Byte 21 makes the whole request be written again. Byte 22 only pauses 1 ms and keeps
        /// reading. Each ReadByte has its own timeout, so a steady stream of 22 keeps this loop
        /// going.
        /// </summary>
        private byte ReadPreamble(byte[] request)
        {
            while (true)
            {
                var oneByte = ReadByte();

                switch (oneByte)
                {
                    case 21:
                        WriteBytes(request);
                        break;
                    case 22:
                        Thread.Sleep(1);
                        break;
                    default:
                        return oneByte;
                }
            }
        }

        /// <summary>
        /// Mirrors the length rule of CreateBody. A first byte of 36 means 36-1-32 = 3 more bytes,
        /// and the returned body keeps that length byte at index 0.
        /// </summary>
        private byte[] ReadBody()
        {
            var count = ReadByte();
            var length = (byte)(count - 1 - 32);
            var bytes = new List<byte>(length);
            bytes.Add(count);
            bytes.AddRange(ReadBytes(length));
            return bytes.ToArray();
        }

        private byte ReadSequence(byte[] body)
        {
            return body[1];
        }

        private byte ReadCommand(byte[] body)
        {
            return body[2];
        }

        /// <summary>
        /// Data runs from index 3, after the length, sequence and command bytes, up to the first
        /// byte 4. Escaped bytes are returned as received.
        /// </summary>
        private byte[] ReadData(byte[] body)
        {
            return body
                .Skip(3)
                .TakeWhile(x => x != 4)
                .ToArray();
        }

        /// <summary>
        /// Status is the run between the first byte 4 and the next byte 5. It is empty if no 4 is
        /// present.
        /// </summary>
        private byte[] ReadStatus(byte[] body)
        {
            return body
                .SkipWhile(x => x != 4)
                .Skip(1)
                .TakeWhile(x => x != 5)
                .ToArray();
        }

        private byte[] ReadBcc()
        {
            return ReadBytes(4);
        }

        private byte ReadTerminator()
        {
            return ReadByte();
        }

        private void DiscardReadBuffer()
        {
            SerialPort.DiscardInBuffer();
        }

        private void WriteBytes(params byte[] buffer)
        {
            SerialPort.Write(buffer, 0, buffer.Length);
        }

        private byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        /// <summary>
        /// Polls BytesToRead every 1 ms until the requested count is buffered, then reads them in
        /// one call. If CommandTimeout milliseconds pass first, it throws TimeoutException, which
        /// ReadResponse counts as a failed attempt.
        /// </summary>
        private byte[] ReadBytes(byte lenght)
        {
            var watch = Stopwatch.StartNew();

            while (SerialPort.BytesToRead < lenght)
            {
                Thread.Sleep(1);

                if (watch.Elapsed.TotalMilliseconds > Configuration.CommandTimeout)
                {
                    throw new TimeoutException();
                }
            }

            var buffer = new byte[lenght];
            SerialPort.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        private static byte[] ComputeBcc(IEnumerable<byte> body)
        {
            // считаем сумму всех байт в строке

            var sum = body.Aggregate((uint)0, (current, oneByte) => current + oneByte);

            // из 16тиричной интерпретации выбираем каждый символ и делаем его 16ричным во фронт интерпретации

            var value = sum.ToString("X4");

            // Each hex digit of the sum is turned into 48 plus its value. A sum of 0x01A3 gives
            // "01A3", then 0x30, 0x31, 0x3A, 0x33. A response body is at most 223 bytes, so its
            // sum is at most 56865 and always fits in four digits.
            var bcc = value
                .Select(c => (byte)(byte.Parse(c.ToString(), NumberStyles.HexNumber) + 48))
                .ToArray();

            return bcc;
        }

        private static HexString ToHexString(IEnumerable<byte> source, string separator = " ")
        {
            return string.Join(separator, source.Select(x => x.ToString("X2")));
        }

        /// <summary>
        /// HasValue is checked first, so SerialPort, and with it the cache's Value, is touched only
        /// when the cache reports a value.
        /// </summary>
        public void Dispose()
        {
            if (SerialPortCache.HasValue)
            {
                SerialPort.Dispose();
            }
        }
    }
} 
