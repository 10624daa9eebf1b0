using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace DeviceSimulators.Tests
{
    /// <summary>
    /// A socat pty pair with a device simulator (a child mono process with the pty shim preloaded)
    /// on one end and the test, as the driver, on the other.
    /// </summary>
    public sealed class SimulatedLine : IDisposable
    {
        private static readonly Lazy<string> Shim = new Lazy<string>(BuildShim);

        private readonly string directory = Path.Combine(Path.GetTempPath(), "simline-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat, simulator;
        private readonly FileStream toDevice, fromDevice;
        private readonly BlockingCollection<byte> received = new BlockingCollection<byte>();

        public string OutputPath { get; private set; }

        public SimulatedLine(string family)
        {
            Directory.CreateDirectory(directory);
            string driverEnd = Path.Combine(directory, "driver"), deviceEnd = Path.Combine(directory, "device");
            OutputPath = Path.Combine(directory, "paper.txt");
            socat = Start("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", driverEnd, deviceEnd));
            for (int i = 0; i < 50 && !(File.Exists(driverEnd) && File.Exists(deviceEnd)); i++)
                Thread.Sleep(100);

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceSimulators.exe");
            var info = StartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" \"{3}\"", exe, family, deviceEnd, OutputPath));
            info.EnvironmentVariables["LD_PRELOAD"] = Shim.Value;
            simulator = Process.Start(info);
            var ready = simulator.StandardOutput.ReadLineAsync();
            if (!ready.Wait(20000) || ready.Result == null || !ready.Result.Contains("ready"))
            {
                Stop();
                throw new InvalidOperationException("simulator did not start: " + simulator.StandardError.ReadToEnd());
            }

            // Separate streams: a FileStream is not safe for a Read and a Write at the same time.
            toDevice = new FileStream(driverEnd, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            fromDevice = new FileStream(driverEnd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        public void Write(params byte[] bytes)
        {
            toDevice.Write(bytes, 0, bytes.Length);
            toDevice.Flush();
        }

        public int Read(int timeoutMs = 3000)
        {
            byte b;
            return received.TryTake(out b, timeoutMs) ? b : -1;
        }

        public byte[] ReadBytes(int count, int timeoutMs = 3000)
        {
            var bytes = Enumerable.Range(0, count).Select(i => Read(timeoutMs)).ToArray();
            Assert.DoesNotContain(-1, bytes);
            return bytes.Select(x => (byte)x).ToArray();
        }

        public byte[] Exchange(byte[] request, int replyLength)
        {
            Write(request);
            return ReadBytes(replyLength);
        }

        /// <summary> What the simulator printed, once it wrote <paramref name="lastEntry"/>. </summary>
        public string Paper(string lastEntry)
        {
            for (int i = 0; i < 50; i++)
            {
                var text = File.ReadAllText(OutputPath);
                if (text.Contains(lastEntry))
                    return text;
                Thread.Sleep(100);
            }
            return File.ReadAllText(OutputPath);
        }

        private void ReadLoop()
        {
            var buffer = new byte[256];
            try
            {
                for (int n; (n = fromDevice.Read(buffer, 0, buffer.Length)) > 0; )
                    for (int i = 0; i < n; i++)
                        received.Add(buffer[i]);
            }
            catch (Exception)
            {
            }
        }

        private static string BuildShim()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (root != null && !File.Exists(Path.Combine(root.FullName, "stubs/ptyshim/ptyshim.c")))
                root = root.Parent;
            var output = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ptyshim.so");
            var cc = Start("cc", string.Format("-shared -fPIC -o \"{0}\" \"{1}\" -ldl", output, Path.Combine(root.FullName, "stubs/ptyshim/ptyshim.c")));
            cc.WaitForExit();
            Assert.Equal(0, cc.ExitCode);
            return output;
        }

        private static ProcessStartInfo StartInfo(string file, string arguments)
        {
            return new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        }

        private static Process Start(string file, string arguments)
        {
            return Process.Start(StartInfo(file, arguments));
        }

        private void Stop()
        {
            foreach (var process in new[] { simulator, socat })
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit(5000);
            }
        }

        public void Dispose()
        {
            Stop();
            toDevice.Dispose();
            fromDevice.Dispose();
            Directory.Delete(directory, true);
        }
    }
}
