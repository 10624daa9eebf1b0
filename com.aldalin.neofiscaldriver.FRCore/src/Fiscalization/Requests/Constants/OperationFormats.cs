/*
 * Holds the decimal-place count passed to every money parse.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants
{
    public class OperationFormats
    {
        public const Int32 MONEY_DECIMALS = 2;
    }
}
