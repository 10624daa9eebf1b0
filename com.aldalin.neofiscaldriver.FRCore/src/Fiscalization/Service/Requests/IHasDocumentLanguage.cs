/*
 * Implemented by requests that carry a settable document language string.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests
{
    public interface IHasDocumentLanguage
    {
        string DocumentLanguage { get; set; }
    }
}
