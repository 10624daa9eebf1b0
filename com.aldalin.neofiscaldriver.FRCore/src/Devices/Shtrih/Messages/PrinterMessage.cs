/*
 * Models one protocol frame as a length, a command code, parameter bytes and an XOR checksum, and
 * serialises it back to wire bytes. A message is built from a device response, from raw
 * code-plus-parameter bytes, or as a reply to another message that carries an error code and
 * optional data.
 */
using System.Collections.Generic;
using System.Linq;

using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages
{
	public class PrinterMessage : CommonMessage
	{
		/// <summary>
		/// Reads the code at index 3 and takes length-minus-one parameter bytes from index 4. For
		/// example, resposeFromDevice[2] = 3 yields two parameters, at indexes 4 and 5. Length and
		/// checksum are then recomputed rather than read.
		/// </summary>
		public PrinterMessage(byte[] resposeFromDevice)
			: base(
				code: resposeFromDevice[3],
				parameters: resposeFromDevice.Skip(4).Take(resposeFromDevice[2] - 1).ToArray())
        {
		}
	}

	public class UnsupportedMessage : CommonMessage
	{
		public UnsupportedMessage(byte code)
			: base(code, Error.ERR_37H.Code)
		{
		}
	}

	public class CommonMessage
	{
		public byte Length { get; private set; }

		public byte Code { get; private set; }

		public byte[] Parameters { get; private set; }

		public byte CheckSum { get; private set; }

		/// <summary>
		/// The first parameter byte is read as the error code, so this throws on a message without
		/// parameters.
		/// </summary>
		public Error Error { get { return Error.GetByCode(Parameters[0]); } }

		public CommonMessage(CommonMessage baseMessage, Error error)
			: this(baseMessage.Code, error.Code)
		{

		}

		public CommonMessage(CommonMessage baseMessage, Error error, params byte[] data)
			: this(baseMessage.Code, error.Code.Concat(data).ToArray())
		{
		}

		public CommonMessage(byte code, params byte[] parameters)
		{
			this.Code = code;
			this.Length = (byte)(parameters.Length + 1);
			this.Parameters = parameters;
			// XOR of Length, Code and every parameter byte. For example, Length 2, Code 0x10 and
			// parameters {0x00} give 0x12.
			this.CheckSum = (byte)(this.Length ^ this.Code ^ Parameters.Aggregate(0, (currentCheckSum, nextByte) => currentCheckSum ^ nextByte));
		}

		public CommonMessage(byte[] bytes)
		{
			this.Code = bytes[0];
			this.Length = (byte)bytes.Length;
			this.Parameters = bytes.Skip(1).ToArray();
			this.CheckSum = (byte)(this.Length ^ this.Code ^ Parameters.Aggregate(0, (currentCheckSum, nextByte) => currentCheckSum ^ nextByte));
		}

		public byte[] ToByteArray()
		{
			var byteList = new List<byte>(Parameters.Length +
				1 + //начало пакета
				1 + //размер пакета
				1 + //седьмой бит отвечает за информацию о пакетировании, 6-0 - код команды
				1 //контрольная сумма
				);

			// The frame starts with 0x02, which stays outside the checksum, so the example above
			// serialises as 02 02 10 00 12.
			byteList.Add(0x02);
			byteList.Add(this.Length);
			byteList.Add(this.Code);
			byteList.AddRange(this.Parameters);
			byteList.Add(this.CheckSum);

			return byteList.ToArray();
		}

		public override string ToString()
		{
			return string.Join(" ", ToByteArray().Select(x => x.ToString("X2")))
				.IfEmpty("NULL");
		}
	}
}
