/*
 * Subtype of FiscalizationException with no extra data, so it can be caught without its sibling
 * types.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions
{
    public class ServerBlockedFiscalizationException : FiscalizationException
    {
        public ServerBlockedFiscalizationException(string message) : base(message)
        {
        }
    }
}
