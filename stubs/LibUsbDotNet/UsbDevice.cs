// Stand-in for LibUsbDotNet (USB access library), only the members the TG2480H printer protocol calls.
// A device is declared by an environment variable LIBUSB_DEVICE_<VID>_<PID> (hex, e.g. LIBUSB_DEVICE_0DD4_01A8)
// naming the file (or pty) the OUT endpoint writes to; LIBUSB_DEVICE_<VID>_<PID>_IN optionally names the file or pty
// the IN endpoint reads from (a device simulator's replies); without it every read times out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public interface IUsbDevice
    {
        bool SetConfiguration(byte config);

        bool ClaimInterface(int interfaceID);

        bool ReleaseInterface(int interfaceID);
    }

    public class UsbDevice : IUsbDevice
    {
        const string VARIABLE_PREFIX = "LIBUSB_DEVICE_";

        readonly List<UsbEndpointBase> activeEndpoints = new List<UsbEndpointBase>();

        public static int LastErrorNumber { get; private set; }

        public static string LastErrorString { get; private set; }

        public UsbRegistry UsbRegistryInfo { get; private set; }

        public bool IsOpen { get; private set; }

        public IEnumerable<UsbEndpointBase> ActiveEndpoints
        {
            get { return activeEndpoints; }
        }

        UsbDevice(UsbRegistry registry)
        {
            UsbRegistryInfo = registry;
            IsOpen = true;
        }

        /// <summary>
        /// Devices are taken from the environment variables, not from the devices attached to the
        /// USB bus as in LibUsbDotNet.
        /// </summary>
        public static UsbDevice OpenUsbDevice(Predicate<UsbRegistry> finder)
        {
            UsbRegistry registry = AllDevices().FirstOrDefault(x => finder(x));
            if (registry == null)
            {
                LastErrorNumber = -5;
                LastErrorString = "device not found";
                return null;
            }

            registry.IsAlive = true;
            return new UsbDevice(registry);
        }

        static IEnumerable<UsbRegistry> AllDevices()
        {
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                var name = (string)variable.Key;
                if (!name.StartsWith(VARIABLE_PREFIX, StringComparison.Ordinal) || name.EndsWith("_IN", StringComparison.Ordinal)) { continue; }

                var ids = name.Substring(VARIABLE_PREFIX.Length).Split('_');
                int vid, pid;
                if (ids.Length != 2 ||
                    !int.TryParse(ids[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vid) ||
                    !int.TryParse(ids[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid)) { continue; }

                var outPath = (string)variable.Value;
                var inPath = Environment.GetEnvironmentVariable(name + "_IN");
                yield return new UsbRegistry(vid, pid, outPath, inPath);
            }
        }

        /// <summary>
        /// Empty here, while LibUsbDotNet's Exit releases the library's resources.
        /// </summary>
        public static void Exit()
        {
        }

        /// <summary>
        /// Only reports IsOpen and ignores its argument, as do ClaimInterface and ReleaseInterface;
        /// LibUsbDotNet sends these requests to the device.
        /// </summary>
        public bool SetConfiguration(byte config)
        {
            return IsOpen;
        }

        public bool ClaimInterface(int interfaceID)
        {
            return IsOpen;
        }

        public bool ReleaseInterface(int interfaceID)
        {
            return IsOpen;
        }

        /// <summary>
        /// The endpoint id is ignored here: every reader reads InPath and every writer writes
        /// OutPath.
        /// </summary>
        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID)
        {
            var reader = new UsbEndpointReader(UsbRegistryInfo.InPath);
            activeEndpoints.Add(reader);
            return reader;
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID)
        {
            var writer = new UsbEndpointWriter(UsbRegistryInfo.OutPath);
            activeEndpoints.Add(writer);
            return writer;
        }

        public bool Close()
        {
            foreach (var endpoint in activeEndpoints) { endpoint.Dispose(); }
            activeEndpoints.Clear();
            UsbRegistryInfo.IsAlive = false;
            IsOpen = false;
            return true;
        }

        internal static ErrorCode Fail(ErrorCode errorCode, Exception exception)
        {
            LastErrorNumber = (int)errorCode;
            LastErrorString = exception != null ? exception.Message : errorCode.ToString();
            return errorCode;
        }
    }
}
