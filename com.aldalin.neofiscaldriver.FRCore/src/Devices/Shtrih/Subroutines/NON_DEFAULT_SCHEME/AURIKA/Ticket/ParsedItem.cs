/*
 * Holds one parsed ticket line with its quantity, price, amount, section and text, fixed by the
 * constructor, plus an acceptance flag that starts false and can only be switched on through
 * MarkAsAccepted.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.AURIKA.Ticket
{
    public class ParsedItem
    {
        public Decimal Price { get; private set; }
        public Decimal Quantity { get; private set; }
        public Decimal Amount { get; private set; }
        public Section Section { get; private set; }
        public String Text { get; private set; }
        public Boolean IsAccepted { get; private set; }

        public Boolean IsNotAccepted
        {
            get { return !IsAccepted; }
        }

        /// <summary>
        /// Quantity comes before price here, unlike the property order; Amount is stored as given
        /// and is not checked against Price times Quantity.
        /// </summary>
        public ParsedItem(Decimal quantity, Decimal price, Decimal amount, Section section, String text)
        {
            Price = price;
            Quantity = quantity;
            Amount = amount;
            Section = section;
            Text = text;
        }

        public void MarkAsAccepted()
        {
            IsAccepted = true;
        }
    }
}
