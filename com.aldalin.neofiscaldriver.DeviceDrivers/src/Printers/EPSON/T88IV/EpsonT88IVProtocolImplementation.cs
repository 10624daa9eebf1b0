/*
 * Talks to the printer over a serial port. The port is built, configured and opened inside
 * InializeSerialPort, which the constructor hands to a cache, and SerialPort reads it back through
 * that cache. SendCommand writes bytes without waiting. ExecuteCommand sends a command and turns a
 * one-byte reply into bits, returning null when no reply arrives.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.EPSON.T88IV
{
    public class EpsonT88IVProtocolImplementation : IDisposable
    {
        protected ProtocolConfiguration Configuration { get; set; }

        protected DataCache<SerialPort> SerialPortCache { get; set; }

        protected SerialPort SerialPort
        {
            get { return SerialPortCache.Value; }
        }

        public EpsonT88IVProtocolImplementation(ProtocolConfiguration configuration)
        {
            this.Configuration = configuration;
            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        #region Commands

        protected virtual SerialPort InializeSerialPort()
        {
            // 8 data bits, no parity and one stop bit; port name, baud rate, DTR and read timeout
            // come from the configuration.
            var serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, dataBits: 8, stopBits: StopBits.One);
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
            // Clearing the input buffer first keeps a stale byte from an earlier reply from being
            // read as this command's answer.
            SerialPort.DiscardInBuffer();
            SendCommand(command);
            SerialPort.ReadTimeout = Configuration.CommandTimeout;
            try
            {
                byte outputByte = ReadByte();
                return outputByte.ToBitArray();
            }
                //Если вылетел по таймауту отдаем null. Считаем что устройство не подключено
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
        /// SerialPort.ReadByte returns -1 at end of stream; that becomes EndOfStreamException,
        /// which ExecuteCommand maps to null as it does a timeout.
        /// </summary>
        protected byte ReadByte()
        {
            int receivedIntByte = SerialPort.ReadByte();
            if (receivedIntByte == -1)
                throw new EndOfStreamException();

            return (byte)receivedIntByte;
        }

        #endregion

        public virtual void Dispose()
        {
            // Disposes the port only when the cache already holds one.
            if (SerialPortCache.HasValue)
                SerialPort.Dispose();
        }
    }
}
