// Stand-in for LibUsbDotNet endpoints: the OUT endpoint appends to a file, the IN endpoint reads from one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public abstract class UsbEndpointBase : IDisposable
    {
        /// <summary>
        /// Does nothing and reports success, whereas LibUsbDotNet's Abort cancels the endpoint's
        /// pending transfers.
        /// </summary>
        public virtual bool Abort()
        {
            return true;
        }

        public abstract void Dispose();
    }

    public class UsbEndpointWriter : UsbEndpointBase
    {
        readonly FileStream stream;

        internal UsbEndpointWriter(string path)
        {
            // a file grows at its end; a pty (a device simulator's line) cannot seek
            stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            if (stream.CanSeek) { stream.Seek(0, SeekOrigin.End); }
        }

        /// <summary>
        /// The timeout is ignored here, while a LibUsbDotNet bulk write can end with a timeout.
        /// </summary>
        public ErrorCode Write(byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            transferLength = 0;
            try
            {
                stream.Write(buffer, offset, count);
                stream.Flush();
                transferLength = count;
                return ErrorCode.None;
            }
            catch (IOException e)
            {
                return UsbDevice.Fail(ErrorCode.IoSyncFailed, e);
            }
        }

        public override void Dispose()
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Reads the IN file on a background thread into a queue, so a read can time out on a pty as on a file
    /// </summary>
    public class UsbEndpointReader : UsbEndpointBase
    {
        readonly Queue<byte> received = new Queue<byte>();
        readonly FileStream stream;
        volatile bool disposed;

        internal UsbEndpointReader(string path)
        {
            if (path == null) { return; }

            stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
            new Thread(Receive) { IsBackground = true }.Start();
        }

        void Receive()
        {
            var buffer = new byte[256];
            while (!disposed)
            {
                int count;
                try { count = stream.Read(buffer, 0, buffer.Length); }
                catch (Exception) { return; }

                if (count == 0) { Thread.Sleep(10); continue; }
                lock (received)
                {
                    for (int i = 0; i < count; i++) { received.Enqueue(buffer[i]); }
                    Monitor.PulseAll(received);
                }
            }
        }

        /// <summary>
        /// Returns only when count bytes have arrived or the timeout has passed; a LibUsbDotNet
        /// bulk read also ends early on a short packet, so a reply shorter than count times out
        /// here.
        /// </summary>
        public ErrorCode Read(byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            transferLength = 0;
            var deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (received)
            {
                while (transferLength < count)
                {
                    if (received.Count > 0)
                    {
                        buffer[offset + transferLength++] = received.Dequeue();
                        continue;
                    }

                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) { return UsbDevice.Fail(ErrorCode.IoTimedOut, null); }
                    Monitor.Wait(received, left);
                }
            }

            return ErrorCode.None;
        }

        public override void Dispose()
        {
            disposed = true;
            if (stream != null) { stream.Dispose(); }
        }
    }
}
