/*
 * Scheme entry for a register kept per payment type and operation type. The scheme builds one set
 * for the ticket and one for the session, then links them.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    public class PaymentTypeRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        public PaymentType PaymentType { get; set; }
    }
}
