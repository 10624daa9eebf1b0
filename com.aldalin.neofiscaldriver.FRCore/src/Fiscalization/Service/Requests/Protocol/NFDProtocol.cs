/*
 * Holds the protocol descriptor that the OperationRequest attribute puts on requests.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol
{
    public sealed class NFDProtocol
    {
        public const string CURRENT_VERSION = "RED_FOX";
    }
}
