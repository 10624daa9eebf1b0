/*
 * Sends SHTRIH command frames over a serial port and returns the device's reply, or null when the
 * exchange gives up. Each call first sends ENQ and acts on the answer. NAK lets it send the framed
 * command and wait for ACK, ACK skips straight to reading a pending reply, and anything else is
 * drained and retried. Replies use the same STX, length, data and XOR layout as commands, and are
 * answered with ACK or NAK. The port opens on Initialize or the first command, and every public
 * entry takes lockObject, so only one exchange runs at a time per instance.
 */
using System;
using System.Linq;
using System.Threading;
using com.aldalin.brasalor.Commons.Exceptions;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH
{
    // ReSharper disable InconsistentNaming
    public class SHTRIHProtocolImplementation : IDisposable
    {
        protected const byte ENQ = 0x05;
        protected const byte STX = 0x02;
        protected const byte ACK = 0x06;
        protected const byte NAK = 0x15;

        protected ProtocolConfiguration Configuration { get; set; }

        protected System.IO.Ports.SerialPort SerialPort { get; set; }

        protected bool Initialized { get; set; }

        // Блокировка для того, чтобы избежать попытки отправки команды одновременно из разных потоков
        protected object lockObject = new object();

        public SHTRIHProtocolImplementation(ProtocolConfiguration configuration)
        {
            // The configuration is checked once here and kept. The port is not opened until
            // Initialize or the first command.
            Configuration = Validate(configuration);
        }

        protected ProtocolConfiguration Validate(ProtocolConfiguration configuration)
        {
            // A null configuration, an empty port name, and a non-positive BaudRate, Timeout,
            // IMaxValue or JMaxValue are each rejected with ArgumentException.
            if (configuration == null)
                throw new ArgumentException("Конфигурация должна быть указана");

            if (configuration.PortName.IsEmpty())
                throw new ArgumentException("В конфигурации должен быть указан PortName");

            if (configuration.BaudRate <= 0)
                throw new ArgumentException("В конфигурации должен быть указан корректный BaudRate");

            if (configuration.Timeout <= 0)
                throw new ArgumentException("В конфигурации должен быть указан корректный Timeout");

            if (configuration.IMaxValue <= 0)
                throw new ArgumentException("В конфигурации должен быть указан корректный IMaxValue");

            if (configuration.JMaxValue <= 0)
                throw new ArgumentException("В конфигурации должен быть указан корректный JMaxValue");

            return configuration;
        }

        protected void InitializeSerialPort()
        {
            // The port is opened with 8 data bits, no parity and one stop bit, at the configured
            // speed and DTR setting.
            SerialPort = new System.IO.Ports.SerialPort(this.Configuration.PortName, this.Configuration.BaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One)
            {
                DtrEnable = this.Configuration.DtrEnable
            };

            SerialPort.Open();
        }

        protected void DeinitializeSerialPort()
        {
            // Does nothing when no port exists. Otherwise it closes, disposes and clears the port
            // so InitializeSerialPort can create a new one.
            if (SerialPort != null)
            {
                if (SerialPort.IsOpen)
                {
                    SerialPort.Close();
                }
                SerialPort.Dispose();
                SerialPort = null;
            }
        }

        public void Initialize()
        {
            lock (lockObject)
            {
                Initialize_Internal();
            }
        }

        public byte[] SendCommand(byte commandCode, params byte[] commandParameters)
        {
            lock (lockObject)
            {
                // Prepends the command code to the parameters, so SendCommand(0x10, 0x1E) sends
                // the two-byte body 0x10 0x1E.
                return SendCommand_Internal(new[] { commandCode }.Concat(commandParameters).ToArray());
            }
        }

        public byte[] SendCommand(byte[] command)
        {
            lock (lockObject)
            {
                return SendCommand_Internal(command);
            }
        }

        protected void Initialize_Internal()
        {
            // Any existing port is closed first, so calling Initialize again reopens the port from
            // scratch.
            DeinitializeSerialPort();
            InitializeSerialPort();
            Initialized = true;
        }

        protected byte[] SendCommand_Internal(byte[] command)
        {
            // The first command opens the port if Initialize was never called.
            if (!Initialized)
            {
                Initialize_Internal();
            }

            // i counts resends of the data frame after NAK and is bounded by IMaxValue. j counts
            // rounds of the whole exchange and is bounded by JMaxValue.
            var i = 0;
            var j = 0;

            var bytea = (byte)command.Length;

            // The frame is STX, LEN, the command bytes, then an LRC that starts as LEN and is
            // XORed with every command byte. For body 0x10 0x1E, LEN is 2 and LRC is 0x02 ^ 0x10 ^
            // 0x1E = 0x0C, giving the frame 02 02 10 1E 0C.
            var buffer = new byte[bytea + 3];

            buffer[0] = STX;                // STX
            buffer[1] = (byte)command.Length;          // LEN
            buffer[(bytea + 2)] = buffer[1]; // LRC - XOR'и команды считать с него

            for (var k = 0; k < bytea; k++)
            {
                var character = command[k];
                buffer[k + 2] = character;
                buffer[bytea + 2] ^= character;
            }

            while (true)
            {
                // Отправка ENQ - запроса на подключение.
                SerialPort.Write(new[] { ENQ });
                // Ожидание ответа на запрос, ожидание равняется сумме ожиданий 2-х ответов ACK.

                byte firstAnswer;

                try
                {
                    // If no answer to ENQ arrives within twice Timeout, the exchange ends with
                    // null.
                    firstAnswer = SerialPort.Read(Configuration.Timeout * 2);
                }
                catch (TimeoutException)
                {
                    break;
                }

                if (firstAnswer == ACK)
                {
                    // An ACK to ENQ resets j and skips sending the frame: the code goes straight
                    // to reading a reply. Only a reply whose first byte equals this command's code
                    // is returned; otherwise ENQ is sent again.
                    j = 0;
                }
                else
                {
                    if (firstAnswer != NAK)
                    {
                        var garbageRead = false;
                        // Bytes are read and discarded until a read times out. ENQ is then
                        // retried, up to JMaxValue extra times.
                        while (!garbageRead)
                        {
                            // Читаем сколько есть мусора
                            try
                            {
                                SerialPort.Read(Configuration.Timeout);
                            }
                            catch (TimeoutException)
                            {
                                garbageRead = true;
                            }
                        }
                        if (j >= Configuration.JMaxValue)
                        {
                            break;
                        }
                        j++;
                        continue;
                    }

                    i = 0;
                    var commandAccepted = false;
                    var sendTimedOut = false;

                    // After NAK, the frame is sent and resent until ACK arrives. After IMaxValue
                    // resends without ACK, the call gives up and returns null.
                    while (true)
                    {
                        // Отправка пакета с данными.
                        SerialPort.Write(buffer);

                        // Ожидание ответа на отправку пакета данных.
                        byte secondAnswer;

                        try
                        {
                            secondAnswer = SerialPort.Read(Configuration.Timeout * 2);
                        }
                        catch (TimeoutException)
                        {
                            // A timeout while waiting for the frame's ACK restarts from ENQ
                            // without counting against j.
                            sendTimedOut = true;
                            break;
                        }

                        if (secondAnswer == ACK)
                        {
                            commandAccepted = true;
                            break;
                        }

                        if (i >= Configuration.IMaxValue)
                        {
                            break;
                        }

                        i++;
                    }

                    if (sendTimedOut)
                    {
                        continue;
                    }

                    if (!commandAccepted)
                    {
                        break;
                    }
                }

                byte[] result = null;
                var xor = 0;
                byte xorAnswer = 0;
                var answerReceived = false;

                try
                {
                    // Ожидание ответа на отправку команды.
                    var thirdAnswer = SerialPort.Read(Configuration.CommandTimeout);

                    // The reply must start with STX within CommandTimeout, and any other byte ends
                    // the exchange with null. A timeout anywhere in this block is caught below and
                    // counts as a failed round.
                    if (thirdAnswer != STX)
                    {
                        break;
                    }

                    // Ожидание ответа после выполнении команды.
                    // Чтение пакета данных.
                    var fourthAnswer = SerialPort.Read(Configuration.Timeout);

                    // The length byte sizes the result and seeds the XOR, every data byte is
                    // folded in, and the final byte must equal the result.
                    result = new byte[(int)fourthAnswer];

                    xor = 0x00 ^ fourthAnswer;

                    for (var a = 0; a < fourthAnswer; a++)
                    {
                        var fifthAnswer = SerialPort.Read(Configuration.Timeout);
                        result[a] = fifthAnswer;

                        xor ^= fifthAnswer;
                    }

                    // Получение контрольной суммы.
                    xorAnswer = SerialPort.Read(Configuration.Timeout);
                    answerReceived = true;
                }
                catch (TimeoutException)
                {
                    answerReceived = false;
                }

                if (answerReceived)
                {
                    // A wrong sum is answered with NAK and the round is retried.
                    if (xorAnswer != xor)
                    {
                        // Проверка контрольной суммы отправка NAK команды.
                        SerialPort.Write(new[] { NAK });
                    }
                    else
                    {
                        // Завершение цикла отправка ACK команды.
                        SerialPort.Write(new[] { ACK });

                        // After ACK, the reply is returned only if it begins with the sent command
                        // code. Otherwise the round repeats.
                        if (result[0] == command[0])
                        {
                            return result;
                        }
                    }
                }

                // Повтор цикла.
                if (j >= Configuration.JMaxValue)
                {
                    // Each failed round counts toward JMaxValue, and once that limit is passed the
                    // method returns null.
                    break;
                }
                j++;
            }

            // Null means no valid reply arrived within the retry limits, so callers must check for
            // it.
            return null;
        }

        #region IDisposable

        public void Dispose()
        {
            // Closes and releases the serial port.
            DeinitializeSerialPort();
        }

        #endregion
    }
    // ReSharper restore InconsistentNaming
}
