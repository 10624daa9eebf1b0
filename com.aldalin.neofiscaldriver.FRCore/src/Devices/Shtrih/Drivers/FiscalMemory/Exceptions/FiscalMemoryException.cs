/*
 * An exception carrying one of the FiscalMemoryError instances together with a free-form message.
 * Handlers can branch on Error by reference instead of parsing the message text.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Exceptions
{
    /// <summary>
    /// Операция фискальной памяти не выполнена
    /// </summary>
    public class FiscalMemoryException : Exception
    {
        public FiscalMemoryError Error { get; private set; }

        public FiscalMemoryException(FiscalMemoryError error, string message)
            : base(message)
        {
            Error = error;
        }
    }
}
