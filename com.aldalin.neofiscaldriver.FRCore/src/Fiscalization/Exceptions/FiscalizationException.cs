/*
 * Base exception for fiscalization failures, carrying only a message text.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions
{
    public class FiscalizationException : Exception
    {
        public FiscalizationException(string message) : base(message)
        {
        }
    }
}
