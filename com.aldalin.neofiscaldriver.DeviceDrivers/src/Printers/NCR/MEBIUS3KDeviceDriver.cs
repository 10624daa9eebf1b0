/*
 * Talks to the MEBIUS3K printer in its extended command format, on top of the NCR7197 driver it
 * inherits. GetFirmwareInfo is the public entry point. It runs command 99 through PerformCommand,
 * which builds a framed request with CreateRequest and checks the reply with HandleResponse. It
 * then splits the raw reply into two ASCII strings. The factory in this namespace uses the result
 * to choose a printer adapter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR {
	public class MEBIUS3KDeviceDriver : NCR7197DeviceDriver {
		/// <summary>
		/// Sent as ASCII bytes in every request frame, after the command code.
		/// </summary>
		private readonly string accessPassword;

		public MEBIUS3KDeviceDriver(MEBIUS3KProtocolImplementation protocolImplementation, string accessPassword)
			: base(protocolImplementation) {
			this.accessPassword = accessPassword;
		}

		/// <summary>
		/// Reply bytes 0..10 are XORed with the byte at index 13 to give the package date. Bytes
		/// 11..18 are taken as they are for the version text, so a reply must have at least 19
		/// bytes. Error code 36 returns null instead of throwing; the factory maps null to its
		/// undefined-version adapter.
		/// </summary>
		public MEBIUS3KFirmwareInfo GetFirmwareInfo() {
			try {
				var response = PerformCommand(99);

				var majorVersion = response[13];

				var packageCreationDate =
					response.Take(11).Select(x => (byte)(x ^ majorVersion)).ToArray();

				var versionDescription = response.Skip(11).Take(8).ToArray();

				var encoding = Encoding.ASCII;

				return new MEBIUS3KFirmwareInfo {
					PackageCreationDate = encoding.GetString(packageCreationDate),
					VersionDescription = encoding.GetString(versionDescription),
				};
			} catch (MEBIUS3KDriverException ex) {
				if (ex.ErrorCode == 36) {
					return null;
				}

				throw;
			}
		}

		private byte[] PerformCommand(byte commandCode) {
			// The cast holds because the constructor accepts only a MEBIUS3KProtocolImplementation
			// and hands it to the base class.
			var protocolImpl = ((MEBIUS3KProtocolImplementation)ProtocolImplementation);

			// User number is always 1.
			var request = CreateRequest(commandCode, Encoding.ASCII.GetBytes(this.accessPassword), 1);

			var response = HandleResponse(protocolImpl.ExecuteCommandExtended(request));

			return response;
		}

		private static byte[] HandleResponse(byte[] response) {
			if (response == null) {
				throw new MEBIUS3KDriverException("Нет связи с устройством");
			}

			// A one-byte reply is treated as an error code, not as data, and is carried in the
			// exception's ErrorCode.
			if (response.Length == 1) {
				throw new MEBIUS3KDriverException(response[0],
					"Получен код ответа отличный от нуля: {0} [{0:X2}]".FillWith(response[0]));
			}

			return response;
		}

		private static byte[] CreateRequest(byte commandCode, byte[] password, byte userNumber) {
			var result = new List<byte>();

			result.Add(27);
			result.Add(128);

			// The length counts the whole frame: 2 header bytes, 2 length bytes, 1 zero byte, the
			// command, the password, the user number and the checksum, which is 8 + n. With a
			// 4-byte password the frame is 12 bytes.
			result.AddRange(((ushort)(8 + password.Length)).ToBytes());
			result.Add(0);

			result.Add(commandCode);

			result.AddRange(password);

			result.Add(userNumber);

			// The checksum covers every byte added so far.
			result.Add(CalculateTwosComplementCrc(result));

			return result.ToArray();
		}

		private static byte CalculateTwosComplementCrc(IEnumerable<byte> source) {
			// Bytes are summed in an int and only the low byte is kept, so long input cannot
			// overflow here.
			var checksum = source.Aggregate(0, (currentCrc, oneByte) => currentCrc + oneByte) & 0xFF;

			// This makes the sum of all frame bytes, checksum included, equal 0 mod 256. For
			// example, a sum of 0x3C gives 0xC4, and a sum of 0 gives 0.
			checksum = (0x100 - checksum) & 0xFF;

			return (byte) checksum;
		}
	}
}
