using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;

namespace DeviceDrivers.Tests.Devices
{
    /// <summary>
    /// A socat pty pair with the device simulator of one model (stubs/DeviceSimulators, a child mono process)
    /// on one end; the driver opens the other end as its COM port. The test host and the simulator run with
    /// stubs/ptyshim preloaded (see the runsettings the project writes), so that SerialPort accepts a pty.
    /// </summary>
    public sealed class SimulatedDevice : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "simdevice-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat, simulator;

        public string PortName { get; private set; }

        public string OutputPath { get; private set; }

        public SimulatedDevice(string model)
        {
            Directory.CreateDirectory(directory);
            PortName = Path.Combine(directory, "driver");
            string deviceEnd = Path.Combine(directory, "device");
            OutputPath = Path.Combine(directory, "paper.txt");
            socat = Start("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", PortName, deviceEnd));
            for (int i = 0; i < 50 && !(File.Exists(PortName) && File.Exists(deviceEnd)); i++)
                Thread.Sleep(100);

            var bin = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(SimulatedDevice).Assembly.CodeBase).LocalPath));
            var root = bin;
            while (root != null && !Directory.Exists(Path.Combine(root.FullName, "stubs/DeviceSimulators")))
                root = root.Parent;
            var exe = Path.Combine(root.FullName, "stubs/DeviceSimulators/bin", bin.Name, "DeviceSimulators.exe");
            simulator = Start("mono", string.Format("\"{0}\" {1} \"{2}\" \"{3}\"", exe, model, deviceEnd, OutputPath));
            var ready = simulator.StandardOutput.ReadLineAsync();
            if (!ready.Wait(20000) || ready.Result == null || !ready.Result.Contains("ready"))
            {
                Stop();
                throw new InvalidOperationException("simulator did not start: " + simulator.StandardError.ReadToEnd());
            }
        }

        public ProtocolConfiguration Configuration
        {
            get { return new ProtocolConfiguration { PortName = PortName, BaudRate = 9600, DtrEnable = true, Timeout = 500, CommandTimeout = 5000, IMaxValue = 3, JMaxValue = 3 }; }
        }

        /// <summary> The words of the simulator's state switch ("paper-out", "cover-open"); none = ready. </summary>
        public void SetState(string words)
        {
            File.WriteAllText(OutputPath + ".state", words);
        }

        /// <summary> What the simulator printed, once it wrote <paramref name="lastEntry"/>. </summary>
        public string Paper(string lastEntry)
        {
            string text = "";
            for (int i = 0; i < 50 && !text.Contains(lastEntry); i++, Thread.Sleep(100))
                text = File.ReadAllText(OutputPath);
            return text;
        }

        private static Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        }

        private void Stop()
        {
            foreach (var process in new[] { simulator, socat })
            {
                if (process != null && !process.HasExited)
                    process.Kill();
                if (process != null)
                    process.WaitForExit(5000);
            }
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(directory, true);
        }
    }
}
