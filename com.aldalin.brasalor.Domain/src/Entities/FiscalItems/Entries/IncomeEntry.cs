/*
 * Income entry whose effect is TotalAmount unchanged, so 500 taken in counts as +500; an
 * OutgoingEntry is the type that reverses it.
 */
using System;
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries
{
    /// <summary>
    /// Класс записи онлайн документов типа "Внесение средств".
    /// </summary>
    /// <seealso cref="Entry"/>
    public class IncomeEntry : Entry
    {
        public override decimal AffectingAmount { get { return TotalAmount; } }
        public override Type ReversingEntryType { get { return typeof(OutgoingEntry); } }
    }
}
