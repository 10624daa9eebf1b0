/*
 * TaxInspector derives straight from AbstractUser rather than from Operator, so it shares the user
 * fields but is not matched by Operator type checks.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users
{
    public class TaxInspector : AbstractUser
    {
        public TaxInspector(ITableStorage table, byte number)
            : base(table, number)
        {
        }
    }
}
