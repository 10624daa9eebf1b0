/*
 * Implemented by requests that carry a settable initialization token string.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests
{
    public interface IHasKKMItializationToken
    {
        string InitializationToken { get; set; }
    }
}
