/*
 * Subtype of FiscalizationException with no extra data, so handlers can tell it apart by type.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions
{
    public class OfflineFiscalizationException : FiscalizationException
    {
        public OfflineFiscalizationException(string message) : base(message)
        {
        }
    }
}
