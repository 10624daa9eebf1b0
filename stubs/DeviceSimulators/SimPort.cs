/*
 * Stands in for the device end of an RS-232 line: the simulator side of a socat pseudo-terminal
 * pair, opened with System.IO.Ports.SerialPort (run under stubs/ptyshim so Mono accepts the pty).
 * Reads one byte at a time, can put bytes back, and writes replies.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace DeviceSimulators
{
    public class SimPort : IDisposable
    {
        private readonly SerialPort port;
        private readonly Stack<int> pushedBack = new Stack<int>();

        public SimPort(string portName)
        {
            port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            port.DtrEnable = true;
            port.Open();
        }

        /// <summary> Next byte, or -1 when none came within the timeout (-1 = wait without limit). </summary>
        public int Read(int timeoutMs = -1)
        {
            if (pushedBack.Count > 0)
                return pushedBack.Pop();

            port.ReadTimeout = timeoutMs < 0 ? SerialPort.InfiniteTimeout : timeoutMs;
            try
            {
                return port.ReadByte();
            }
            catch (TimeoutException)
            {
                return -1;
            }
        }

        public byte ReadByte()
        {
            int b = Read();
            if (b < 0)
                throw new System.IO.EndOfStreamException();
            return (byte)b;
        }

        public byte[] ReadBytes(int count)
        {
            var result = new byte[count];
            for (int i = 0; i < count; i++)
                result[i] = ReadByte();
            return result;
        }

        public void PushBack(int b)
        {
            if (b >= 0)
                pushedBack.Push(b);
        }

        public void Write(params byte[] bytes)
        {
            port.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            port.Dispose();
        }
    }
}
