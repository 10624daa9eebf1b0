/*
 * Exception for the MEBIUS3K driver that carries a one-byte error code, with 255 used when no code
 * is given.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Exceptions
{
	public class MEBIUS3KDriverException : AbstractDriverException
	{
		/// <summary>
		/// Returns 255 when Key is null; otherwise it converts Key to a byte with
		/// Convert.ChangeType.
		/// </summary>
		public byte ErrorCode { get { return Key == null ? (byte)255 : (byte)Convert.ChangeType(Key, typeof(byte)); } }

		public MEBIUS3KDriverException(string message)
			: base(message, 255, null)
		{
		}

		public MEBIUS3KDriverException(byte errorCode, string message)
			: base(message, errorCode, null)
		{
		}
	}
}
