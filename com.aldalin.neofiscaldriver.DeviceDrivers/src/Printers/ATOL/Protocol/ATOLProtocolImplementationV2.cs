/*
 * Sends a byte command to a device over a serial port and returns the device's reply, using a
 * framed handshake protocol. SendData frames the payload with ConvertToCommand, runs the ENQ/ACK
 * exchange in SendDataInternal, then removes escape bytes from the received frame with
 * NormalizeResponse. The retry counters, DLE_Flag and responseBuffer are instance fields that are
 * reset during each call, so one instance must not run two exchanges at once. Every write and read
 * goes through WriteBytes and ReadByte, which add time-stamped entries to logBuffer for the
 * optional debug log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol
{
	public class ATOLProtocolImplementationV2 : IDisposable
	{
		private readonly ProtocolConfiguration configuration;
		private readonly DataCache<SerialPort> serialPortCache;

		#region 4.2. Управляющие коды

		private const byte ENQ = 0x05;
		private const byte ACK = 0x06;
		private const byte STX = 0x02;
		private const byte ETX = 0x03;
		private const byte EOT = 0x04;
		private const byte NAK = 0x15;
		private const byte DLE = 0x10;

		#endregion

		#region 4.3. Параметры протокола

		#region Таблица 5

		/// <summary>
		/// N caps frame resends and the repeated ENQ or frame retries while receiving; N1 caps
		/// enquiry rounds and the waits for ENQ or STX.
		/// </summary>
		private const int N = 10;
		private const int N1 = 100;

		/// <summary>
		/// T1 is the wait for a reply to ENQ and the pause after NAK, T2 the wait for STX, T3 the
		/// wait for a reply to a sent frame, T4 the wait after ACKing a good frame, T6 the per-byte
		/// timeout inside a frame, and T7 the pause after receiving ENQ instead of ACK.
		/// </summary>
		private readonly TimeSpan T1 = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan T2 = TimeSpan.FromMilliseconds(2000);
		private readonly TimeSpan T3 = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan T4 = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan T6 = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan T7 = TimeSpan.FromMilliseconds(500);
		private readonly TimeSpan T8 = TimeSpan.FromMilliseconds(1000);

		private readonly TimeSpan WRITE_TIMEOUT = TimeSpan.FromSeconds(10);
		
		/// <summary>
		/// Returns ten seconds for any command byte; used as the wait for the device's ENQ after it
		/// accepted a command.
		/// </summary>
		private TimeSpan T5(byte command)
		{
			return TimeSpan.FromSeconds(10);
		}

		#endregion

		/// <summary>
		/// Upper bound on the bytes collected for one received frame, and the initial capacity of
		/// responseBuffer.
		/// </summary>
		private const int BMax = 2048;

		#endregion

		#region 4.4. Протокол обмена

		private int FRC; // Счетчик неответов, следящий за попытками ФС передачи в ФН, когда тот не отвечает... (передача данных в ФН)
		
		private int RC; // Счетчик неответов, следящий за попытками ФС передачи в ФН... (передача данных в ФН)
		
		private int BC; // Счетчик, следящий за циклом приема данных из ФН
		
		/// <summary>
		/// Set to 1 after an unescaped DLE, so the next byte is stored as data even if it is ETX.
		/// </summary>
		private int DLE_Flag;
		
		/// <summary>
		/// Holds the raw, still escaped bytes of the frame being received.
		/// </summary>
		private readonly List<byte> responseBuffer;

		#endregion

		private SerialPort SerialPort
		{
			get { return serialPortCache.Value; }
		}

		#region debug

		/// <summary>
		/// While false, logBuffer still fills but is never written to the log.
		/// </summary>
		private bool LOG_ENABLED = false;

		private readonly Stopwatch logTimer = new Stopwatch();
		private readonly StringBuilder logBuffer = new StringBuilder(5000);

		#endregion

		public ATOLProtocolImplementationV2(ProtocolConfiguration configuration)
		{
			this.configuration = configuration;
			// The port is opened through InializeSerialPort when the cache produces its value.
			serialPortCache = new DataCache<SerialPort>(InializeSerialPort);
			responseBuffer = new List<byte>(BMax);
		}

		/// <summary>
		/// Virtual so a derived class can supply its own port; opened as 8 data bits, no parity,
		/// one stop bit.
		/// </summary>
		protected virtual SerialPort InializeSerialPort()
		{
			var serialPort = new SerialPort(configuration.PortName, configuration.BaudRate, Parity.None, 8, StopBits.One);
			serialPort.DtrEnable = configuration.DtrEnable;
			serialPort.Open();
			return serialPort;
		}

		/// <summary>
		/// Example: data 41 03 is escaped to 41 10 03, ETX is appended (41 10 03 03), the XOR gives
		/// 0x51, and the frame is 02 41 10 03 03 51.
		/// </summary>
		private static byte[] ConvertToCommand(byte[] data)
		{
			var response = new LinkedList<byte>();

			foreach (byte x in data)
			{
				if (x == ETX || x == DLE) response.AddLast(DLE);
				response.AddLast(x);
			}

			response.AddLast(ETX);

			// The XOR covers the escaped data and ETX but not STX; received frames are checked the
			// same way.
			byte lrc = response.Aggregate<byte, byte>(0, (currentCheckSum, nextByte) => (byte)(currentCheckSum ^ nextByte));

			response.AddFirst(STX);
			response.AddLast(lrc);

			return response.ToArray();
		}

		/// <summary>
		/// Drops each DLE and keeps the byte after it, so 10 03 41 becomes 03 41; a DLE in last
		/// place is kept.
		/// </summary>
		private static IEnumerable<byte> NormalizeResponse(IEnumerable<byte> response)
		{
			var bytes = new LinkedList<byte>(response);

			var node = bytes.First;

			while (node != null)
			{
				if (node.Value == DLE && node.Next != null)
				{
					yield return node.Next.Value;
					node = node.Next.Next;
				}
				else
				{
					yield return node.Value;
					node = node.Next;
				}
			}
		}

		/// <summary>
		/// The log timer runs only for this call, so logged times are relative to its start.
		/// </summary>
		public byte[] SendData(byte[] data)
		{
			logBuffer.Clear();
			logTimer.Start();

			var response = SendDataInternal(data);

			if (response == null)
			{
				logBuffer.AppendLine("ОТВЕТ НЕ ПОЛУЧЕН");
			}

			if (LOG_ENABLED)
			{
				Log.Debug(logBuffer.ToString());
			}

			logTimer.Reset();

			return response.IsEmpty() ? null : NormalizeResponse(response).ToArray();
		}

		private byte[] SendDataInternal(byte[] data)
		{
			byte[] command = ConvertToCommand(data);

			responseBuffer.Clear();

			FRC = 0;

			bool commandTransferred = false;
			bool responseAnnounced = false;

			// Each round counts in FRC; the round ends once the frame is ACKed or the device
			// announces its own reply.
			while (!commandTransferred && !responseAnnounced)
			{
				RC = 0;

				FRC++;

				#region 4.4.3

				byte? enquiryResponse;

				// Sends ENQ up to five times: silence retries at once, NAK waits T1 first, and any
				// other byte ends the loop.
				while (true)
				{
					RC++;

					if (RC > 5)
					{
						WriteBytes(EOT);
						return null;
					}

					WriteBytes(ENQ);

					enquiryResponse = ReadByte(T1);

					if (enquiryResponse == null) continue;

					if (enquiryResponse != NAK) break;

					System.Threading.Thread.Sleep(T1);
				}

				#endregion

				// ACK lets the frame be sent; any other byte, such as an ENQ from the device,
				// starts another round.
				if (enquiryResponse == ACK)
				{
					#region 4.4.1

					RC = 0;

					while (true)
					{
						RC++;

						if (RC > N)
						{
							WriteBytes(EOT);
							return null;
						}

						WriteBytes(command);

						byte? firstInboundResponseByte = ReadByte(T3);

						if (firstInboundResponseByte == ACK)
						{
							WriteBytes(EOT);
							commandTransferred = true;
							break;
						}

						// An ENQ after the first attempt means the device has begun its reply, so
						// receiving starts directly.
						if (firstInboundResponseByte == ENQ && RC > 1)
						{
							responseAnnounced = true;
							break;
						}
					}

					#endregion
				}
				else
				{
					if (enquiryResponse == ENQ) System.Threading.Thread.Sleep(T7);

					if (FRC > N1)
					{
						WriteBytes(EOT);
						return null;
					}
				}
			}

			#region 4.4.2

			// Only after an ACKed command must the device's ENQ still be awaited; on the announced
			// path it was already read.
			if (commandTransferred)
			{
				RC = 0;

				while (true)
				{
					RC++;

					if (RC > N1) return null;

					// Bytes other than ENQ are skipped; a timeout ends the exchange with null.
					var readENQ = ReadByte(T5(command[3]));

					if (readENQ == null) return null;

					if (readENQ == ENQ) break;
				}
			}

			FRC = 0;

			bool acknowledge = true;

			while (true)
			{
				if (acknowledge)
				{
					WriteBytes(ACK);
					acknowledge = false;
				}

				RC = 0;

				// Waits for STX; a repeated ENQ is answered with another ACK, counted in FRC up to
				// N.
				while (true)
				{
					RC++;

					if (RC > N1) break;

					var readFirstByteOfResponse = ReadByte(T2);

					if (readFirstByteOfResponse == null) return null;

					if (readFirstByteOfResponse == STX) break;

					if (readFirstByteOfResponse == ENQ)
					{
						FRC++;
						if (FRC > N) return null;
						acknowledge = true;
						break;
					}
				}

				if (acknowledge) continue;

				#region 4.4.2.2

				bool nextFrame;

				do
				{
					nextFrame = false;

					responseBuffer.Clear();

					BC = 0;

					DLE_Flag = 0;

					while (true)
					{
						if (BC > BMax) break;

						var currentByte = ReadByte(T6);

						if (currentByte == null) break;

						// A byte after DLE is data, so an escaped ETX does not end the frame.
						if (DLE_Flag == 1)
						{
							DLE_Flag = 0;
						}
						else if (currentByte == DLE)
						{
							DLE_Flag = 1;
						}
						else if (currentByte == ETX)
						{
							currentByte = ReadByte(T6);
							if (currentByte == null) break;
							// Example: buffer 41 10 03 gives 0x52, then XOR with ETX gives 0x51,
							// which must equal the byte after ETX.
							int lrc = responseBuffer.Aggregate<byte, byte>(0, (currentCheckSum, nextByte) => (byte)(currentCheckSum ^ nextByte));
							lrc = lrc ^ ETX;
							if (lrc == currentByte)
							{
								WriteBytes(ACK);
								currentByte = ReadByte(T4);
								// Silence or EOT after our ACK ends the exchange with this frame.
								if (currentByte == null || currentByte == EOT) return responseBuffer.ToArray();
								// A new STX starts another frame; the buffer is cleared, so only
								// the last frame is returned.
								if (currentByte == STX)
								{
									FRC++;
									if (FRC > N) return null;
									nextFrame = true;
									break;
								}
								currentByte = ReadByte(T6);
								if (currentByte == null) return responseBuffer.ToArray();
								break;
							}
							else
							{
								// NAK asks for a resend; the outer loop then waits for STX again
								// without sending ACK.
								WriteBytes(NAK);
								break;
							}
						}

						// Escape DLEs are stored too, since the check byte covers them;
						// NormalizeResponse removes them later.
						responseBuffer.Add(currentByte.Value);
						BC++;
					}
				}
				while (nextFrame);

				#endregion

				// Each failed frame counts toward FRC, and more than N failures give null.
				FRC++;
				if (FRC > N) return null;
			}

			#endregion
		}

		private void WriteBytes(params byte[] bytes)
		{
			var logTimer = this.logTimer.Elapsed.TotalMilliseconds;

			SerialPort.Write((int)WRITE_TIMEOUT.TotalMilliseconds, bytes);

			LogWrited(logTimer, bytes);
		}

		/// <summary>
		/// A -1 result and a TimeoutException are both reported as null, so callers treat them
		/// alike.
		/// </summary>
		private byte? ReadByte(TimeSpan timeout)
		{
			var logTimer = this.logTimer.Elapsed.TotalMilliseconds;

			try
			{
				var response = SerialPort.Read((int)timeout.TotalMilliseconds);
				LogReceived(logTimer, response);
				if (response == -1) return null;
				return (byte)response;
			}
			catch (TimeoutException)
			{
				LogReceived(logTimer, null);
				return null;
			}
		}

		private void LogWrited(double begin, params byte[] bytes)
		{
			double end = logTimer.Elapsed.TotalMilliseconds;

			logBuffer.AppendFormat("{0:000000.000} - {1:000000.000}: {2:000000.000}| SEND:    {3}",
				begin, end, end - begin, string.Join(" ", bytes.Select(x => x.ToString("X2"))))
				.AppendLine();

		}

		private void LogReceived(double begin, int? receivedByte)
		{
			double end = logTimer.Elapsed.TotalMilliseconds;

			logBuffer.AppendFormat("{0:000000.000} - {1:000000.000}: {2:000000.000}| RECEIVE: {3}",
				begin, end, end - begin, receivedByte.HasValue ? receivedByte.Value.ToString("X2") : "[NULL]")
				.AppendLine();
		}

		/// <summary>
		/// The port is disposed only if the cache ever produced it.
		/// </summary>
		public void Dispose()
		{
			if (serialPortCache.HasValue) SerialPort.Dispose();
		}
	}
}
