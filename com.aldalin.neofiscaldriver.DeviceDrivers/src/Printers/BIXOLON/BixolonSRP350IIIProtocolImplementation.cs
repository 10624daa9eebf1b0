/*
 * Manages a serial link to a Bixolon printer and sends raw command bytes over it. The port is
 * built by InializeSerialPort through a DataCache, using the configured name, baud rate and DTR
 * setting, with 8 data bits, no parity and one stop bit. SendCommand only writes bytes.
 * ExecuteCommand clears pending input, writes, then reads one status byte and returns its bits, or
 * null on timeout or end of stream. Dispose checks HasValue before touching the port, so it does
 * not go through the cache value when none was made.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.BIXOLON
{
    public class BixolonSRP350IIIProtocolImplementation : IDisposable
    {
        protected ProtocolConfiguration Configuration { get; set; }
        protected DataCache<SerialPort> SerialPortCache { get; set; }

        protected SerialPort SerialPort
        {
            get
            {
                return SerialPortCache.Value;
            }
        }

        public BixolonSRP350IIIProtocolImplementation(ProtocolConfiguration configuration)
        {
            Configuration = configuration;
            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        /// <summary>
        /// Opens the port before returning it, so every caller of SerialPort gets an open port or
        /// an exception from Open.
        /// </summary>
        protected virtual SerialPort InializeSerialPort()
        {
            var port = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One);

            port.DtrEnable = Configuration.DtrEnable;
            port.ReadTimeout = Configuration.CommandTimeout;

            port.Open();

            return port;
        }
        public virtual void SendCommand(params byte[] command)
        {
            SerialPort.Write(command, 0, command.Length);
        }
        public virtual BitArray ExecuteCommand(params byte[] command)
        {
            // Dropping unread input first makes the single byte read below belong to this command
            // rather than to an earlier reply.
            SerialPort.DiscardInBuffer();
            SendCommand(command);

            SerialPort.ReadTimeout = Configuration.CommandTimeout;

            try
            {
                byte status = ReadByte();
                return BinaryHelper.ToBitArray(status);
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
        protected byte ReadByte()
        {
            int b = SerialPort.ReadByte();
            // SerialPort.ReadByte returns -1 at end of stream; turning that into an exception lets
            // ExecuteCommand map it to null the same way as a timeout.
            if (b == -1)
            {
                throw new EndOfStreamException();
            }
            return (byte)b;
        }

        public virtual void Dispose()
        {
            if (SerialPortCache.HasValue)
            {
                SerialPort.Dispose();
            }
        }
    }
}
