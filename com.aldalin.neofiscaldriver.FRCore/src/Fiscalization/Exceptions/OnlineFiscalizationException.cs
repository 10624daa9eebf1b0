/*
 * Subtype of FiscalizationException; the queue synchronizer catches this type and turns it into a
 * missing result code.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions
{
    public class OnlineFiscalizationException : FiscalizationException
    {
        public OnlineFiscalizationException(string message) : base(message)
        {
        }
    }
}
