/*
 * Carries a failed device command to NotProcessedCommand handlers: the code, separator flag and
 * parameters as sent, plus the device's reply.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ {
    public class FPG1000FKZFailedCommandResultEventArgs : EventArgs {
        public FPG1000FKZFailedCommandResultEventArgs(byte commandCode, bool skipLastSeparator, string[] parameters, FPG1000FKZCommandResult commandResult) {
            CommandCode = commandCode;
            SkipLastSeparator = skipLastSeparator;
            Parameters = parameters;
            CommandResult = commandResult;
        }

        /// <summary>
        /// The only writable property; the driver reads it after the handlers return and resends
        /// the command when it is true.
        /// </summary>
        public bool Repeat { get; set; }

        public byte CommandCode { get; private set; }

        public bool SkipLastSeparator { get; private set; }

        public string[] Parameters { get; private set; }

        public FPG1000FKZCommandResult CommandResult { get; private set; }
    }
}
