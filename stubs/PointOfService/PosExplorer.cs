// Stand-in for Microsoft.PointOfService (POS for .NET), only the members the OPOS receipt printer wrapper calls.
// Every logical device name is a receipt printer whose output goes to a text file: the path in the environment
// variable POS_PRINTER_<LogicalName>, else <LogicalName>.prn in the current directory.
using System;

namespace Microsoft.PointOfService
{
    public static class DeviceType
    {
        public const string PosPrinter = "PosPrinter";
    }

    public class DeviceInfo
    {
        public string Type { get; private set; }

        public string ServiceObjectName { get; private set; }

        internal DeviceInfo(string type, string serviceObjectName)
        {
            Type = type;
            ServiceObjectName = serviceObjectName;
        }
    }

    public class PosExplorer
    {
        public DeviceInfo GetDevice(string type, string logicalName)
        {
            return new DeviceInfo(type, logicalName);
        }

        public PosCommon CreateInstance(DeviceInfo device)
        {
            if (device.Type != DeviceType.PosPrinter)
            {
                throw new PosControlException("Unsupported device type " + device.Type, ErrorCode.NoService);
            }

            var path = Environment.GetEnvironmentVariable("POS_PRINTER_" + device.ServiceObjectName);
            return new PosPrinter(string.IsNullOrEmpty(path) ? device.ServiceObjectName + ".prn" : path);
        }
    }

    public abstract class PosCommon
    {
    }

    public enum ErrorCode
    {
        Success = 0,
        Closed = 101,
        Claimed = 102,
        NoService = 104,
        Disabled = 105,
        Illegal = 106
    }

    public class PosControlException : Exception
    {
        public ErrorCode ErrorCode { get; private set; }

        public PosControlException(string message, ErrorCode errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    public enum ControlState
    {
        Closed = 1,
        Idle = 2,
        Busy = 3,
        Error = 4
    }

    public enum PowerState
    {
        Unknown = 2000,
        Online = 2001
    }

    public enum HealthCheckLevel
    {
        Internal = 1
    }

    public enum MapMode
    {
        Dots = 1
    }

    public enum PrinterStation
    {
        Receipt = 2
    }
}
