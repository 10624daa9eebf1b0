/*
 * An exception whose message comes from the result's Enterpritate call, keeping the result's error
 * code and its context byte as properties.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class CommandNotExecutedException : Exception
    {
        public byte ErrorCode { get; protected set; } 
        public byte ErrorContext { get; protected set; }
        public CommandNotExecutedException(CommandResult commandResult) : base(commandResult.Enterpritate())
        {
            ErrorCode = commandResult.Код_ошибки;
            ErrorContext = commandResult.Дополнение_к_коду_ошибки;
        }
    }
}
