/*
 * Payout entry whose effect is TotalAmount negated, so a payout of 500 counts as -500; an
 * IncomeEntry is the type that reverses it.
 */
using System;
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries
{
    /// <summary>
    /// Класс записи онлайн документов типа "Выплата средств".
    /// </summary>
    /// <seealso cref="Entry"/>
    public class OutgoingEntry : Entry
    {
        public override decimal AffectingAmount { get { return -TotalAmount; } }
        public override Type ReversingEntryType { get { return typeof(IncomeEntry); } }
    }
}
