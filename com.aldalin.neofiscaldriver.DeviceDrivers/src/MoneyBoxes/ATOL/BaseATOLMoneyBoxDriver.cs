/*
 * Sends money box commands through an ATOL protocol object. A callback writes each command body
 * onto a ByteArrayWriter that already holds the access password, and SendData passes the bytes to
 * the protocol. ExecuteCommand then rejects empty, short or error replies. Dispose also disposes
 * the protocol object, so the driver owns it.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes.ATOL {
    using System;
    using System.Linq;
    using System.Text;
    using Printers.ATOL.Protocol;
    using ApplicationCommons.Helpers.ByteArray;
    using Exceptions;
    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

    public abstract class BaseATOLMoneyBoxDriver : IMoneyBoxDriver {

        protected ATOLProtocolImplementationV2 ProtocolImplementation { get; private set; }

        protected int AccessPassword { get; private set; }

        protected Encoding Encoding { get; private set; }

        protected BaseATOLMoneyBoxDriver(ATOLProtocolImplementationV2 protocolImplementation, int accessPassword) {
            this.ProtocolImplementation = protocolImplementation;
            this.AccessPassword = accessPassword;
            // Code page 866 is used for every writer this driver creates.
            this.Encoding = System.Text.Encoding.GetEncoding(866);
        }

        public virtual void OpenMoneyBox(byte moneyBoxNumber) {
            this.ExecuteCommand(dataWriter => dataWriter.WriteByte(0x80));
        }

        protected virtual byte[] SendData(Func<ByteArrayWriter, ByteArrayWriter> dataWriter) {
            // The password is written first, by WriteBCD with width 2, and the callback appends
            // the command bytes after it.
            var data = new ByteArrayWriter(this.Encoding).WriteBCD(this.AccessPassword, 2);
            return ProtocolImplementation.SendData(dataWriter(data).ToArray());
        }

        protected virtual byte[] ExecuteCommand(Func<ByteArrayWriter, ByteArrayWriter> dataWriter) {
            var responseData = this.SendData(dataWriter);

            if (responseData.IsEmpty()) {
                throw new DriverException("Нет связи с устройством");
            }

            // This check runs before index 1 is read, which would otherwise throw
            // IndexOutOfRangeException on a one-byte reply.
            if (responseData.Length < 2) {
                throw new DriverException("Длина сообщения составляет менее двух байт");
            }

            if (responseData[1] != 0x00) {
                // A nonzero second byte, e.g. 0x3A, raises DriverException with the code shown as
                // 3A.
                throw new DriverException("Получен код ошибки отличный от 0. Код ошибки: {0:X2}".FillWith(responseData[1]));
            }
            return responseData;
        }

        protected byte[] ByteToBCD(byte value) {
            return new ByteArrayWriter(this.Encoding).WriteBCD(value, 1).ToArray();
        }

        protected static int FromBCD(params byte[] bcdData) {
            // Each byte becomes two hex digits that are read back as decimal, e.g. 0x12, 0x34
            // gives 1234. A nibble above 9, or an empty array, makes Int32.Parse throw.
            return Int32.Parse(String.Join(String.Empty, bcdData.Select(x => x.ToString("X2")).ToList()));
        }

        #region IDisposable Members

        public void Dispose() {
            this.ProtocolImplementation.Dispose();
        }
        #endregion
    }
}
