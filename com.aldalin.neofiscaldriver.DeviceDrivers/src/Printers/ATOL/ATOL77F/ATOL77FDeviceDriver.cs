/*
 * Drives an ATOL77F printer by building binary commands and sending them through
 * ATOLProtocolImplementationV2. Each command method hands a writer callback to ExecuteCommand,
 * which goes through SendData to prefix the access password as two BCD bytes and send the frame.
 * ExecuteCommand turns an empty reply, or a three-byte reply carrying an error, into a
 * DriverException. Settings properties read and write device table fields, mostly as BCD, with a
 * fresh round trip on every access. Status flags come from two status commands read through a
 * DataCache, and PerformProgramming wraps configuration in an exit-mode, enter-mode-4, exit-mode
 * sequence.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Encodings;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.Protocol;
using com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.ATOL77F
{
  public class ATOL77FDeviceDriver : ASCII, IDisposable
  {
    protected DataCache<ATOL77FStateFlags> FlagsCache { get; private set; }

    /// <summary>
    /// Reads through the cache, so this may be null when the last status fetch failed.
    /// </summary>
    public ATOL77FStateFlags StateFlags
    {
      get
      {
        return FlagsCache.Value;
      }
    }

    public Encoding WriteEncoding { get; private set; }

    public ATOLProtocolImplementationV2 ProtocolImplementation { get; private set; }

    public int AccessPassword { get; private set; }

    public int UserAccessPassword { get; private set; }

    /// <summary>
    /// Sends a registry read on every access. The first reply byte after the two skipped ones is
    /// decoded as BCD, so 0x48 gives 48.
    /// </summary>
    public byte MaxCharsCount
    {
      get
      {
        return (byte)FromBCD(new byte[1]
        {
          ReadRegistry((byte) 24, (byte) 0, (byte) 0).First()
        });
      }
    }

    /// <summary>
    /// Uses the same registry read as MaxCharsCount. Reply bytes 1 and 2 form a four-digit BCD
    /// number, so 0x05 0x76 gives 576.
    /// </summary>
    public ushort MaxPixelsCount
    {
      get
      {
        return (ushort)FromBCD(ReadRegistry((byte)24, (byte)0, (byte)0).Skip(1).Take(2).ToArray());
      }
    }

    /// <summary>
    /// Table 2, row 1, field 19 is held as BCD. The setter writes one BCD byte, so 42 is sent as
    /// 0x42.
    /// </summary>
    public byte Brightness
    {
      get
      {
        return (byte)FromBCD(ReadTable((byte)2, (ushort)1, (byte)19));
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)19, ByteToBCD(value));
      }
    }

    /// <summary>
    /// Unlike its neighbours, this field is raw rather than BCD. Single throws unless the reply
    /// holds exactly one byte after the two skipped ones.
    /// </summary>
    public byte LineSpacing
    {
      get
      {
        return ReadTable((byte)2, (ushort)1, (byte)30).Single();
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)30, value);
      }
    }

    /// <summary>
    /// Stores the font number as BCD and maps it through ATOL77FFont.GetByNumber.
    /// </summary>
    public ATOL77FFont Font
    {
      get
      {
        return ATOL77FFont.GetByNumber((byte)FromBCD(ReadTable((byte)2, (ushort)1, (byte)32)));
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)32, ByteToBCD(value.Number));
      }
    }

    /// <summary>
    /// True only when the field decodes to exactly 1; the setter writes 1 or 0.
    /// </summary>
    public bool PrintStringAvailable
    {
      get
      {
        return FromBCD(ReadTable((byte)2, (ushort)1, (byte)51)) == 1;
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)51, ByteToBCD(value ? (byte)1 : (byte)0));
      }
    }

    public byte CharsPerRow
    {
      get
      {
        return (byte)FromBCD(ReadTable((byte)2, (ushort)1, (byte)55));
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)55, ByteToBCD(value));
      }
    }

    public byte LeftPadding
    {
      get
      {
        return (byte)FromBCD(ReadTable((byte)2, (ushort)1, (byte)66));
      }
      set
      {
        WriteTable((byte)2, (ushort)1, (byte)66, ByteToBCD(value));
      }
    }

    /// <summary>
    /// The writer encoding is fixed to ATOLWriteEncoding and is used by every text command and by
    /// PrintBoldString.
    /// </summary>
    public ATOL77FDeviceDriver(ATOLProtocolImplementationV2 protocolImplementation, int accessPassword, int userAccessPassword)
    {
      WriteEncoding = new ATOLWriteEncoding();
      ProtocolImplementation = protocolImplementation;
      AccessPassword = accessPassword;
      UserAccessPassword = userAccessPassword;
      // InitializeFlagsCache is the cache's loader, so a failed status read yields null instead of
      // an exception.
      FlagsCache = new DataCache<ATOL77FStateFlags>(500.0, InitializeFlagsCache);
    }

    /// <summary>
    /// Any exception from the status commands is written to the trace and error logs and turned
    /// into null, so the loader itself never throws.
    /// </summary>
    protected ATOL77FStateFlags InitializeFlagsCache()
    {
      try
      {
        return FetchStateFlags();
      }
      catch (Exception ex)
      {
        Log.Trace("При попытке обновления статусов устройства произошла ошибка. Подробности см. в error логе.");
        Log.Error(ex);
        return null;
      }
    }

    /// <summary>
    /// Sends two status commands and reads byte 9 of the first reply and byte 2 of the second. A
    /// shorter reply throws IndexOutOfRangeException, which InitializeFlagsCache catches.
    /// </summary>
    protected ATOL77FStateFlags FetchStateFlags()
    {
      byte[] bytes1 = ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)63)));
      byte[] bytes2 = ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)69)));
      BitArray bitArray1 = BinaryHelper.ToBitArray(bytes1[9]);
      BitArray bitArray2 = BinaryHelper.ToBitArray(bytes2[2]);
      // IsPaperOut reduces to: bit 3 of the first byte clear, or bit 0 or bit 1 of the second byte
      // set. Bit 1 therefore sets both NoConnection and IsPaperOut. IsMoneyBoxOpen is true when
      // bit 2 is clear.
      return new ATOL77FStateFlags() { IsMoneyBoxOpen = !bitArray1.Get(2), IsPaperOut = !(bitArray1.Get(3) && !bitArray2.Get(0)) || bitArray2.Get(1), IsCoverOpen = bitArray1.Get(5), NoConnection = bitArray2.Get(1), KnifeError = bitArray2.Get(3), RecoverableError = bitArray2.Get(4) };
    }

    /// <summary>
    /// ExitMode runs first, so the device leaves whatever mode it was in before mode 4 is entered
    /// with the user password. The finally block leaves the mode even when EnterMode or
    /// configuration throws.
    /// </summary>
    public void PerformProgramming(Action configuration)
    {
      try
      {
        ExitMode();
        EnterMode((byte)4);
        configuration();
      }
      finally
      {
        ExitMode();
      }
    }

    public void ExitMode()
    {
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)72)));
    }

    public void EnterMode(byte mode)
    {
      // The frame is the access password (two BCD bytes added by SendData), the command byte, the
      // mode, then the user password as four BCD bytes.
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)86).WriteByte(mode).WriteBCD((long)UserAccessPassword, 4)));
    }

    public void PrintString(string text)
    {
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)76).WriteText(text)));
    }

    /// <summary>
    /// Encodes the text, then places byte 9 before every character byte, so "ab" becomes 9,a,9,b.
    /// The buffer is therefore exactly twice the encoded length, and empty text sends the command
    /// with no payload.
    /// </summary>
    public void PrintBoldString(string text)
    {
      int num = 0;
      byte[] bytes = WriteEncoding.GetBytes(text);
      byte[] resultBytes = new byte[bytes.Length * 2];
      foreach (byte num2 in bytes)
      {
        resultBytes[num++] = (byte)9;
        resultBytes[num++] = num2;
      }
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)76).WriteBytes(resultBytes)));
    }

    public void CutPaper(byte cutType)
    {
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)117).WriteByte(cutType)));
    }

    public void FeedPaper(int lineCount)
    {
      // Sends one PrintString(" ") command per line; a zero or negative lineCount sends nothing.
      for (int index = 0; index < lineCount; ++index)
        PrintString(" ");
    }

    public byte[] ReadTable(byte table, ushort row, byte field)
    {
      // The row is written with its ToBytes bytes reversed. The first two reply bytes are dropped,
      // and the rest is returned as the field value.
      byte[] bytes = ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)70).WriteByte(table).WriteBytes(row.ToBytes().Reverse<byte>().ToArray<byte>()).WriteByte(field)));
      return bytes.Skip<byte>(2).ToArray<byte>();
    }

    /// <summary>
    /// params lets callers pass a single byte or an array; LineSpacing, for example, writes one raw
    /// byte.
    /// </summary>
    public void WriteTable(byte table, ushort row, byte field, params byte[] value)
    {
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)80).WriteByte(table).WriteBytes(row.ToBytes().Reverse<byte>().ToArray<byte>()).WriteByte(field).WriteBytes(value)));
    }

    public byte[] ReadRegistry(byte number, byte parameter1, byte parameter2)
    {
      byte[] bytes = ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)145).WriteByte(number).WriteByte(parameter1).WriteByte(parameter2)));
      // As in ReadTable, the first two reply bytes are dropped.
      return bytes.Skip<byte>(2).ToArray<byte>();
    }

    public void PrintImageFromHost(ushort repeatCount, ushort shift, byte[] data)
    {
      // repeatCount and shift are written in reversed ToBytes order, like table rows, and data
      // follows unchanged.
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)142).WriteBitArray(true).WriteBytes(repeatCount.ToBytes().Reverse<byte>().ToArray<byte>()).WriteBytes(shift.ToBytes().Reverse<byte>().ToArray<byte>()).WriteBytes(data)));
    }

    public void Beep(ushort frequency, int duration)
    {
      // frequency must be nonzero. For example, 1000 gives 921600/1000 = 921 by integer division,
      // so divider = 65536 - 921 = 64615. A duration of 250 is sent as 25, and the byte cast wraps
      // any duration above 2559.
      ushort divider = (ushort)(65536 - 921600 / (int)frequency);
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)136).WriteBytes(divider.ToBytes().Reverse<byte>().ToArray<byte>()).WriteByte((byte)(duration / 10))));
    }

    public void PrintEAN13Barcode(ATOL77FBarcodeAlignment alignment, byte width, bool printContent, bool calculateContentCrc, string content)
    {
      // The layout is fixed: subcommand 2, alignment, width, two zero bytes, a flag byte built
      // from the two booleans, eight zero bytes, then the content text.
      ExecuteCommand((Func<ByteArrayWriter, ByteArrayWriter>)(dataWriter => dataWriter.WriteByte((byte)193).WriteByte((byte)2).WriteByte((byte)alignment).WriteByte(width).WriteByte((byte)0).WriteByte((byte)0).WriteBitArray(calculateContentCrc, printContent).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteByte((byte)0).WriteText(content)));
    }

    protected byte[] SendData(Func<ByteArrayWriter, ByteArrayWriter> dataWriter)
    {
      // Every frame starts with AccessPassword as two BCD bytes written with WriteEncoding, and
      // the callback appends the command after it.
      ByteArrayWriter dataWriter1 = new ByteArrayWriter(WriteEncoding).WriteBCD((long)AccessPassword, 2);
      return ProtocolImplementation.SendData(dataWriter(dataWriter1).ToArray());
    }

    protected byte[] ExecuteCommand(Func<ByteArrayWriter, ByteArrayWriter> dataWriter)
    {
      byte[] bytes = SendData(dataWriter);
      // An empty reply throws. A three-byte reply with a nonzero second byte throws, with bytes 1
      // and 2 shown as the code and the extended code. Every other reply, including three bytes
      // with a zero status, is returned whole.
      if (((IEnumerable)bytes).IsEmpty())
        throw new DriverException("Нет связи с устройством");
      if (bytes.Length == 3 && bytes[1] != (byte)0)
        throw new DriverException("Получен код ошибки отличный от 0. Код ошибки: {0:X2}; Расширенный код ошибки: {1:X2}".FillWith((object)bytes[1], (object)bytes[2]));
      return bytes;
    }

    protected byte[] ByteToBCD(byte value)
    {
      // Writes value as one BCD byte; the table setters use it.
      return new ByteArrayWriter().WriteBCD((long)value, 1).ToArray();
    }

    protected static int FromBCD(params byte[] bcdData)
    {
      // Formats each byte as two hex digits, joins them and parses the result as decimal, so
      // {0x12, 0x34} becomes "1234" and then 1234. A nibble above 9, or an empty array, makes
      // int.Parse throw FormatException.
      return int.Parse(string.Join(string.Empty, bcdData.Select<byte, string>((Func<byte, string>)(x => x.ToString("X2")))));
    }

    public void Dispose()
    {
      // Disposes the protocol only once and then clears it, so later commands fail on the null
      // ProtocolImplementation.
      if (ProtocolImplementation == null)
        return;
      ProtocolImplementation.Dispose();
      ProtocolImplementation = null;
    }
  }
}
