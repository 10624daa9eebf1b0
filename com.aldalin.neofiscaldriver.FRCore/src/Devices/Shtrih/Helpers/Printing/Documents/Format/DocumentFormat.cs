/*
 * Bit flags for document printing: PRINT_DATETIME_OFFSET is bit 0, and DEFAULT sets no bits.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Format
{
    [Flags]
    public enum DocumentFormat : byte
    {
        DEFAULT = 0,
        PRINT_DATETIME_OFFSET = 1 << 0
    }
}
