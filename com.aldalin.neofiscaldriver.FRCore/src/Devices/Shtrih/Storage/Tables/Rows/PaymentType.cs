/*
 * Holds the programmed name of one payment type in a single 40-character field exposed as Name.
 * The constructor picks the field's label and default name from the row number.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class PaymentType : AbstractTableRow
    {
        public string Name
        {
            set { GetStringField(1).Value = value; }
            get { return GetStringField(1).Value; }
        }

        public PaymentType(ITableStorage table, byte number)
            : base(table, number)
        {
            // Only rows 1 to 4 are accepted; they default to cash, payment card, mobile payments
            // and a dash. Any other number throws ArgumentOutOfRangeException after the base
            // constructor has already run, so a table may create rows only within 1 to 4.
            switch (number)
            {
                case 1:
                    AddStringField(1, "Запрограммированное наименование типа оплаты 1", 40, "НАЛИЧНЫМИ");
                    break;
                case 2:
                    AddStringField(1, "Запрограммированное наименование типа оплаты 2", 40, "ПЛАТ. КАРТОЙ");
                    break;
                case 3:
                    AddStringField(1, "Запрограммированное наименование типа оплаты 3", 40, "МОБИЛЬНЫМИ");
                    break;
                case 4:
                    AddStringField(1, "Запрограммированное наименование типа оплаты 4", 40, "-");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("number");
            }
        }
    }
}
