/*
 * Common base for income and outgoing operation requests. It adds nothing to the complex operation
 * request.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Payments;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation
{
    public abstract class AbstractCommonOperationRequest : AbstractComplexOperationRequest { /* NOP */ }
}
