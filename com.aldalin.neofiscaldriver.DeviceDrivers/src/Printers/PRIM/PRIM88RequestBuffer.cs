/*
 * Builds one outgoing PRIM88 request as a byte list through chained PUT_ calls. Each call appends
 * to the end and nothing reorders the bytes, so the calls must follow the frame order. Password
 * and command code go out as ASCII, field text goes through PRIM88Encoding, and ToArray returns a
 * new array holding the bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    /// <summary>
    /// Сообщение ККТ: STX, пароль, отличительный байт, код команды, поля (каждое после FS), ETX, BCC
    /// </summary>
    public class PRIM88RequestBuffer
    {
        readonly List<byte> buffer = new List<byte>();
        readonly Encoding encoding = new PRIM88Encoding();

        public PRIM88RequestBuffer PUT_STX()
        {
            buffer.Add(0x02);
            return this;
        }

        public PRIM88RequestBuffer PUT_PASSWORD(string password)
        {
            buffer.AddRange(Encoding.ASCII.GetBytes(password));
            return this;
        }

        public PRIM88RequestBuffer PUT_DISTICTIVE_BYTE(byte distinctiveByte)
        {
            buffer.Add(distinctiveByte);
            return this;
        }

        public PRIM88RequestBuffer PUT_COMMAND_CODE(byte commandCode)
        {
            // The command code is turned into text by PrepareHField and sent as ASCII characters,
            // not as the raw byte.
            buffer.AddRange(Encoding.ASCII.GetBytes(PRIM88DataHelper.PrepareHField(commandCode)));
            return this;
        }

        public PRIM88RequestBuffer PUT_PARAMETERS(params string[] parameters)
        {
            foreach (var parameter in parameters)
            {
                // Each field gets its own leading 0x1C, so an empty string still yields a lone
                // separator and zero parameters add nothing.
                buffer.Add(0x1C);
                buffer.AddRange(encoding.GetBytes(parameter));
            }
            return this;
        }

        public PRIM88RequestBuffer PUT_ETX()
        {
            buffer.Add(0x03);
            return this;
        }

        public PRIM88RequestBuffer PUT_BCC()
        {
            // The checksum covers whatever the buffer holds at this moment, so PUT_BCC must come
            // after PUT_ETX and be the last call.
            ushort bcc = buffer.ComputeBCC();
            buffer.AddRange(Encoding.ASCII.GetBytes(PRIM88DataHelper.PrepareHField(bcc)));
            return this;
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }
    }
}
