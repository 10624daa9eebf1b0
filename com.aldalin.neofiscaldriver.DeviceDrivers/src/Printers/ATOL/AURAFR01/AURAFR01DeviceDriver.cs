/*
 * Drives a printer over an ATOL-style command protocol. Every command is built as the access
 * password in two-byte BCD, then a command byte and its arguments, and is passed to
 * ProtocolImplementation, after which ExecuteCommand checks the reply. The settings properties
 * read and write device table fields, or a registry entry, on each access, converting numbers to
 * and from BCD. Status flags are polled through a DataCache whose loader logs failures and yields
 * null. Setting changes can be wrapped in PerformProgramming, which leaves the current mode,
 * enters mode 4 and always leaves it again.
 */
using System;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;
using DriverException = com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions.DriverException;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01
{
    public class AURAFR01DeviceDriver : ASCII, IDisposable
    {
        /// <summary>
        /// Filled lazily by InitializeFlagsCache, which yields null instead of throwing when the
        /// device query fails.
        /// </summary>
        protected DataCache<AURAFR01StateFlags> FlagsCache { get; private set; }

        public AURAFR01StateFlags StateFlags { get { return FlagsCache.Value; } }

        public Encoding WriteEncoding { get; private set; }

        public ATOLProtocolImplementationV2 ProtocolImplementation { get; private set; }

        public int AccessPassword { get; private set; }

        public int UserAccessPassword { get; private set; }

        public byte MaxCharsCount
        {
            get
            {
                // Sends a registry read on every access and takes the first reply byte as a
                // one-digit-pair BCD number.
                return (byte)FromBCD(ReadRegistry(24, 0, 0).First());
            }
        }

        public ushort MaxPixelsCount
        {
            get
            {
                // Uses bytes 1 and 2 of the same registry reply as one four-digit BCD number, for
                // example 0x05 0x76 → "0576" → 576.
                return (ushort)FromBCD(ReadRegistry(24, 0, 0).Skip(1).Take(2).ToArray());
            }
        }

        public byte LineSpacing
        {
            get
            {
                return (byte)FromBCD(ReadTable(2, 1, 30));
            }
            set
            {
                WriteTable(2, 1, 30, ByteToBCD(value));
            }
        }

        public bool UseStretchedHeightFont
        {
            get
            {
                // Only a stored 1 reads as true; the setter writes 1 for true and 3 for false.
                return FromBCD(ReadTable(2, 1, 34)) == 1;
            }
            set
            {
                WriteTable(2, 1, 34, ByteToBCD((byte)(value ? 1 : 3)));
            }
        }

        public byte CharsPerRow
        {
            get
            {
                return (byte)FromBCD(ReadTable(2, 1, 55));
            }
            set
            {
                WriteTable(2, 1, 55, ByteToBCD(value));
            }
        }

        public bool UseStretchedWdithFont
        {
            get
            {
                // Only a stored 3 reads as true; the setter writes 3 for true and 2 for false.
                return FromBCD(ReadTable(2, 1, 56)) == 3;
            }
            set
            {
                WriteTable(2, 1, 56, ByteToBCD((byte)(value ? 3 : 2)));
            }
        }

        public byte LeftPadding
        {
            get
            {
                return (byte)FromBCD(ReadTable(2, 1, 66));
            }
            set
            {
                WriteTable(2, 1, 66, ByteToBCD(value));
            }
        }

        public byte CharSpacing
        {
            get
            {
                return (byte)FromBCD(ReadTable(2, 1, 67));
            }
            set
            {
                WriteTable(2, 1, 67, ByteToBCD(value));
            }
        }

        public AURAFR01Font Font
        {
            get { return AURAFR01Font.GetBySize(UseStretchedWdithFont, UseStretchedHeightFont); }
            // Two separate table writes: if the height write fails, the width change has already
            // been applied.
            set
            {
                UseStretchedWdithFont = value.MoreWidth;
                UseStretchedHeightFont = value.MoreHeight;
            }
        }

        public AURAFR01DeviceDriver(ATOLProtocolImplementationV2 protocolImplementation, int accessPassword, int userAccessPassword)
        {

            WriteEncoding = new AURAFR01WriteEncoding();
            ProtocolImplementation = protocolImplementation;
            AccessPassword = accessPassword;
            UserAccessPassword = userAccessPassword;

            // The cache reloads through InitializeFlagsCache, with 500 passed as the cache's own
            // setting.
            FlagsCache = new DataCache<AURAFR01StateFlags>(500, InitializeFlagsCache);
        }

        /// <summary>
        /// Catches every exception from the status query and logs it, so reading StateFlags does
        /// not throw because the device failed to respond.
        /// </summary>
        protected AURAFR01StateFlags InitializeFlagsCache()
        {
            try
            {
                return FetchStateFlags();
            }
            catch (Exception e)
            {
                Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
                Log.Error(e);

                return null;
            }
        }

        protected AURAFR01StateFlags FetchStateFlags()
        {
            // Two status commands are needed: byte 9 of the 0x3F reply and byte 2 of the 0x45
            // reply carry the bits. A reply too short for those indexes throws, which
            // InitializeFlagsCache absorbs.
            var statusResult = ExecuteCommand(dataWriter => dataWriter.WriteByte(0x3F));
            var status2Result = ExecuteCommand(dataWriter => dataWriter.WriteByte(0x45));

            var status = statusResult[9].ToBitArray(); ;
            var status2 = status2Result[2].ToBitArray();

            return new AURAFR01StateFlags
            {
                IsMoneyBoxOpen = status.Get(2),
                IsPaperNearEnd = !status.Get(3),
                IsCoverOpen = status.Get(5),
                IsPaperOut = status2.Get(0) || status2.Get(1),
                NoConnection = status2.Get(1),
                MechanicalError = status2.Get(2),
                KnifeError = status2.Get(3),
                RecoverableError = status2.Get(4)
            };
        }

        /// <summary>
        /// Leaving the mode first puts the device in a known state before mode 4 is entered. The
        /// finally block leaves the mode even when configuration throws.
        /// </summary>
        public void PerformProgramming(Action configuration)
        {
            try
            {
                ExitMode();
                EnterMode(4);
                configuration();
            }
            finally
            {
                ExitMode();
            }
        }

        public void ExitMode()
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x48));
        }

        public void EnterMode(byte mode)
        {
            // The user password goes out as four-byte BCD after the mode byte, in addition to the
            // two-byte access password that SendData prepends.
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x56).WriteByte(mode).WriteBCD(UserAccessPassword, 4));
        }

        public void PrintString(string text)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x4C).WriteText(text));
        }

        /// <summary>
        /// Encodes the text with WriteEncoding and puts 0x09 before every byte, so the output is
        /// twice as long. For example, two encoded bytes b1 b2 become 09 b1 09 b2. Empty text sends
        /// only 0x4C.
        /// </summary>
        public void PrintBoldString(string text)
        {
            int counter = 0;
            var boldArray = WriteEncoding.GetBytes(text);
            var resultBytes = new byte[boldArray.Length * 2];
            foreach (var currentByte in boldArray)
            {
                resultBytes[counter++] = 0x09;
                resultBytes[counter++] = currentByte;
            }
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x4C).WriteBytes(resultBytes));
        }

        public void CutPaper(byte cutType)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x75).WriteByte(cutType));
        }

        /// <summary>
        /// Sends one print command with a single space per line. Zero or a negative count sends
        /// nothing.
        /// </summary>
        public void FeedPaper(int lineCount)
        {
            for (var i = 0; i < lineCount; ++i)
            {
                PrintString(" ");
            }
        }

        public byte[] ReadTable(byte table, ushort row, byte field)
        {
            // The row number goes out in the reverse of the byte order that ToBytes produces, as
            // do the ushort arguments of PrintImageFromHost and Beep.
            var result = ExecuteCommand(dataWriter => dataWriter
                .WriteByte(0x46)
                .WriteByte(table)
                .WriteBytes(row.ToBytes().Reverse().ToArray())
                .WriteByte(field));

            // The first two reply bytes are dropped, and the remainder is returned as the raw
            // field value.
            return result.Skip(2).ToArray();
        }

        public void WriteTable(byte table, ushort row, byte field, params byte[] value)
        {
            ExecuteCommand(dataWriter => dataWriter
                .WriteByte(0x50)
                .WriteByte(table)
                .WriteBytes(row.ToBytes().Reverse().ToArray())
                .WriteByte(field)
                .WriteBytes(value));
        }

        public byte[] ReadRegistry(byte number, byte parameter1, byte parameter2)
        {
            var result = ExecuteCommand(dataWriter => dataWriter
                .WriteByte(0x91)
                .WriteByte(number)
                .WriteByte(parameter1)
                .WriteByte(parameter2));

            return result.Skip(2).ToArray();
        }

        public void AddImageRow(byte[] data)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x8B).WriteBytes(data));
        }

        public byte CloseImage()
        {
            var result = ExecuteCommand(dataWriter => dataWriter.WriteByte(0x9E));
            // Single requires the reply to be exactly three bytes long and throws otherwise.
            // ExecuteCommand has already rejected a nonzero byte 1, so only byte 2 is returned.
            return result.Skip(2).Single();
        }

        public void ClearImage(byte number)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x8A).WriteByte(number));
        }

        public void PrintImageByNumber(byte number, ushort shift)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x8D).WriteBitArray(true, false).WriteByte(number).WriteUInt16(shift));
        }

        public void PrintImageFromHost(ushort repeatCount, ushort shift, byte[] data)
        {
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x8E).WriteBitArray(true, false).WriteBytes(repeatCount.ToBytes().Reverse().ToArray()).WriteBytes(shift.ToBytes().Reverse().ToArray()).WriteBytes(data));
        }

        public void Beep(ushort frequency, byte duration)
        {
            // Integer division: 1000 Hz gives 921600 / 1000 = 921, so the divider is 65536 − 921 =
            // 64615. A frequency of 0 throws DivideByZeroException, and below 15 the result goes
            // negative and wraps in the ushort cast. The duration is divided by 10, so 250 is sent
            // as 25 and anything under 10 is sent as 0.
            ushort divider = (ushort)(0x010000 - 921600 / frequency);
            ExecuteCommand(dataWriter => dataWriter.WriteByte(0x88).WriteBytes(divider.ToBytes().Reverse().ToArray()).WriteByte((byte)(duration / 10)));
        }

        /// <summary>
        /// The writer is seeded with the access password, the caller's lambda appends the command
        /// bytes, and the combined array is handed to the protocol layer.
        /// </summary>
        protected byte[] SendData(Func<ByteArrayWriter, ByteArrayWriter> dataWriter)
        {
            ByteArrayWriter wholeCommandWriter = new ByteArrayWriter(WriteEncoding)
                .WriteBCD(AccessPassword, 2);

            return ProtocolImplementation.SendData(dataWriter(wholeCommandWriter).ToArray());
        }

        /// <summary>
        /// An empty reply counts as lost communication. A reply of exactly three bytes with a
        /// nonzero second byte is treated as a device error code, and longer replies pass through
        /// unchecked.
        /// </summary>
        protected byte[] ExecuteCommand(Func<ByteArrayWriter, ByteArrayWriter> dataWriter)
        {
            var result = SendData(dataWriter);

            if (result.IsEmpty())
            {
                throw new DriverException("Нет связи с устройством");
            }

            if (result.Length == 3 && result[1] != 0)
            {
                throw new DriverException("Получен код ошибки отличный от 0. Код ошибки: {0:X2}".FillWith(result[1]));
            }

            return result;
        }

        protected byte[] ByteToBCD(byte value)
        {
            return new ByteArrayWriter().WriteBCD(value, 1).ToArray();
        }

        /// <summary>
        /// Each byte is printed as two hex digits and the string is parsed as decimal. For example,
        /// 0x01 0x28 → "0128" → 128. A nibble above 9, as in 0x1A, makes int.Parse throw
        /// FormatException.
        /// </summary>
        protected static int FromBCD(params byte[] bcdData)
        {
            return int.Parse(string.Join(string.Empty, bcdData.Select(x => x.ToString("X2"))));
        }

        /// <summary>
        /// ProtocolImplementation is cleared after disposal, so repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (ProtocolImplementation != null)
            {
                ProtocolImplementation.Dispose();
                ProtocolImplementation = null;
            }
        }
    }
}
