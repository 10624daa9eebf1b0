/*
 * Implemented by requests that carry a settable KKM cash desk code string.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests
{
    public interface IHasKKMCashDeskCode
    {
        string KKMCashDeskCode { get; set; }
    }
}
