/*
 * Groups the reversing operation requests under the complex base, adding no members.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation
{
    public abstract class AbstractReversingOperationRequest : AbstractComplexOperationRequest { /* NOP */ }
}
