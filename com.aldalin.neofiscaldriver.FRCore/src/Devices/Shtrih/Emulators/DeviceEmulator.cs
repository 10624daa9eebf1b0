/*
 * Emulates a Shtrih fiscal register on a serial port, acting as the slave side of the exchange
 * with a POS. Start validates the configuration, finishes any command the persister still holds,
 * opens the port and starts a background thread that reads one byte at a time. Under a shared
 * lock, ENQ, NAK and ACK drive retransmission and confirmation, while STX frames a command that is
 * checksummed, persisted, acknowledged and then executed on a worker task. The fields command and
 * answer form the state: both null means idle, command alone means executing, and both set means
 * the answer awaits ACK.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators
{
    /// <summary>
    /// Эмулятор ФР Штрих-М на COM-порту хоста: ведомая сторона протокола обмена с POS
    /// </summary>
    public class DeviceEmulator : IDisposable
    {
        private const byte STX = 0x02;
        private const byte ENQ = 0x05;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;

        // Сколько раз ответ повторяется по NAK или ENQ, пока POS его не подтвердит
        private const int MaxRepeatCount = 10;

        /// <summary>
        /// Serializes the listener thread and the processing task over command, answer, repeatCount
        /// and writes to the port.
        /// </summary>
        private readonly object lockObject = new object();

        private SerialPort serialPort;

        private Thread thread;

        // Команда в работе (null - готов принять команду) и её ответ (null, пока готовится)
        private byte[] command;

        private byte[] answer;

        /// <summary>
        /// Counts retransmissions of the current answer; it is reset to zero when a new command is
        /// accepted.
        /// </summary>
        private int repeatCount;

        #region Свойства

        /// <summary>
        /// Set to the most recently constructed emulator. Dispose clears it only if no later
        /// instance has replaced it.
        /// </summary>
        public static DeviceEmulator CurrentInstance { get; private set; }

        public IDeviceEmulatorConfiguration Configuration { get; private set; }

        #endregion

        #region Конструкторы

        public DeviceEmulator(IDeviceEmulatorConfiguration configuration)
        {
            Configuration = configuration;
            CurrentInstance = this;
        }

        #endregion

        #region Методы

        public void Start()
        {
            // Validation comes first, so a bad configuration throws before the persister is read
            // or the port is opened.
            Configuration.Initialize();

            // Завершаем команду, прерванную аварийным завершением программы
            byte[] interrupted = Configuration.CommandPersister.Fetch();
            if (interrupted != null)
            {
                Log.Info("Завершение прерванной команды: {0}", ToHex(interrupted));
                // The leftover command is deleted only when execution returned a reply; if it
                // threw or returned null, it stays in the persister.
                if (Execute(interrupted) != null)
                {
                    Configuration.CommandPersister.Delete(interrupted);
                }
            }

            serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = Configuration.Timeout
            };
            serialPort.Open();

            thread = new Thread(Listen) { IsBackground = true, Name = "DeviceEmulator" };
            thread.Start();
            Log.Info("Эмулятор ФР слушает порт {0} ({1} бод)", Configuration.PortName, Configuration.BaudRate);
        }

        private void Listen()
        {
            // Captures the port so that Dispose, by setting serialPort to null, ends the loop; the
            // read error caused by closing the port is then not logged.
            SerialPort port = serialPort;
            while (port == serialPort)
            {
                try
                {
                    // ReadByte blocks for up to ReadTimeout. A timeout is swallowed and the loop
                    // runs again, which lets it recheck whether the emulator was disposed.
                    int received = port.ReadByte();
                    lock (lockObject)
                    {
                        Handle(port, received);
                    }
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    if (port == serialPort)
                    {
                        Log.Error("Ошибка обмена с POS на порту {0}: {1}", Configuration.PortName, ex);
                        // Pauses for one timeout after a logged error so that a persistently
                        // failing port does not spin the loop.
                        Thread.Sleep(Configuration.Timeout);
                    }
                }
            }
        }

        private void Handle(SerialPort port, int received)
        {
            switch (received)
            {
                case ENQ:
                    // NAK - готов принять команду, ACK - ответ готовится или ждёт подтверждения
                    port.Write(new[] { command == null ? NAK : ACK }, 0, 1);
                    if (answer != null)
                    {
                        Repeat(port);
                    }
                    break;
                // A NAK with no answer pending is ignored; otherwise the answer is resent, subject
                // to the retry limit.
                case NAK:
                    if (answer != null)
                    {
                        Repeat(port);
                    }
                    break;
                // ACK confirms the answer, which deletes the stored command and returns the
                // emulator to idle.
                case ACK:
                    if (answer != null)
                    {
                        Answered();
                    }
                    break;
                // STX starts a frame. Every other byte falls through the switch and is discarded.
                case STX:
                    Receive(port);
                    break;
            }
        }

        private void Receive(SerialPort port)
        {
            // The frame after STX is one length byte, that many data bytes, then a checksum byte;
            // for example, length 3 reads three data bytes and a fourth byte as the checksum. A
            // timeout mid-frame propagates to Listen, and the partial frame is dropped.
            int length = port.ReadByte();
            var data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                data[i] = (byte)port.ReadByte();
            }
            // The checksum is read before any check, so the whole frame is consumed even when it
            // is then ignored.
            int checkSum = port.ReadByte();

            // Пока ответ готовится, POS повторяет команду зря: он получит ответ по ENQ
            if (command != null && answer == null)
            {
                return;
            }

            // An empty frame, or a checksum that differs from CommonMessage's computation, gets
            // NAK so the POS resends.
            if (length == 0 || new CommonMessage(data).CheckSum != checkSum)
            {
                port.Write(new[] { NAK }, 0, 1);
                return;
            }

            // Новая команда: прежний ответ POS больше не ждёт
            if (answer != null)
            {
                Answered();
            }

            // The command is persisted before ACK so that Start can finish it if the program dies
            // mid-execution. A failed persist answers NAK and nothing runs.
            if (!Configuration.CommandPersister.Persist(data))
            {
                port.Write(new[] { NAK }, 0, 1);
                return;
            }

            command = data;
            repeatCount = 0;
            port.Write(new[] { ACK }, 0, 1);
            // Runs on a thread-pool task so the listener keeps answering ENQ with ACK meanwhile.
            // The local data is passed in rather than the command field.
            Task.Run(() => Process(port, data));
        }

        private byte[] Execute(byte[] received)
        {
            try
            {
                // Any exception from the processor is logged and turned into null, which both
                // callers treat as no reply.
                return Configuration.CommandProcessor.Process(received);
            }
            catch (Exception ex)
            {
                Log.Error("Ошибка выполнения команды {0}: {1}", ToHex(received), ex);
                return null;
            }
        }

        private void Process(SerialPort port, byte[] received)
        {
            // Executes outside the lock so a slow command does not block the listener.
            byte[] reply = Execute(received);
            lock (lockObject)
            {
                // Без ответа команда снимается: POS получит NAK на ENQ и повторит её
                if (reply == null)
                {
                    command = null;
                    return;
                }
                // The reply is framed by CommonMessage, kept for retransmission and sent without
                // waiting for ENQ.
                answer = new CommonMessage(reply).ToByteArray();
                port.Write(answer, 0, answer.Length);
            }
        }

        private void Repeat(SerialPort port)
        {
            // After 10 resends of the same answer, the next NAK or ENQ logs an error and drops the
            // command as if it had been confirmed.
            if (++repeatCount > MaxRepeatCount)
            {
                Log.Error("POS не подтвердил ответ на команду: {0}", ToHex(command));
                Answered();
                return;
            }
            port.Write(answer, 0, answer.Length);
        }

        private void Answered()
        {
            // A failed delete is only logged; the state is still cleared so the emulator can
            // accept new commands.
            if (!Configuration.CommandPersister.Delete(command))
            {
                Log.Error("Не удалось удалить сохранённую команду: {0}", ToHex(command));
            }
            command = null;
            answer = null;
        }

        private static string ToHex(byte[] bytes)
        {
            return string.Join(" ", bytes.Select(x => x.ToString("X2")));
        }

        public void Dispose()
        {
            // serialPort is cleared before Close so Listen exits instead of logging the resulting
            // read error. Join waits at most one timeout.
            SerialPort port = serialPort;
            serialPort = null;
            if (port != null)
            {
                port.Close();
                thread.Join(Configuration.Timeout);
            }
            Configuration.Dispose();
            if (CurrentInstance == this)
            {
                CurrentInstance = null;
            }
        }

        #endregion
    }
}
