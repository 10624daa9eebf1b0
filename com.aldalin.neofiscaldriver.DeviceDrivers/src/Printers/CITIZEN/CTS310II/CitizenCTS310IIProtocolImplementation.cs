/*
 * Opens a serial port on first use through a data cache, writes raw command bytes to it, and for
 * status queries reads back one reply byte as a bit array. The constructor only stores the
 * configuration and registers InializeSerialPort with the cache, so no port is opened until
 * SerialPort is first read. ExecuteCommand turns a timeout or end of stream into a null result
 * rather than an exception.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.CITIZEN.CTS310II
{
    public class CitizenCTS310IIProtocolImplementation : IDisposable
    {
        protected ProtocolConfiguration Configuration { get; set; }
        protected DataCache<SerialPort> SerialPortCache { get; set; }
        protected SerialPort SerialPort { get { return SerialPortCache.Value; } }

        public CitizenCTS310IIProtocolImplementation(ProtocolConfiguration configuration)
        {
            Configuration = configuration;

            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        protected virtual SerialPort InializeSerialPort()
        {
            var serialPort = new SerialPort(
                Configuration.PortName,
                Configuration.BaudRate,
                Parity.None,
                8,
                StopBits.One
            );

            serialPort.DtrEnable = Configuration.DtrEnable;
            serialPort.ReadTimeout = Configuration.CommandTimeout;
            serialPort.Open();

            return serialPort;
        }

        public virtual void SendCommand(params byte[] command)
        {
            SerialPort.Write(command, 0, command.Length);
        }

        public virtual BitArray ExecuteCommand(params byte[] command)
        {
            // Stale input is dropped first so the byte read below answers this command, not an
            // earlier one.
            SerialPort.DiscardInBuffer();
            SendCommand(command);
            SerialPort.ReadTimeout = Configuration.CommandTimeout; 
            
            try
            {
                // Only one reply byte is read, matching the single-byte status replies the driver
                // decodes.
                var r = ReadByte();
                return r.ToBitArray();
            }
            catch (EndOfStreamException)
            {
            }
            catch (TimeoutException)
            {
            }

            // Null means no reply; the status queries pass it up, and the full-status query turns
            // it into a driver exception.
            return null;
        }

        protected Byte ReadByte()
        {
            var b = SerialPort.ReadByte();
            if (b == -1)
            {
                throw new EndOfStreamException();
            }

            return (byte)b;
        }

        public virtual void Dispose()
        {
            // Checking HasValue keeps Dispose from opening a port only to close it.
            if (SerialPortCache.HasValue)
            {
                SerialPort.Dispose();
            }
        }
    }
}
