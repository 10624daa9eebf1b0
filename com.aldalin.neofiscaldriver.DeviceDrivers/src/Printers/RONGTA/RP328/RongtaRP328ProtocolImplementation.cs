/*
 * Sends byte commands to the printer over a serial port opened with 8 data bits, no parity, one
 * stop bit and no handshake. Three call styles share one write path that first discards unread
 * input: SendCommand only writes, ExecuteBitCommand reads one reply byte as a BitArray, and
 * ExecuteCommand reads bytes up to and including a NUL. Every public call first asserts that the
 * object is not disposed and is initialized, and the command calls also require an open port.
 * Reply timeouts, end of stream and port state changes during a read are logged and returned as
 * null instead of thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328 {
    public class RongtaRP328ProtocolImplementation : Contexts.AbstractSerialProtocolContext {
        #region Constants

        private const byte NUL = 0x00;

        #endregion

        #region Private Properties

        private Protocol.Configurations.ProtocolConfiguration Configuration { get; set; }

        #endregion

        #region Public Properties

        public bool IsConnected {
            get {
                AssertIsNotDisposed();

                return IsSerialPortOpen;
            }
        }

        #endregion

        #region Class Parametrized Constructors

        public RongtaRP328ProtocolImplementation(Protocol.Configurations.ProtocolConfiguration configuration) {
            Configuration = configuration;
        }

        #endregion

        #region Parent Protected Methods

        protected override void PerformInitialization() {
            InitializeSerialPort();
        }

        protected override void PerformDeinitialization() {
            DeinitializeSerialPort();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing when the port is already open; otherwise it disposes any leftover closed
        /// port object before opening a new one. Reconnect instead always closes and reopens.
        /// </summary>
        public void Connect() {
            AssertIsNotDisposed();
            AssertIsInitialized();

            if (IsSerialPortOpen) {
                return;
            }

            DeinitializeSerialPort();
            InitializeSerialPort();
        }

        public void Disconnect() {
            AssertIsNotDisposed();
            AssertIsInitialized();

            DeinitializeSerialPort();
        }

        public void Reconnect() {
            AssertIsNotDisposed();
            AssertIsInitialized();

            DeinitializeSerialPort();
            InitializeSerialPort();
        }

        public BitArray ExecuteBitCommand(params byte[] command) {
            AssertIsNotDisposed();
            AssertIsInitialized();
            AssertIsConnected();

            return ExecuteBitCommandInternal(command);
        }

        public byte[] ExecuteCommand(params byte[] command) {
            AssertIsNotDisposed();
            AssertIsInitialized();
            AssertIsConnected();

            return ExecuteCommandInternal(command);
        }

        public void SendCommand(params byte[] command) {
            AssertIsNotDisposed();
            AssertIsInitialized();
            AssertIsConnected();

            SendCommandInternal(command);
        }

        #endregion

        #region Private Properties

        private bool IsSerialPortOpen => SerialPort != null && SerialPort.IsOpen;

        private string PORT_NAME => Configuration.PortName;

        private int BAUD_RATE => Configuration.BaudRate;

        /// <summary>
        /// A configured value of 0 selects the defaults: 500 ms for a bit-command reply, 1000 ms
        /// for a whole NUL-terminated reply and 100 ms per byte.
        /// </summary>
        private int BIT_COMMAND_TIMEOUT => Configuration.Timeout == 0 ? 500 : Configuration.Timeout;

        private int COMMAND_TIMEOUT => Configuration.CommandTimeout == 0 ? 1000 : Configuration.CommandTimeout;

        private int READ_BYTE_TIMEOUT => Configuration.Timeout == 0 ? 100 : Configuration.Timeout;

        /// <summary>
        /// -1 is SerialPort.InfiniteTimeout, so writes wait without limit.
        /// </summary>
        private int WRITE_BYTE_TIMEOUT => -1;

        #endregion

        #region Private Methods

        /// <summary>
        /// If Open throws, SerialPort stays assigned but closed, so IsSerialPortOpen reads false
        /// and the next Connect disposes it first.
        /// </summary>
        private void InitializeSerialPort() {
            SerialPort = new SerialPort {
                PortName = PORT_NAME,
                BaudRate = BAUD_RATE,
                Parity = Parity.None,
                DataBits = 8,
                StopBits = StopBits.One,
                Handshake = Handshake.None,
                ReadTimeout = READ_BYTE_TIMEOUT,
                WriteTimeout = WRITE_BYTE_TIMEOUT,
            };

            SerialPort.Open();
        }

        /// <summary>
        /// Can be called repeatedly: the field is cleared after disposal, and a null field returns
        /// at once.
        /// </summary>
        private void DeinitializeSerialPort() {
            if (SerialPort == null) {
                return;
            }

            SerialPort.Close();
            SerialPort.Dispose();
            SerialPort = null;
        }

        private void AssertIsConnected() {
            if (IsSerialPortOpen == false) {
                throw new InvalidOperationException();
            }
        }

        private void SendCommandInternal(byte[] command) {
            // Leftover bytes from earlier traffic are cleared before writing so they are not read
            // as this command's reply; the message has a placeholder for the discarded data.
            DISCARD_EXISTING("(ВНИМАНИЕ!) В буфере чтения перед началом выполнения команды имелись не прочитанные данные '{0}'");
            WRITE(command);
        }

        private BitArray ExecuteBitCommandInternal(byte[] command) {
            SendCommandInternal(command);

            return TRY_CATCH_READ_BLOCK(() => BinaryHelper.ToBitArray(READ_BYTE(BIT_COMMAND_TIMEOUT)));
        }

        private byte[] ExecuteCommandInternal(byte[] command) {
            SendCommandInternal(command);

            return TRY_CATCH_READ_BLOCK(() =>READ_BYTES_UNTILL(NUL));
        }

        /// <summary>
        /// The first byte waits the full COMMAND_TIMEOUT; each later byte waits the smaller of the
        /// per-byte timeout and what is left of COMMAND_TIMEOUT, and the loop throws
        /// TimeoutException once nothing is left. Example with defaults: after 950 ms the next read
        /// waits 50 ms, not 100. The NUL terminator is kept as the last byte of the result.
        /// </summary>
        private byte[] READ_BYTES_UNTILL(byte targetByte) {
            var stopWatch = Stopwatch.StartNew();

            byte currentByte;
            var bytes = new List<byte>();
            bytes.Add(currentByte = READ_BYTE(COMMAND_TIMEOUT));
            while (currentByte != targetByte) {
                var remainedTimout = (COMMAND_TIMEOUT - (int) stopWatch.Elapsed.TotalMilliseconds);
                if (!(remainedTimout > 0)) {
                    throw new TimeoutException();
                }

                var rbto = READ_BYTE_TIMEOUT;
                // A per-byte timeout of -1 means no limit, so only the remaining command time
                // applies.
                rbto = rbto != -1 ? Math.Min(rbto, remainedTimout) : remainedTimout;
                bytes.Add(currentByte = READ_BYTE(rbto));
            }

            stopWatch.Stop();

            return bytes.ToArray();
        }

        /// <summary>
        /// Limited to reference types so that null can be returned; only the three listed
        /// exceptions are converted, and any other exception reaches the caller.
        /// </summary>
        private T TRY_CATCH_READ_BLOCK<T>(Func<T> functionToExecute) where T : class {
            try {
                return functionToExecute.Invoke();
            }
            catch (InvalidOperationException) {
                Log.Debug("(ВНИМАНИЕ!) При получении ответного сообщения возникло неожиданное изменение состояния RS232 интерфейса - считаем это потерей связи - возвращаем NULL");
                return null;
            }
            catch (TimeoutException) {
                Log.Debug("(ВНИМАНИЕ!) При получении ответного сообщения возник таймаут получения ответа на команду - считаем это потерей связи - возвращаем NULL");
                return null;
            }
            catch (EndOfStreamException) {
                Log.Debug("(ВНИМАНИЕ!) При получении ответного сообщения возникло неожиданное завершение потока - считаем это потерей связи - возвращаем NULL");
                return null;
            }
        }

        #endregion
    }
}
