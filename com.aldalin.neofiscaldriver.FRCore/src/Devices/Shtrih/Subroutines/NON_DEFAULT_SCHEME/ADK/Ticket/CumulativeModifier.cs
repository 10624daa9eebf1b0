/*
 * Adds up modifier amounts, keeping one signed total and the tax list of the first non-zero
 * amount. Both overloads feed AccumulateInternal, and every later non-zero amount must carry the
 * same taxes. For example, +50 then -80 leaves a total of -30, so Type is DISCOUNT and Amount is
 * 30.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.ADK.Ticket
{
    public class CumulativeModifier
    {
        private decimal AffectedAmount { get; set; }

        /// <summary>
        /// The sign of the total picks the kind. A total of exactly zero counts as DISCOUNT.
        /// </summary>
        public ModifierType Type
        {
            get { return AffectedAmount > decimal.Zero ? ModifierType.MARKUP : ModifierType.DISCOUNT; }
        }

        public decimal Amount
        {
            get { return Math.Abs(AffectedAmount); }
        }

        public string Text
        {
            get { return Type == ModifierType.DISCOUNT ? "Скидка" : "Надбавка"; }
        }

        public TaxGroupKind[] Taxes { get; private set; }

        public void Accumulate(BaseModifierMessageHandler handler)
        {
            AccumulateInternal(handler.AffectedAmount, handler.Taxes);
        }

        public void Accumulate(CloseTicketMessageHandler handler)
        {
            AccumulateInternal(handler.ModifierAffectedAmount, handler.Taxes);
        }

        /// <summary>
        /// Zero amounts return early, so they neither change the total nor fix Taxes.
        /// </summary>
        private void AccumulateInternal(decimal amount, TaxGroupKind[] taxes)
        {
            if (amount == decimal.Zero)
                return;

            AffectedAmount += amount;

            // Taxes is set by the first non-zero amount. The total has already been increased
            // before the comparison runs.
            if (Taxes == null)
            {
                Taxes = taxes;
            }
            else
            {
                AssertHasSameData(Taxes, taxes);
            }
        }

        /// <summary>
        /// A mismatch between the two tax lists stops accumulation with ERR_FFH.
        /// </summary>
        private static void AssertHasSameData(IEnumerable<TaxGroupKind> taxesA, IEnumerable<TaxGroupKind> taxesB)
        {
            if (taxesA.HasOtherData(taxesB))
            {
                throw new ValidationException(Error.ERR_FFH, "Налоги на модификаторы должны быть одинаковыми");
            }
        }
    }
}
