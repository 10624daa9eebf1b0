/*
 * Gives tests a serial line to an emulator without hardware: socat joins two pseudo-terminals, the
 * code under test opens the one named by HostPort, and this class talks through the other. A
 * background thread copies every byte from the host into a blocking queue. Exchange writes a
 * request, then takes the reply from that queue with a per-byte timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace FRCore.Tests.Emulators
{
    /// <summary>
    /// A socat pty pair: HostPort is the end the host COM listener opens, the test writes and reads the other end as
    /// the POS through raw FileStreams.
    /// </summary>
    public sealed class PosLine : IDisposable
    {
        /// <summary>
        /// A new directory per instance keeps the pty links of separate lines apart.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "posline-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;
        private readonly FileStream toHost, fromHost;
        private readonly BlockingCollection<byte> received = new BlockingCollection<byte>();

        public string HostPort { get { return directory + "/host"; } }

        public PosLine()
        {
            Directory.CreateDirectory(directory);
            socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0}/pos pty,raw,echo=0,link={0}/host", directory)) { UseShellExecute = false });
            // Waits up to 50 × 100 ms for socat to create both links. If they never appear, the
            // opens below fail, because FileMode.Open needs an existing file.
            for (int i = 0; i < 50 && !(File.Exists(directory + "/pos") && File.Exists(directory + "/host")); i++)
                Thread.Sleep(100);
            // A buffer size of 1 turns off FileStream buffering, so every byte goes to and comes
            // from the pty at once.
            toHost = new FileStream(directory + "/pos", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            fromHost = new FileStream(directory + "/pos", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                try
                {
                    // Reads until end of stream. Any exception, such as one from the stream being
                    // closed, just ends the thread.
                    for (int b; (b = fromHost.ReadByte()) >= 0; )
                        received.Add((byte)b);
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Writes the bytes, then reads up to replyLength bytes, each within timeout ms.</summary>
        public byte[] Exchange(byte[] bytes, int replyLength, int timeout = 2000)
        {
            toHost.Write(bytes, 0, bytes.Length);
            toHost.Flush();
            var reply = new List<byte>();
            // Stops at replyLength bytes or at the first byte that takes longer than timeout, so a
            // silent host gives a short or empty array. Bytes beyond replyLength stay queued for
            // the next call.
            for (byte b; reply.Count < replyLength && received.TryTake(out b, timeout); )
                reply.Add(b);
            return reply.ToArray();
        }

        public void Dispose()
        {
            // socat is stopped before the streams are closed and the link directory is removed.
            socat.Kill();
            socat.WaitForExit(5000);
            toHost.Dispose();
            fromHost.Dispose();
            Directory.Delete(directory, true);
        }
    }
}
