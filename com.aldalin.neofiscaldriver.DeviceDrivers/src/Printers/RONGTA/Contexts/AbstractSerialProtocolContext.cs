/*
 * Adds byte-level reading, writing and discarding helpers over a SerialPort held by the derived
 * context. Input left waiting can be dropped silently or read and logged. Writes go straight to
 * the port, and single-byte reads can take a per-call timeout. Byte sequences are rendered as
 * spaced hex for logging.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.IO;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.Contexts {
    public abstract class AbstractSerialProtocolContext : AbstractDisposableContext {
        protected SerialPort SerialPort { get; set; }

        protected virtual void DISCARD_EXISTING() {
            SerialPort.DiscardInBuffer();
        }

        /// <summary>
        /// Unlike the overload above, this one reads the waiting bytes so it can log them. It logs
        /// only when at least one byte was there, passing the hex text as the single format
        /// argument.
        /// </summary>
        protected virtual void DISCARD_EXISTING(string messageFormat) {
            var discardedBytes = READ_EXISTING();
            if (discardedBytes.Length > 0) {
                Log.Debug(messageFormat, TO_STRING(discardedBytes));
            }
        }

        protected virtual int EXISTING_BYTES_COUNT {
            get {
                return (SerialPort.BytesToRead);
            }
        }

        protected virtual byte[] READ_EXISTING() {
            // The buffer is sized from BytesToRead at the moment of the call. Bytes that arrive
            // after that stay in the port for the next read.
            var result = new byte[EXISTING_BYTES_COUNT];
            if (result.Length > 0) SerialPort.Read(result, 0, result.Length);
            return (result);
        } 

        protected virtual byte READ_BYTE(int? timeout = null) {
            // A timeout that is passed in stays on the port for later reads. Later calls without a
            // timeout inherit it rather than resetting it.
            if (timeout.HasValue) {if (SerialPort.ReadTimeout != timeout) {SerialPort.ReadTimeout = timeout.Value;}}
            var code = SerialPort.ReadByte();
            // A result of -1 means the stream has ended, which is reported as
            // EndOfStreamException. When no byte arrives within the timeout, SerialPort.ReadByte
            // throws TimeoutException instead.
            if (code == -1) {throw new EndOfStreamException();}
            return ((byte)code);
        }

        protected virtual void WRITE(params byte[] bytes) {
            SerialPort.Write(bytes, 0, bytes.Length);
        }

        protected virtual void WRITE(IEnumerable<byte> bytes) {
            WRITE(bytes.ToArray());
        }

        /// <summary>
        /// For example, the bytes 0x1B and 0x40 become "1B 40". A null source gives "[NULL]", and
        /// an empty source gives an empty string.
        /// </summary>
        protected virtual string TO_STRING(IEnumerable<byte> source) {
            return (source != null ? string.Join(" ", source.Select(x => x.ToString("X2")).ToArray()) : "[NULL]");
        }
    }
}
