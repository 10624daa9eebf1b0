/*
 * Table 5 with four PaymentType rows keyed 1 to 4, all created in the constructor. The loop bound
 * fixes how many payment types this model holds.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables
{
    public class PaymentTypesTable : AbstractTable<PaymentType>
    {
        public override byte Number
        {
            get { return 5; }
        }

        public PaymentTypesTable()
            : base("Наименования типов оплаты")
        {
            for(byte i = 1; i <= 4; i++)
                Rows.Add(i, new PaymentType(this, i));
        }
    }
}
