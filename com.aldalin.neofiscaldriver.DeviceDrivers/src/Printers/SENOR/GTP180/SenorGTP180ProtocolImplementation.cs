/*
 * Serial transport for the printer: InializeSerialPort builds the port from the configuration with
 * no parity, 8 data bits and one stop bit, and SerialPortCache supplies it. SendCommand writes raw
 * bytes, while ExecuteCommand writes a command and reads one reply byte, returning its bits or
 * null when nothing arrives. Dispose releases the port only when the cache holds one.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SENOR.GTP180
{
    public class SenorGTP180ProtocolImplementation : IDisposable
    {
        protected ProtocolConfiguration Configuration { get; set; }

        protected DataCache<SerialPort> SerialPortCache { get; set; }

        protected SerialPort SerialPort
        {
            get { return SerialPortCache.Value; }
        }

        public SenorGTP180ProtocolImplementation(ProtocolConfiguration configuration)
        {
            Configuration = configuration;
            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        /// <summary>
        /// The read timeout comes from CommandTimeout, and the port is opened before it is
        /// returned, so users of SerialPort get an open port.
        /// </summary>
        protected virtual SerialPort InializeSerialPort()
        {
            var serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One);

            serialPort.DtrEnable = Configuration.DtrEnable;
            serialPort.ReadTimeout = Configuration.CommandTimeout;
            serialPort.Open();

            return serialPort;
        }

        public virtual void SendCommand(params byte[] command)
        {
            SerialPort.Write(command, 0, command.Length);
        }

        /// <summary>
        /// Pending input is discarded first so a stale byte is not read as this command's reply; a
        /// timeout or end of stream returns null instead of throwing.
        /// </summary>
        public virtual BitArray ExecuteCommand(params byte[] command)
        {
            SerialPort.DiscardInBuffer();
            SendCommand(command);

            SerialPort.ReadTimeout = Configuration.CommandTimeout;

            try
            {
                byte responseByte = ReadByte();
                return responseByte.ToBitArray();
            }
            catch (EndOfStreamException)
            {
                return null;
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        /// <summary>
        /// SerialPort.ReadByte returns -1 at end of stream; this is turned into
        /// EndOfStreamException, which ExecuteCommand maps to null.
        /// </summary>
        protected byte ReadByte()
        {
            int result = SerialPort.ReadByte();

            if (result == -1) { throw new EndOfStreamException(); }

            return (byte) result;
        }

        public virtual void Dispose()
        {
            if (SerialPortCache.HasValue) { SerialPort.Dispose(); }
        }
    }
}
