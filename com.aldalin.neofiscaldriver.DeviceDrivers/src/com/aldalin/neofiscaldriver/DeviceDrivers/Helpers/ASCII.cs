/*
 * Byte constants for device protocol code: ASCII control codes and single printable characters
 * used to build commands. The class is abstract and every constant is protected, so code reaches
 * them only by deriving from it.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Helpers
{
    /// <summary>
    /// Управляющие символы ASCII, используемые в протоколах устройств
    /// </summary>
    public abstract class ASCII
    {
        /// <summary>
        /// Standard ASCII control-code values under their usual abbreviations; 0x08, 0x0B, 0x0E,
        /// 0x0F, 0x11, 0x19 and 0x1A have no constant here.
        /// </summary>
        protected const byte NUL = 0x00;
        protected const byte SOH = 0x01;
        protected const byte STX = 0x02;
        protected const byte ETX = 0x03;
        protected const byte EOT = 0x04;
        protected const byte ENQ = 0x05;
        protected const byte ACK = 0x06;
        protected const byte BEL = 0x07;
        protected const byte HT = 0x09;
        protected const byte LF = 0x0A;
        protected const byte FF = 0x0C;
        protected const byte CR = 0x0D;
        protected const byte DLE = 0x10;
        protected const byte DC4 = 0x14;
        protected const byte NAK = 0x15;
        protected const byte SYN = 0x16;
        protected const byte ETB = 0x17;
        protected const byte CAN = 0x18;
        protected const byte ESC = 0x1B;
        protected const byte FS = 0x1C;
        protected const byte GS = 0x1D;
        protected const byte RS = 0x1E;
        protected const byte US = 0x1F;

        // те же коды под другими именами
        protected const byte Bell = BEL;
        /// <summary>
        /// Device control codes 2 and 3, which have no counterpart in the block above.
        /// </summary>
        protected const byte Dc2 = 0x12;
        protected const byte Dc3 = 0x13;

        // печатаемые символы, из которых состоят команды
        protected const byte exclamation = (byte)'!';
        /// <summary>
        /// Each printable constant is the character's ASCII code, for example At is 0x40 and Period
        /// is 0x2E.
        /// </summary>
        protected const byte LeftParen = (byte)'(';
        protected const byte Asterisk = (byte)'*';
        protected const byte Period = (byte)'.';
        protected const byte At = (byte)'@';
        /// <summary>
        /// Case matters: H is 0x48 and h is 0x68, so both are kept as separate constants.
        /// </summary>
        protected const byte H = (byte)'H';
        protected const byte V = (byte)'V';
        protected const byte a = (byte)'a';
        protected const byte d = (byte)'d';
        protected const byte h = (byte)'h';
        protected const byte i = (byte)'i';
        protected const byte k = (byte)'k';
        protected const byte m = (byte)'m';
        protected const byte p = (byte)'p';
        protected const byte t = (byte)'t';
        protected const byte u = (byte)'u';
        protected const byte w = (byte)'w';
    }
}
