using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR
{
	public class MEBIUS3KProtocolImplementation : NCR7197ProtocolImplementation
	{
		/// <summary>
		/// Таймаут ожидания получения сигнала DSR[миллисекунды]
		/// </summary>
		protected int DSR_WAITING_TIMEOUT { get; set; }
		/// <summary>
		/// Таймаут получения первого байта[миллисекунды]
		/// </summary>
		protected int READBYTE_TIMEOUT_FIRST_TYPE { get; set; }

		/// <summary>
		/// Таймаут ожидания получения сигнала RTS[миллисекунды]
		/// </summary>
		protected int COMMAND_DELAY_TIMEOUT { get; set; }

		/// <summary>
		/// Таймаут получения последующих байтов[миллисекунды]
		/// </summary>
		protected int READBYTE_TIMEOUT_SECOND_TYPE { get; set; }

		public MEBIUS3KProtocolImplementation(ProtocolConfiguration configuration, int dsrWaitingTimeout, int commandDelayTimeout, int readByteTimeoutFirstType, int readByteTimeoutSecondType) :
			base(configuration)
		{
			DSR_WAITING_TIMEOUT = dsrWaitingTimeout;
			COMMAND_DELAY_TIMEOUT = commandDelayTimeout;
			READBYTE_TIMEOUT_FIRST_TYPE = readByteTimeoutFirstType;
			READBYTE_TIMEOUT_SECOND_TYPE = readByteTimeoutSecondType;

		}

		protected override SerialPort InializeSerialPort()
		{
			var serialPort = new SerialPort(Configuration.PortName, Configuration.BaudRate, Parity.None, 8, StopBits.One);
			serialPort.DtrEnable = true; //Оборудование не работает без этого параметра.
			serialPort.ReadTimeout = READBYTE_TIMEOUT_FIRST_TYPE;
			serialPort.Open();
			return serialPort;
		}

		/// <summary>
		/// Отправляет команду МЕБИУС.
		/// После выполнения команды подтверждения не ожидается.
		/// </summary>
		/// <param name="command">Тело команды.</param>
		public override void SendCommand(params byte[] command)
		{
			SendCommand_Internal(command);
		}

		private void SendCommand_Internal(params byte[] command)
		{
			//1. Ожидание сигнала DSR
			Wait(DSR_WAITING_TIMEOUT, () => SerialPort.DsrHolding, () => { throw new TimeoutException("Превышено время ожидания DsrHolding"); });

			//2. Проверяем буфер чтения, если там что-то есть, очищаем это.
			//Сбрасываем все входные буферы. Возникает при неправильном взаимодействии с устройством.
			var bufferLength = SerialPort.BytesToRead;
			if (bufferLength != 0)
			{
				var buffer = new byte[bufferLength];
				SerialPort.Read(buffer, 0, buffer.Length);
				Log.Trace("На момент выполнения команды '{0}' в буфере чтения накопилась следующая информация: '{1}' отменяем", command.Aggregate(string.Empty, (current, x) => current + (x.ToString("X2") + " ")).TrimEnd(),
														   buffer.Aggregate(string.Empty, (current, x) => current + (x.ToString("X2") + " ")).TrimEnd());
			}

			//3. Отправка команды
			SerialPort.Write(command);

			//4. Ожидание между командами
			if (COMMAND_DELAY_TIMEOUT != 0)
			{
				var dataAmountToTimeout = (int)Math.Round((command.Length * 1D) / 1D); //9600 битов в секунду передается
				Thread.Sleep(Math.Max(dataAmountToTimeout, COMMAND_DELAY_TIMEOUT));
			}
		}

		/// <summary>
		/// Выполнить команду.
		/// </summary>
		/// <param name="command">Тело команды.</param>
		/// <returns>Ответ на команду. Если данные некорректны или возникло исключение в процессе получения данных, вернется <c>null</c>.</returns>
		public override BitArray ExecuteCommand(params byte[] command)
		{
			var commandExtendedResult = ExecuteCommandExtended(command);
			return commandExtendedResult.IsEmpty() ? null : commandExtendedResult[0].ToBitArray();
		}

		public byte[] ExecuteCommandExtended(params byte[] command)
		{
			//1. Отправка команды.
			SendCommand_Internal(command);

			byte[] result;
			try
			{
				//2. Получение первого байта.
				SerialPort.ReadTimeout = READBYTE_TIMEOUT_FIRST_TYPE;
				var firstByte = ReadByte();

				if (firstByte == 0) // данные имеют рарезер - второй тип
				{
					SerialPort.ReadTimeout = READBYTE_TIMEOUT_SECOND_TYPE;
					var bufferLength = ReadBytes(2).ToInt16();

					//3. Получение данных и контрольной суммы.
					//Иногда приходят битые данные из прищера в буфер, надо их прочесть, даже если количество не соответсвует верному.
					var readed = bufferLength == 0
						? new ByteArrayReader(ReadBytesTillTimeout())
						: new ByteArrayReader(ReadBytes(bufferLength + 2));
					var data = readed.ReadBytes(readed.Length - 2);
					var firstCrcByte = readed.ReadByte();
					var secondCrcByte = readed.ReadByte();

					if (firstCrcByte != 0) //Если не равно 0, значит к полученным данным присылается контрольная сумма
					{
						//firstByte == 0, если мы попали сюда => вычисление контрольной суммы будет однотипно
						var calculatedCrc = (byte)(firstByte + data.Aggregate((byte)0, (currentCrc, oneByte) => (byte)(currentCrc + oneByte)) + secondCrcByte);

						//В случае несовпадения контрольной суммы не генерируем исключение т.к. это может повлиять не выполнение других команд, однако это может быть некорректный ответ
						AssertionHelper.AssertThat(firstCrcByte).IsEqualTo(calculatedCrc).Return("Обнаружено несовпадение контрольных сумм, прислано: {0}; вычисленно: {1}".FillWith(firstCrcByte, calculatedCrc));
					}

					result = data;
				}
				else // Строка не имеет реазрев - первый тип
					result = new[] { firstByte };
			}
			catch (EndOfStreamException)
			{
				Log.Error("ExecuteCommandExtended: При получении ответа на команду '{0}' получен EndOfStreamException.", command != null ? command.Aggregate(string.Empty, (current, x) => current + (x.ToString("X2") + " ")).TrimEnd() : "NULL");
				result = null;
			}
			catch (TimeoutException)
			{
				Log.Error("ExecuteCommandExtended: При получении ответа на команду '{0}' получен TimeoutException.", command != null ? command.Aggregate(string.Empty, (current, x) => current + (x.ToString("X2") + " ")).TrimEnd() : "NULL");
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Прочитать определенное количество байтов.
		/// </summary>
		/// <param name="bufferLength">Длина читаемых данных.</param>
		/// <returns>Данные.</returns>
		protected byte[] ReadBytes(int bufferLength)
		{
			var data = new byte[bufferLength];
			for (var i = 0; i < bufferLength; i++)
				data[i] = ReadByte();

			return data;
		}

		/// <summary>
		/// Читает все байты, до того как случится исключение TimeoutException. 
		/// Используется если во время выполнения команды получен неверный параметр длины, при этом ответ все равно должен придти, т.к. это Тип 2.
		/// </summary>
		/// <returns></returns>
		protected byte[] ReadBytesTillTimeout()
		{
			var result = new List<byte>();

			try
			{
				while (true)
				{
					result.Add(ReadByte());
				}
			}
			catch (TimeoutException)
			{
				return result.ToArray();
			}
		}

		protected void Wait(int timeout, Func<bool> predicate, Action timeoutCallback)
		{
			var stopWatch = Stopwatch.StartNew();
			while (!predicate())
			{
				if (stopWatch.Elapsed.TotalMilliseconds > timeout)
				{
					timeoutCallback();
				}

				Thread.Sleep(1);
			}
		}
	}
}
