using System.IO.Ports;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Helpers
{
    public static class SerialPortExtensions
    {
        public static void Write(this SerialPort port, byte[] bytes)
        {
            port.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Writes the bytes, waiting at most timeout milliseconds.</summary>
        public static void Write(this SerialPort port, int timeout, byte[] bytes)
        {
            port.WriteTimeout = timeout;
            port.Write(bytes);
        }

        /// <summary>The next byte received within timeout milliseconds; TimeoutException when none comes.</summary>
        public static byte Read(this SerialPort port, int timeout)
        {
            port.ReadTimeout = timeout;
            return (byte)port.ReadByte();
        }
    }
}
