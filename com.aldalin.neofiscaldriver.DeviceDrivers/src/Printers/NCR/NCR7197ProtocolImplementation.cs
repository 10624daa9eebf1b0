/*
 * Drives an NCR printer over a serial port that the cache builds through InializeSerialPort.
 * SendCommand writes the raw bytes. ExecuteCommand writes them, reads one reply byte and returns
 * it as a BitArray, or null on a timeout or end of stream. Dispose releases the port only if the
 * cache holds one.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
	public class NCR7197ProtocolImplementation : IDisposable
	{
		protected const byte EOT = 0x04;
		protected const byte DLE = 0x10;
			
		protected ProtocolConfiguration Configuration { get; set; }

		protected DataCache<SerialPort> SerialPortCache { get; set; }
		protected SerialPort SerialPort { get { return SerialPortCache.Value; } }

		public NCR7197ProtocolImplementation(ProtocolConfiguration configuration)
		{
			Configuration = configuration;
			// Passes the virtual factory method to the cache, so a subclass override decides how
			// the port is configured.
			SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
		}

		protected virtual SerialPort InializeSerialPort()
		{
			var serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One);
			serialPort.DtrEnable = Configuration.DtrEnable; //Для НЦР устройств установить в false, а для МЕБИУСов в true.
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
			//1.Отправка команды.
			SendCommand(command);

			//2. Получение ответа.
			SerialPort.ReadTimeout = Configuration.CommandTimeout;
			// A missing reply becomes null rather than an exception, so callers must check for
			// null.
			try
			{
				var result = ReadByte();
				return result.ToBitArray();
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
			var result = SerialPort.ReadByte();
			// SerialPort.ReadByte signals end of stream with -1, and this method turns that into
			// EndOfStreamException.
			if (result == -1)
				throw new EndOfStreamException();

			return (byte)result;
		}

		public virtual void Dispose()
		{
			// Checks HasValue so that disposing does not go through SerialPort and open a port
			// only to close it.
			if (SerialPortCache.HasValue)
				SerialPort.Dispose();
		}
	}
}
