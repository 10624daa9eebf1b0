// Stand-in for LibUsbDotNet.Main: error codes, endpoint ids and the device registry entry.
namespace LibUsbDotNet.Main
{
    public enum ErrorCode
    {
        None = 0,
        IoSyncFailed = -6,
        IoTimedOut = -7
    }

    /// <summary>
    /// Only one id per direction here, while LibUsbDotNet's endpoint enums run from Ep01 to Ep15.
    /// </summary>
    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID : byte
    {
        Ep02 = 0x02
    }

    public class UsbRegistry
    {
        public int Vid { get; private set; }

        public int Pid { get; private set; }

        public bool IsAlive { get; internal set; }

        internal string OutPath { get; private set; }

        internal string InPath { get; private set; }

        internal UsbRegistry(int vid, int pid, string outPath, string inPath)
        {
            Vid = vid;
            Pid = pid;
            OutPath = outPath;
            InPath = inPath;
        }
    }
}
